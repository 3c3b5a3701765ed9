/*
 * Decides when to ask for a rating and opens the rating page. The first enable stores a threshold
 * of 30 games. Each GamePlay load after the first compares the Default games-played stat with that
 * threshold and shows a rate popup unless the rated key exists.
 */
using System.Linq.Expressions;
using com.ralvetro.services.Analytics;
using static Notification;
using UnityEngine;
using UnityEngine.SceneManagement;

public class RateApp : MonoBehaviour
{
	public const string ANDROID_RATE_LINK="https://play.google.com/store/apps/details?id=com.ralvetro.pogo";
	public const string IOS_RATE_LINK="https://itunes.apple.com/app/pogo-jump/id1173745678";
	public const string KEY_RATE="keyRate";
	public const string KEY_NUMBER_OF_GAMEPLAY_TO_RATE="keyNumberOfGamePlayToRate";
	public const string KEY_SAVED="keySaved";

	public static RateApp instance=null;

	public static bool isNeedToShow=false;
	/// <summary>
	/// This is static, so only the first GamePlay load per app run is skipped.
	/// </summary>
	public static bool ignoreFirstSceneLoad=false;

	void OnEnable()
	{
		if(!PlayerPrefs.HasKey(KEY_SAVED))
		{
			PlayerPrefs.SetInt(KEY_SAVED,1);
			PlayerPrefs.SetInt(KEY_NUMBER_OF_GAMEPLAY_TO_RATE,30);
		}

		// Subscribing here and unsubscribing in OnDisable stops a disabled object from receiving
		// scene events.
		SceneManager.sceneLoaded+=SceneLoaded;
	}

	void OnDisable()
	{
		SceneManager.sceneLoaded-=SceneLoaded;
	}

	void SceneLoaded(Scene scene,LoadSceneMode mode)
	{
		if(Application.loadedLevelName=="GamePlay")
		{
			if(!ignoreFirstSceneLoad)
			{
				ignoreFirstSceneLoad=true;
				return;
			}

			CheckToAskForRating();
		}
	}

    void Awake()
	{
		instance=instance==null?this:instance;
	}

	public void CheckToAskForRating()
	{
		if(IsRateTime())
		{
			AnalyticsService.Report("Rate_Offered");
			AskToRateApp();
		}
	}

	public bool IsRateTime()
	{
		int gamePlayed=Stats.GetGamePlayed("Default");
		int requiredGamePlayed=PlayerPrefs.GetInt(KEY_NUMBER_OF_GAMEPLAY_TO_RATE);

		if(gamePlayed>=requiredGamePlayed && !IsRated())
			return true;

		return false;
	}

	public void AskToRateApp()
	{
		Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.rate)),
			Localize.Instance.GetTextValue(Localize.GetMemberName(()=>Messages.enjoying_the_game)),
			TYPE.RATE
			);
	}

	public static void Rate()
	{
		AnalyticsService.Report("Rated");

		PlayerPrefs.SetInt(KEY_RATE,1);
		Application.OpenURL(ANDROID_RATE_LINK);
	}

	bool IsRated()
	{
		return PlayerPrefs.HasKey(KEY_RATE);
	}

	public static void IncreaseRateGamePlay()
	{
		// Raises the threshold by 30; for example, 30 becomes 60, so the next prompt waits until
		// 60 games have been played.
		int n=PlayerPrefs.GetInt(KEY_NUMBER_OF_GAMEPLAY_TO_RATE);
		n+=30;
		PlayerPrefs.SetInt(KEY_NUMBER_OF_GAMEPLAY_TO_RATE,n);
	}
}
