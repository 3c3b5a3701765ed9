/*
 * A spring pickup that spawns at a random x above its platform. A player touch during gameplay,
 * before that platform's landing, broadcasts SpringTaken, marks the platform for a long jump,
 * awards two points and slows time to 0.6 until a later landing. Once its platform flags it, it
 * falls with a speed that grows by 10 units per second each second.
 */
using UnityEngine;

public class Spring : MonoBehaviour
{
    float fallingSpeed = 10f;
    public Platform platform;

    public bool isToAnimate;

    void OnEnable()
    {
        isToAnimate = false;
        // The speed is reset because the spring is reused from the pool.
        fallingSpeed = 10f;
        transform.localPosition = new Vector3(Random.Range(-0.7f, 0.7f), 1f, 0);
    }

    void OnTriggerEnter2D(Collider2D info)
    {
        if (!GlobalData.isInGamePlay)
            return;

        // After the player lands, the spring can no longer be collected.
        if (platform.infoPassedToPlayer)
            return;

        if(info.gameObject.layer == Layers.player)
        {
            PlatformManager.SpringTaken();
            platform.springTook = true;
            platform.plusTwo.SetActive(true);

            SoundManager.instance.PlaySound(SoundManager.instance.sound_LongJump);
            ScoreManager.instance.UpdateScore(2);
            Time.timeScale = 0.6f;
            GlobalData.isToResetTimeScale = true;
            GlobalData.slowPlatformId = platform.platformId;

            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (isToAnimate)
        {
            transform.Translate(Vector2.down * Time.deltaTime * fallingSpeed);

            fallingSpeed += 10f * Time.deltaTime;
        }
    }
}
