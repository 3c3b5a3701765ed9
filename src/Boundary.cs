/*
 * Ends the run when the player collides with this object during gameplay. It clears the gameplay
 * flag, sets game over, plays the game-over sound, starts the player's dead jump and places
 * landPoint just left of the player's point.
 */
using UnityEngine;

public class Boundary : MonoBehaviour {
    bool isPlayerCalled = false;

    void OnEnable() {
        landPoint.SetActive(false);
    }

    void OnCollisionEnter2D(Collision2D info) {
        if (!GlobalData.isInGamePlay)
            return;

        if (info.gameObject.layer == Layers.player) {
            // isPlayerCalled lets the game-over path run once per component lifetime, because
            // OnEnable does not reset it.
            if (isPlayerCalled)
                return;

            // Brings the time scale back to normal first, so the dead jump and the delayed
            // GameOver it schedules both run at normal speed.
            if (GlobalData.isToResetTimeScale) {
                GlobalData.isToResetTimeScale = false;
                Time.timeScale = 1;
            }

            isPlayerCalled = true;

            GlobalData.isInGamePlay = false;
            GlobalData.isInGameOver = true;

            SoundManager.instance.PlaySound(SoundManager.instance.sound_GameOver);

            Player.instance.Jump(JumpType.deadJump);
            Vector3 pos;
            pos.x = Player.instance.point.transform.position.x - 0.4f;
            pos.y = Player.instance.point.transform.position.y;
            pos.z = Player.instance.point.transform.position.z;
            landPoint.transform.position = pos;
            landPoint.SetActive(true);
        }
    }

    public GameObject landPoint;
}
