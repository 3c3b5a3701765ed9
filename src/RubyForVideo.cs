/*
 * Shows a video-for-currency button while a rewarded video is available, the remove-ad item is not
 * owned and the "vc" balance is below 100, re-checking every 3 seconds. Pressing it plays the
 * video through AdExpert, and a finished video leads to DoCelebration, which grants the currency
 * and plays a particle effect and a sound.
 */
using UnityEngine;

public class RubyForVideo : MonoBehaviour
{
    public static RubyForVideo instance;

    public GameObject rubyForVideo;

    public ParticleSystem particle;


    private void Awake()
    {
        instance = instance == null ? this : instance;
    }

    private void OnEnable()
    {
        // Stays hidden until the first check, 0.1 s after Start.
        rubyForVideo.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // Called by name, so renaming CheckToShowRubyForVideo breaks this call without a compile
        // error.
        InvokeRepeating("CheckToShowRubyForVideo", 0.1f, 3);
    }

    private void CheckToShowRubyForVideo()
    {
        if (IsVideoAvailable() && IStore.GetBalance("vc") < 100)
        {
            rubyForVideo.SetActive(true);
        }
        else
        {
            rubyForVideo.SetActive(false);
        }
    }

    private bool IsVideoAvailable()
    {
        return AdExpert.instance.IsVideoAvailable() && !IStore.IsPurchased(".removead");
    }

    public void ShowVideo()
    {
        rubyForVideo.SetActive(false);
        // The 25-unit reward comes 1 s after the video is watched to the end.
        AdExpert.instance.ShowVideoAd(() => Invoke("DoCelebration", 1.0f));
    }

    public void DoCelebration()
    {
        CurrencyManager.instance.GiveVirtualCurrency(25);
        PlayParticle();
        PlaySound();
    }

    private void PlayParticle()
    {
        // Stopping first restarts the effect even if the last burst is still playing.
        particle.Stop();
        particle.Play();
    }

    private void PlaySound()
    {
        SoundManager.instance.PlaySound(SoundManager.instance.sound_Celebration);
    }
}
