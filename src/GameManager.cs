/*
 * Drives the game's state changes: starting play, ending a run, pausing, the tutorial and two
 * kinds of revival. Each change sets the GlobalData flags and raises the static OnGamePlay,
 * OnGameOver or OnTutorial events that other components subscribe to. GameOver records stats and
 * scores, then reloads the gameplay scene when a push notification, the great-score popup or the
 * rate prompt is due, and otherwise offers a full-screen ad. Expert revival crosses a scene load
 * by setting flags that Start reads back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using static Notification;
using com.ralvetro;
using com.ralvetro.services.Analytics;
using GameToChillFor;

public class GameManager : MonoBehaviour {

	public static GameManager instance;

	private float  gameStartTime;

	void Awake () {
		// The first instance is kept and a later copy does not replace it. Time scale is set back
		// to normal on every scene start.
		instance = (instance == null) ? this : instance;
		Time.timeScale = 1f;
	}

	void Start() {

		CheckToRevivePlayer ();
	}

	void CheckToRevivePlayer() {
		// ExpertRevival sets this flag before the reload, and it is cleared here so the revival
		// runs once.
		if (GlobalData.isToExpertRevive) {
			GlobalData.isToExpertRevive = false;
			Revival ();
		}
	}

	public static event System.Action OnGamePlay, OnGameOver, OnTutorial;
	// Called when gameplay starts
	public void GamePlay () {

		// Listeners run before the flags change and the score is reset, so they still see the
		// previous state.
		if (OnGamePlay != null) {
			OnGamePlay.Invoke ();
		}

		GlobalData.isInGamePlay = true;
		GlobalData.isInGameOver = false;
		GlobalData.isInTutorial = false;
		gameStartTime = Time.time;
		ScoreManager.ResetData ();
		FBUI.Instance.fbBar.SetActive (false);

		AnalyticsService.ReportPlayWithCharacter (PurchaseManager.instance.GetLastPlayerName ());
	}

	// Called when players individual turn is lost
	public void GameOver () {

		if (OnGameOver != null) {
			OnGameOver.Invoke ();
		}

		GlobalData.isInGameOver = true;
		GlobalData.isInGamePlay = false;
		GlobalData.isInTutorial = false;

		// Duration is measured from gameStartTime, which both GamePlay and Revival set, so a
		// revived run counts only the time since the revival.
		Stats.UpdateStats (ScoreManager.score, ScoreManager.star, Time.time - gameStartTime);
		AnalyticsService.ReportScore (ScoreManager.score);
		LeaderboardService.ReportScore ();
		FBActionHandler.Instance.SendScore (ScoreManager.score);

		// The checks run in order: a pending push notification beats the great-score popup, which
		// beats the rate prompt. Each of these returns before the full-screen ad is considered.
		if (com.ralvetro.services.PushNotificationService.PushNotificationHandler.isPushNotificationPending) {
			if (AdExpert.instance.WillOfferExpertRevival ()) {
				AdExpert.instance.ConvertExpertToPeriodicIfAppropriate ();
				Navigation.instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
				return;
			}
			Navigation.instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
			return;
		}

		if (GreatScoreShare.IsToShowGreatScorePopUp ()) {
			if (AdExpert.instance.WillOfferExpertRevival ()) {
				AdExpert.instance.ConvertExpertToPeriodicIfAppropriate ();
				Navigation.instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
				return;
			}
			Navigation.instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
			return;
		}

		if (RateApp.instance.IsRateTime ()) {
			if (AdExpert.instance.WillOfferExpertRevival ()) {
				AdExpert.instance.ConvertExpertToPeriodicIfAppropriate ();
				Navigation.instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
				return;
			}
			// Only the rate-prompt path also checks whether to offer a periodic revival.
			AdExpert.instance.CheckToOfferPeriodicRevival ();
			Navigation.instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
			return;
		}

		AdExpert.instance.ShowFullScreenAdIfAppropriate ();
	}

	public void Pause () {
		Notification.Notify.HideProgressBar ();
		Notification.Notify.OpenPopUp (Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.paused)),
			Localize.Instance.GetTextValue (Localize.GetMemberName (() => Messages.resume_game)), Notification.TYPE.PAUSE);
		GlobalData.isInPause = true;
	}

	public void Resume () {
		Time.timeScale = 1f;
		GlobalData.isInPause = false;
	}

	// Revive after video ad
	public void Revival () {

		if (AdExpert.debug) {
			Debug.Log ("Pogo - Revival by Video Taken");
		}
		// Marks the revival as used and queues a video ad that AdServer shows on its next Start.
		// It also clears any periodic offer so its button stays hidden.
		AdExpert.alreadyInRevival = true;
		AdExpert.isVideoAdPending = true;

		AdExpert.IsPeriodicVideoRevivalPending = false;

		GlobalData.isInGamePlay = true;
		GlobalData.isInGameOver = false;
		GlobalData.isInTutorial = false;

		// The last recorded score goes to the difficulty thresholds and is restored as the live
		// score, so a run that ended at 40 resumes at 40.
		Difficulty.IncreaseNextSpringScore (Stats.GetLastGamePlayScore());
		Difficulty.IncreaseNextRockScore (Stats.GetLastGamePlayScore());

		gameStartTime = Time.time;
		FBUI.Instance.fbBar.SetActive (false);

		ScoreManager.score = Stats.GetLastGamePlayScore ();
		ScoreManager.star = Stats.GetLastGamePlayStar ();

		if (OnGamePlay != null) {
			OnGamePlay.Invoke ();
		}
	}

	public void ExpertRevival() {
		GlobalData.isToExpertRevive = true;
		// isRevivalScene makes AdServer skip ads on this load, disableMenuUI skips the best-score
		// celebration, and isToExpertRevive makes Start call Revival.
		GlobalData.isRevivalScene = true;
		GlobalData.disableMenuUI = true;
		Navigation.instance.LoadLevel (Navigation.LEVEL.GAMEPLAY);
	}

	public void Tutorial () {
		GlobalData.isInGamePlay = false;
		GlobalData.isInGameOver = false;
		GlobalData.isPlayerIdle = false;
		GlobalData.isInTutorial = true;

		// OnGamePlay is raised too, so listeners such as BestScoreManager clear the menu for the
		// tutorial as they do for play.
		if (OnGamePlay != null) {
			OnGamePlay.Invoke ();
		}
		if (OnTutorial != null) {
			OnTutorial.Invoke ();
		}
		ScoreManager.ResetData ();
		FBUI.Instance.fbBar.SetActive (false);
	}
}
