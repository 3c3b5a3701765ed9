/*
 * Holds the current run's score and star count in static fields that GameManager reads, resets and
 * restores. The instance updates the gameplay labels, raises the increase events and grants one
 * currency unit per star.
 */
using UnityEngine;
using com.ralvetro;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour {

	public static System.Action OnScoreIncreased, OnStarIncreased;

	public static ScoreManager instance;

	public static int  score, star;

	[SerializeField] private Text UIGamePlayScore;
	[SerializeField] private Text UIGamePlayStar;

	void Awake () {
		instance = (instance == null) ? this : instance;
		ResetData ();
	}
	void Start () {
		ShowGamePlayScores ();
	}

	public void UpdateScore (int value = 1) {
		// Nothing is counted outside live gameplay or during the tutorial.
		if (!GlobalData.isInGamePlay || GlobalData.isInTutorial) {
			return;
		}
		score += value;
		UIGamePlayScore.text = score.ToString();
		if (OnScoreIncreased != null) {
			OnScoreIncreased.Invoke ();
		}
	}

	public void UpdateStar () {
		if (!GlobalData.isInGamePlay || GlobalData.isInTutorial) {
			return;
		}
		star++;
		GiveVirtualCurrency ();
		UIGamePlayStar.text = star.ToString();
		if (OnStarIncreased != null) {
			OnStarIncreased.Invoke ();
		}

	}
	void ShowGamePlayScores() {
		UIGamePlayScore.text = score.ToString();
		UIGamePlayStar.text = star.ToString();
	}

	public static void ResetData() {
		score = 0;
		star = 0;
	}

	#region  Currency Section
	void GiveVirtualCurrency() {
		// Each star grants one unit of the "vc" item.
		IStore.Give ("vc", 1);
	}
	#endregion
}
