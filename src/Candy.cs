/*
 * Collectible that, on enable, resets to a random x between -0.7 and 0.7 at y 1 and stops its
 * particles. When it touches the player during gameplay it adds a star, plays a sound and its
 * particles, and hides itself.
 */
using UnityEngine;

public class Candy : MonoBehaviour {

	public ParticleSystem candyParticles;

	public bool isToAnimate = false;

	float fallingSpeed = 10f;

	void OnEnable () {
		isToAnimate = false;
		fallingSpeed = 10f;
		candyParticles.Stop ();
		transform.localPosition = new Vector3 (Random.Range (-0.7f, 0.7f), 1f, 0f);
		candyParticles.transform.localPosition = transform.localPosition;
	}

	void OnTriggerEnter2D (Collider2D info) {
		if (!GlobalData.isInGamePlay)
			return;

		if (info.gameObject.layer == Layers.player) {
			ScoreManager.instance.UpdateStar ();
			SoundManager.instance.PlaySound (SoundManager.instance.sound_RubyGet);
			candyParticles.Play ();
			gameObject.SetActive (false);
		}
	}

	void Update () {
		if (isToAnimate) {
			// Once isToAnimate is true it falls with speed growing by 10 units per second each
			// second, e.g. 10 at the start and 20 one second later.
			transform.Translate (Vector2.down * Time.deltaTime * fallingSpeed);
			fallingSpeed += 10f * Time.deltaTime;
		}
	}

}
