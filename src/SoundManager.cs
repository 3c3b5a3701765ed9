/*
 * Plays one-shot clips through the required AudioSource unless sound is off, and flips that
 * setting. The flag is a PlayerPrefs int where 1 means off and a missing key counts as on.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    const string KEY_SOUND_OFF = "keySoundOff";

    public static SoundManager instance;

    public AudioClip sound_Button, sound_jump, sound_plusOne, sound_LongJump, sound_RubyGet, sound_GameOver, sound_HighScore, sound_Celebration, sound_NotEnoughRuby;

    AudioSource audioSource;

    void Awake()
    {
        instance = (instance == null) ? this : instance;
        audioSource = GetComponent<AudioSource>();
    }

    public void PlaySound(AudioClip clip)
    {
        // The flag is read on every play, so a toggle takes effect at once.
        if (PlayerPrefs.GetInt(KEY_SOUND_OFF) == 1)
            return;

        audioSource.PlayOneShot(clip);
    }

    /// <summary>
    /// The choice is kept in PlayerPrefs, so it lasts across launches.
    /// </summary>
    public void ToggleSound()
    {
        PlayerPrefs.SetInt(KEY_SOUND_OFF, (PlayerPrefs.GetInt(KEY_SOUND_OFF) == 1) ? 0 : 1);
    }
}
