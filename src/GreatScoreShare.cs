/*
 * Shows a share popup once, for a score of at least 100. IsToShowGreatScorePopUp writes a
 * PlayerPrefs flag and marks the popup pending. The next Start of this component consumes that
 * pending flag, hides the progress bar and opens the popup.
 */
using UnityEngine;
using static Notification;

public class GreatScoreShare : MonoBehaviour {
	public const string KEY_GREAT_SCORE = "keyGreatScore";

	public const int greatScore = 100;

	public static bool isGreatScorePopUpPending = false;

	void Start () {
		if (isGreatScorePopUpPending) {
			isGreatScorePopUpPending = false;
			Notification.Notify.HideProgressBar ();
			Notification.Notify.OpenPopUp (Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.share))
				, Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.wow_panda))
				, TYPE.DOING_GREAT);
		}
	}

	public static bool IsToShowGreatScorePopUp () {
		if (ScoreManager.score >= greatScore) {
			// Once the key exists in PlayerPrefs, this path never returns true again.
			if (!PlayerPrefs.HasKey (KEY_GREAT_SCORE)) {
				PlayerPrefs.SetInt (KEY_GREAT_SCORE, 1);	
				isGreatScorePopUpPending = true;
				return true;
			} else {
				return false;
			}
		} else {
			return false;
		}
	}
}
