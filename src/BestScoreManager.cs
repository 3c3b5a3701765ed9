/*
 * Celebrates a new best score on the menu after a game. When the last score is non-zero and equals
 * the stored best, it plays particles for the device tier, a sound and a badge zoom-out, and it
 * tags the player's expertise. PlayerPrefs store each celebrated score as its own key so the same
 * score is never celebrated twice, and the very first best is recorded silently. When gameplay
 * starts, OnGamePlay hides everything again.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using com.ralvetro.services.PushNotificationService;

public class BestScoreManager : MonoBehaviour {

	private const string KEY_SKIP_FIRST_BEST = "KeySkipFirstBest";

	public GameObject  bestScoreParent;

	public ParticleSystem[] bestScoreParticlesHighEnd;
	public ParticleSystem[] bestScoreParticlesLowEnd;

	public GameObject bestScoreBadgeGO;
	public Image bestScoreBadgeImage;
	public RectTransform bestScoreBadgeRect;

	public GameObject bestScoreText;

	//---------------
	private Vector3 zoomedScale = new Vector3(8,8,1), normalScale = new Vector3(0.8f,0.8f,1);

	void OnEnable () {
		GameManager.OnGamePlay += OnGamePlay;
	}

	void OnDisable () {
		GameManager.OnGamePlay -= OnGamePlay;
	}

	void OnGamePlay () {
		DisableAll ();
	}

	void Start () {
		DisableAll ();

		if (!GlobalData.disableMenuUI) {
			CheckToShowBestScoreCelebration ();
		}
	}

	private void DisableAll () {
		bestScoreParent.SetActive (false);
		bestScoreBadgeGO.SetActive (false);
		bestScoreText.SetActive (false);

		// Only the particle set for this device's tier is stopped and hidden; the other set is
		// left as the scene holds it.
		if (GlobalData.isDeviceHighEnd) {
			for (int i = 0; i < bestScoreParticlesHighEnd.Length; i++) {
				bestScoreParticlesHighEnd [i].Stop ();
				bestScoreParticlesHighEnd [i].gameObject.SetActive (false);
			}
		} else {
			for (int i = 0; i < bestScoreParticlesLowEnd.Length; i++) {
				bestScoreParticlesLowEnd [i].Stop ();
				bestScoreParticlesLowEnd [i].gameObject.SetActive (false);
			}
		}
	}

	private void CheckToShowBestScoreCelebration() {
		// A score of zero never counts, so a game that scored nothing cannot trigger a
		// celebration.
		if (Stats.GetLastGamePlayScore () != 0 && Stats.GetLastGamePlayScore () == Stats.GetBestScore ("Default")) {
			if (PlayerPrefs.HasKey (KEY_SKIP_FIRST_BEST)) {
				// The score itself, such as "57", is the PlayerPrefs key, so equalling an already
				// celebrated best plays nothing.
				if (!PlayerPrefs.HasKey (Stats.GetLastGamePlayScore ().ToString ())) {
					PlayerPrefs.SetInt (Stats.GetLastGamePlayScore ().ToString (), 1);
					ZoomOut ();
					if (GlobalData.isDeviceHighEnd) {
						for (int i = 0; i < bestScoreParticlesHighEnd.Length; i++) {
							bestScoreParticlesHighEnd [i].gameObject.SetActive (true);
							// Stopping before playing restarts each effect from its beginning.
							bestScoreParticlesHighEnd [i].Stop ();
							bestScoreParticlesHighEnd [i].Play ();
						}
					} else {
						for (int i = 0; i < bestScoreParticlesLowEnd.Length; i++) {
							bestScoreParticlesLowEnd [i].gameObject.SetActive (true);
							bestScoreParticlesLowEnd [i].Stop ();
							bestScoreParticlesLowEnd [i].Play ();
						}
					}
					SoundManager.instance.PlaySound (SoundManager.instance.sound_HighScore);
					PushNotificationHandler.Instance.SetPlayerExpertise (Stats.GetLastGamePlayScore ());
				}
			} else {
				// For the first qualifying best ever, only the skip flag and the score are
				// recorded, with no effects.
				PlayerPrefs.SetInt (KEY_SKIP_FIRST_BEST, 1);
				PlayerPrefs.SetInt (Stats.GetLastGamePlayScore ().ToString (), 1);
			}
		}
	}

	private void ZoomOut () {
		bestScoreBadgeRect.localScale = zoomedScale;
		bestScoreBadgeGO.SetActive (true);
		StartCoroutine (ZoomingOut ());
	}

	private IEnumerator ZoomingOut () {
		float time = 0.2f;
		float t = 0f;
		while (t <= time) {
			float percentage = t / time;
			bestScoreBadgeRect.localScale = Vector3.Lerp (zoomedScale, normalScale, percentage);
			// Each pass waits one frame and t grows by frame time, so the lerp lasts about 0.2
			// seconds at any frame rate. The assignment after the loop snaps the badge to its
			// exact resting size.
			yield return 0;
			t += Time.deltaTime;
		}
		bestScoreBadgeRect.localScale = normalScale;
		bestScoreText.SetActive (true);
	}
}
