/*
 * Handlers for UI buttons. Each one logs its name when debug is set, then hands off to scene
 * loading or to the social, sound, store, ad or rate services. Play gates the first run: if the
 * tutorial key is absent, it stores the key and runs the tutorial instead of gameplay. Starting
 * play from the purchase scene works across a scene load. PlayFromPurchaseScene sets a static flag
 * and loads gameplay, and Start in the newly loaded scene consumes that flag and calls Play.
 */
using com.ralvetro.services.Analytics;
using UnityApp.Ads;
using UnityEngine;

public class Buttons : MonoBehaviour
{
	/// <summary>
	/// Only the presence of this key is checked here; its stored value is not read.
	/// </summary>
	const string KEY_FIRST_TIME_TUTORIAL="keyFirstTimeTutorial";
    bool debug=false;

	void Start()
	{
		CheckToAutoPlay();
	}

	void CheckToAutoPlay()
	{
		if(GlobalData.isPurchaseScenePlayPressed)
		{
			// The flag is cleared before Play so that a later load of this scene does not
			// auto-play again.
			GlobalData.isPurchaseScenePlayPressed=false;
			Play();
		}
	}

    #region MAIN-INTERACTION

    public void Achievement()
    {
        if(debug) Debug.Log("Achievement");

        SocialService.instance.ShowAchievementsUI();
    }

    public void Back()
    {
        if(debug) Debug.Log("Back");

        Navigation.instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
    }

    public void FortuneWheel()
    {
        if(debug) Debug.Log("FortuneWheel");

        Navigation.instance.LoadLevel(Navigation.LEVEL.FORTUNEWHEEL);
    }

    public void FreeGift()
    {
        if(debug) Debug.Log("FreeGift");
    }

    public void FreeCharacterOffer()
    {
        if(debug) Debug.Log("FreeCharacterOffer");
    }

    public void GiveVirtualCurrency()
    {
        if(debug) Debug.Log("GiveVirtualCurrency");
    }

    public void Language()
    {
        if(debug) Debug.Log("Language");

        Navigation.instance.LoadLevel(Navigation.LEVEL.LANGUAGE);
    }

    public void Leaderboard()
    {
        if(debug) Debug.Log("Leaderboard");

        SocialService.instance.ShowLeaderboardUI();
    }

    public void Moregames()
    {
        if(debug) Debug.Log("Moregames");

        Navigation.instance.LoadLevel(Navigation.LEVEL.MOREGAMES);
    }

    public void MusicToggle()
    {
        if(debug) Debug.Log("MusicToggle");

        SoundManager.instance.ToggleSound();
    }

    public void Play()
    {
        if(debug) Debug.Log("Play");

		// Play sets the key and Tutorial sets it again, so any later Play goes straight to
		// GameManager.GamePlay.
		if(!PlayerPrefs.HasKey(KEY_FIRST_TIME_TUTORIAL))
		{
			PlayerPrefs.SetInt(KEY_FIRST_TIME_TUTORIAL,1);
			Tutorial();
		}
		else
		{
			GameManager.instance.GamePlay();
		}
    }

	public void PlayFromPurchaseScene()
	{
		if(debug) Debug.Log("PlayFromPurchaseScene");

		// This is set before the load so that CheckToAutoPlay in the newly loaded scene sees it
		// and calls Play.
		GlobalData.isPurchaseScenePlayPressed=true;
		GlobalData.disableMenuUI=true;
		
		Navigation.instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
	}

    public void PlaySound()
    {
        if(debug) Debug.Log("PlaySound");

        SoundManager.instance.PlaySound(SoundManager.instance.sound_Button);
    }

    public void Purchase()
    {
        if(debug) Debug.Log("Purchase");

        Navigation.instance.LoadLevel(Navigation.LEVEL.PURCHASE);
    }

    void GiveDefaultCharacter()
    {
        string key="DefaultCharacterGiven";
        // Grants one char0 per install. The key stays until PlayerPrefs is wiped, which
        // ResetGameData does.
        if(!PlayerPrefs.HasKey(key))
		{
            PlayerPrefs.SetInt(key,1);
            IStore.Give("char0",1);
		}
    }

    public void Rate()
    {
        if(debug) Debug.Log("Rate");

        RateApp.Rate();
    }

    public void RemoveAd()
    {
        if(debug) Debug.Log("RemoveAd");

        IStore.Buy(".removead");
    }

    public void RestorePurchase()
    {
        if(debug) Debug.Log("RestorePurchase");

        IStore.Restore();
    }

    public void Resume()
    {
        if(debug) Debug.Log("Resume");

        // Resume acts only while a periodic video revival is pending. In that case it reports the
        // event and revives through GameManager.
        if(AdExpert.IsPeriodicVideoRevivalPending)
		{
			AnalyticsService.Report("Periodic_Revival_Took_By_Video");
			GameManager.instance.Revival();
		}
    }

    public void ResetGameData()
    {
        if(debug) Debug.Log("ResetGameData");

        // Deletes every PlayerPrefs key, including the tutorial and rate keys, then reloads
        // gameplay so play starts from the cleared state.
        PlayerPrefs.DeleteAll();
        Navigation.instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
    }

    public void Share()
    {
        if(debug) Debug.Log("Share");

		// An open MoreMenu is closed first. Its close animation takes about 0.45 seconds, so the
		// 0.5 second delay lets it finish before the permission request.
		if(MoreMenu.instance!=null && MoreMenu.isOpen)
		{
			MoreMenu.instance.ClosePopup();
		}
		
		// Invoke looks up DoShare by this string, so renaming DoShare requires changing the string
		// as well.
		Invoke("DoShare",0.5f);
    }

    void DoShare()
	{
		Permission.Instance.AskWritePermission();
	}

    public void SignIn()
    {
        if(debug) Debug.Log("SignIn");

        SocialService.instance.SignIn();
    }

    public void SignOut()
    {
        if(debug) Debug.Log("SignOut");

        SocialService.instance.SignOut();
    }

    public void StatsPage()
    {
        if(debug) Debug.Log("Stats");

        Navigation.instance.LoadLevel(Navigation.LEVEL.STATS);
    }
	
	public void Tutorial()
	{
        if(debug) Debug.Log("Tutorial");

		PlayerPrefs.SetInt(KEY_FIRST_TIME_TUTORIAL,1);
		MoreMenu.instance.ClosePopup();
		GameManager.instance.Tutorial();
	}

    public void TutorialDone()
    {
        if(debug) Debug.Log("TutorialDone");

        // Clears GlobalData and re-enables the menu UI before reloading gameplay after the
        // tutorial.
        GlobalData.ResetData();
        GlobalData.disableMenuUI=false;
        Navigation.instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
    }

    public void WatchAd()
    {
        if(debug) Debug.Log("WatchAd");

        AdManager.ShowRewardVideo(null,null,null);
    }
    #endregion
}
