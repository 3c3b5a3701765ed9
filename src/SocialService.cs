/*
 * Wraps Google Play Games sign-in and the leaderboard and achievement screens. Start activates the
 * platform and then signs in unless PlayerPrefs records an earlier success. Each successful
 * sign-in reports the Default best score. The show methods sign in first when needed and open
 * their screen only if that succeeds.
 */
using System;
using GooglePlayGames;
using UnityEngine;

public class SocialService : MonoBehaviour 
{
    public const string PLAYER_SIGNED_IN="PlayerLoggedIn";
	public const string LeaderboardID="YOUR_LEADERBOARD_ID";

	public static SocialService instance;

	void Awake()
	{
		instance=instance==null?this:instance;
	}

	void Start() 
	{
		ActivatePlatform();
		CheckSignIn();
    }

	void ActivatePlatform()
	{
		PlayGamesPlatform.Activate();
	}

	void CheckSignIn()
	{
		if(!IsAlreadySignedIn())
		{
			SignIn();
		}
	}

	bool IsAlreadySignedIn()
	{
		// A missing key reads as 0, so a first run or a failed last attempt triggers a sign-in.
		int signedIn=PlayerPrefs.GetInt(PLAYER_SIGNED_IN);
		if(signedIn==1)
			return true;
			
		return false;
	}

	public void SignIn(Action<bool> Callback=null)
	{
		// When the user is already authenticated, Callback is never called, so callers check
		// authentication first, as the show methods do.
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate((bool success)=>
			{
				if(success)
				{
					SaveLogInStatus(true);

					ReportGameHighScore();
					if(Callback!=null)
						Callback(true);
				}
				else
				{
					SaveLogInStatus(false);

					if(Callback!=null)
						Callback(false);
				}
			});
		}
	}

	void SaveLogInStatus(bool success)
	{
		if(success)
			PlayerPrefs.SetInt(PLAYER_SIGNED_IN,1);
		else
			PlayerPrefs.SetInt(PLAYER_SIGNED_IN,0);
	}

	void ReportGameHighScore()
	{
        int bestScore=Stats.GetBestScore("Default");
		ReportScore(bestScore,LeaderboardID);
	}

    public void SignOut()
	{
		PlayGamesPlatform.Instance.SignOut();
	}

	void ReportScore(int score,string leaderboardID)
    {
        Social.ReportScore(score,leaderboardID,(bool success)=>
        {

        });
    }

    public void ShowAchievementsUI()
    {
        if(Social.localUser.authenticated)
		{
			Social.ShowAchievementsUI();
		}
		else
		{
			TryForSignIn(()=>
			{
				Social.ShowAchievementsUI();
			});
		}
    }

	public void ShowLeaderboardUI()
    {
        if(Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			TryForSignIn(()=>
			{
				Social.ShowLeaderboardUI();
			});
		}
    }

	void TryForSignIn(Action Callback)
	{
		SignIn((bool success)=>
		{
			if(success)
			{
				Callback();
			}
		});
	}
}
