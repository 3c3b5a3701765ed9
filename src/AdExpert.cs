/*
 * Decides, when a run ends, whether to show a revival popup for a rewarded video, queue an
 * interstitial, flag a periodic revival, or offer nothing, and then loads the next level through
 * Navigation. Each frame adds seconds of unpaused, non-tutorial play to a timer. A count of ended
 * runs sits beside it, and together they gate interstitials; both are zeroed whenever an
 * interstitial is queued or any ad is shown. A PlayerPrefs key records that enough play time has
 * passed for the first ad, and until it is set ShowFullScreenAdIfAppropriate offers nothing. Most
 * decisions only raise public static pending flags, while ShowVideoAd and ShowInterstitialAd do
 * the actual display through AdManager.
 */
using System;
using UnityEngine;
using com.ralvetro.services.Analytics;
using static Notification;
using GoogleMobileAds.Api;

using UnityApp.Ads;

public class AdExpert : MonoBehaviour
{
    /// <summary>
    /// Holds 1 once the first-ad gate is crossed; PlayerPrefs keeps it across sessions, and a
    /// missing key reads as 0.
    /// </summary>
    private const string KEY_FIRST_AD = "keyFirstAd";
    /// <summary>
    /// Seconds of counted play needed before the first ad is ever allowed.
    /// </summary>
    private const int MINIMUM_SECONDS_TO_SHOW_AD = 70;
    /// <summary>
    /// Expert revival needs the score to reach this share of the best score: with a best of 100 the
    /// score must be at least 80.
    /// </summary>
    private const float PERCENTAGE_FOR_EXPERT_REVIVAL = 0.8f;
    private const int MINIMUM_SCORE_FOR_EXPERT_REVIVAL = 50;
    /// <summary>
    /// Interstitial timing: with at least 3 runs and 30 play seconds since the last reset an ad is
    /// due, and after 60 seconds it is due whatever the run count.
    /// </summary>
    private const float MINIMUM_TIME_WAIT_FOR_AD = 30f;
    private const int MINIMUM_GAME_WAIT_FOR_AD = 3;
    private const float MAXIMUM_TIME_WAIT_FOR_AD = 60f;
    /// <summary>
    /// Bar for the periodic revival, which makes no comparison with the best score.
    /// </summary>
    private const int MINIMUM_SCORE_FOR_PERIODIC_REVIVAL = 30;
    private string gameName = "Pogo - ";

    /// <summary>
    /// Holds the first AdExpert to wake; later instances leave it unchanged.
    /// </summary>
    public static AdExpert instance;
    public static bool debug = false;
    /// <summary>
    /// Cleared by ResetFlags and on both alreadyInRevival paths.
    /// </summary>
    public static bool IsPeriodicVideoRevivalPending = false;
    /// <summary>
    /// Set only by SetInterstitialAd; this class clears it but never reads it.
    /// </summary>
    public static bool IsInterstitialAdPending = false;
    public static bool isVideoAdPending = false;
    /// <summary>
    /// While true, ShowFullScreenAdIfAppropriate skips every offer and just loads the level; each
    /// method that checks it also clears it.
    /// </summary>
    public static bool alreadyInRevival = false;

    /// <summary>
    /// Seconds of active play since the last reset, advanced by CountSeconds each frame.
    /// </summary>
    private float LAST_AD_TIME_COUNTER = 0f;
    /// <summary>
    /// Runs ended since the last reset; one is added for each ShowFullScreenAdIfAppropriate call
    /// that gets past the alreadyInRevival check.
    /// </summary>
    private int LAST_AD_GAME_COUNTER = 0;
    private FullScreenAdType LAST_AD_TYPE = FullScreenAdType.NONE;


    /// <summary>
    /// Zeroes both interstitial gates, so the next interstitial must wait for fresh thresholds.
    /// </summary>
    public void ResetCounter()
    {
        if (debug)
            Debug.Log(gameName + " Reset Counter");

        LAST_AD_TIME_COUNTER = 0f;
        LAST_AD_GAME_COUNTER = 0;
    }

    private void Awake()
    {
        instance = instance == null ? this : instance;
    }


    private void Update()
    {
        CountSeconds();
    }

    private void CountSeconds()
    {
        // Menus, tutorial and pause time do not count toward ad timing.
        if (GlobalData.isInGamePlay && !GlobalData.isInTutorial && !GlobalData.isInPause)
        {
            LAST_AD_TIME_COUNTER += Time.deltaTime;
        }

    }

    /// <summary>
    /// Leaves alreadyInRevival untouched.
    /// </summary>
    public void ResetFlags()
    {
        IsPeriodicVideoRevivalPending = false;
        IsInterstitialAdPending = false;
        isVideoAdPending = false;
    }

    /// <summary>
    /// Every path except the expert revival popup ends by loading the GAMEPLAY level.
    /// </summary>
    public void ShowFullScreenAdIfAppropriate()
    {
        if (debug)
            Debug.Log(gameName + "ShowFullScreenAdIfAppropriate");

        if (alreadyInRevival)
        {
            if (debug)
                Debug.Log(gameName + "alreadyInRevival...");

            // Consumes the marker so the next run's end is judged normally.
            alreadyInRevival = false;
            IsPeriodicVideoRevivalPending = false;
            ReturnToMenu();
            return;
        }

        // Clears flags from an earlier run before deciding, so a stale offer cannot carry over.
        ResetFlags();
        LAST_AD_GAME_COUNTER++;


        if (!IsFirstAdServed())
        {
            if (debug)
            {
                Debug.Log(gameName + "First Ad Not Served...");
                Debug.Log(gameName + "Last Ad : " + LAST_AD_TIME_COUNTER + ">=" + MINIMUM_SECONDS_TO_SHOW_AD + " ?:" + (LAST_AD_TIME_COUNTER >= MINIMUM_SECONDS_TO_SHOW_AD));
            }


            // The gate is crossed once and stored: at 72 s this call sets the key and goes on to
            // the offers, while at 40 s it just loads the level.
            if (LAST_AD_TIME_COUNTER >= MINIMUM_SECONDS_TO_SHOW_AD)
            {
                if (debug)
                    Debug.Log(gameName + "More than 60 Seconds passed. We'll serve First Ad");

                PlayerPrefs.SetInt(KEY_FIRST_AD, 1);
            }
            else
            {
                ReturnToMenu();
                return;
            }
        }

        // Checked after the first-ad key, so the key is still set for owners of the remove-ad
        // item.
        if (IsRemovedAd())
        {
            if (debug)
                Debug.Log(gameName + "Removed Ad");

            ReturnToMenu();
            return;
        }

        // Always true here, since the branch above either returned or just stored the key.
        if (IsFirstAdServed())
        {
            if (debug)
                Debug.Log(gameName + "First AdServed");


            // Takes priority over interstitials and returns without loading the level, leaving the
            // popup on screen.
            if (IsToOfferExpertRevival() && IsVideoAvailable())
            {
                if (debug)
                    Debug.Log(gameName + "Time for Expert Revival & Video Available");

                OfferExpertRevivalForVideo();
                return;
            }

            if (debug)
                Debug.Log(gameName + "No Expert Revival. Try For A Interstitial Ad");


            if (IsAdTime())
            {
                if (debug)
                    Debug.Log(gameName + "Interstitial Ad Time");

                // If an interstitial is due but not loaded, control falls through to the periodic
                // revival check.
                if (IsInterstitialAvailable())
                {
                    if (debug)
                        Debug.Log(gameName + "Interstitial Available");

                    // The counters are zeroed here, when the ad is queued rather than when it is
                    // shown.
                    SetInterstitialAd();
                    ReturnToMenu();
                    return;
                }
                else
                {
                    if (debug)
                        Debug.Log(gameName + "Interstitial Not Available");
                }
            }




            if (debug)
                Debug.Log(gameName + "Not Interstitial Time.");

            if (IsVideoAvailable() && CurrentScore() >= MINIMUM_SCORE_FOR_PERIODIC_REVIVAL)
            {
                if (debug)
                    Debug.Log(gameName + "Vdo Av. and Score>=MIN_PERIO_REVI. OfferPeriodicRevivalForVideo");

                OfferPeriodicRevivalForVideo();

                ReturnToMenu();
                return;
            }








            ReturnToMenu();
            return;
        }

    }



    private bool IsFirstAdServed()
    {
        // A fresh install has no key and reads as not served.
        return PlayerPrefs.GetInt(KEY_FIRST_AD) == 1 ? true : false;
    }

    private bool IsToOfferExpertRevival()
    {
        if (debug)
        {
            Debug.Log(gameName + "Score:" + CurrentScore() + ">" + MINIMUM_SCORE_FOR_EXPERT_REVIVAL + " ?:" + (CurrentScore() >= MINIMUM_SCORE_FOR_EXPERT_REVIVAL) + " and Score:" + CurrentScore() + ">=" + (BestScore() * PERCENTAGE_FOR_EXPERT_REVIVAL) + " ?:" + (CurrentScore() >= (BestScore() * PERCENTAGE_FOR_EXPERT_REVIVAL)));
            Debug.Log(gameName + "OfferExpertRevival: " + ((CurrentScore() > MINIMUM_SCORE_FOR_EXPERT_REVIVAL) && (CurrentScore() >= (BestScore() * PERCENTAGE_FOR_EXPERT_REVIVAL))));

            Debug.Log(gameName + "Video Available ? : " + IsVideoAvailable());
        }
        // Both bars must hold: with a best of 40 the 80% bar is 32 but the score still needs 50,
        // and with a best of 0 any score of 50 or more qualifies.
        return ((CurrentScore() >= MINIMUM_SCORE_FOR_EXPERT_REVIVAL) && (CurrentScore() >= (BestScore() * PERCENTAGE_FOR_EXPERT_REVIVAL))) ? true : false;
    }

    private bool IsToOfferPeriodicRevival()
    {
        return IsAdTime();
    }

    /// <summary>
    /// Opens the popup at once, whereas the periodic offer only sets a flag.
    /// </summary>
    private void OfferExpertRevivalForVideo()
    {
        if (debug)
        {
            Debug.Log(gameName + "Showing PopUp for ExpertRevival-Video");
        }

        AnalyticsService.Report("Expert_Revival_Offered_By_Video");
        ShowRevivalPopUp_Video();

        LAST_AD_TYPE = FullScreenAdType.REVIVAL;
    }

    /// <summary>
    /// Only raises IsPeriodicVideoRevivalPending; nothing here displays the offer.
    /// </summary>
    private void OfferPeriodicRevivalForVideo()
    {
        if (debug)
            Debug.Log(gameName + "Setting Button for PeriodicRevival-Video");

        AnalyticsService.Report("Periodic_Revival_Offered_By_Video");
        IsPeriodicVideoRevivalPending = true;

        LAST_AD_TYPE = FullScreenAdType.REVIVAL;
    }



    private void SetInterstitialAd()
    {
        if (debug)
            Debug.Log(gameName + "Setting Flag For ShowInterstitialAd");

        ResetCounter();
        IsInterstitialAdPending = true;
        LAST_AD_TYPE = FullScreenAdType.INTERSTITIAL;
    }

    private void ShowRevivalPopUp_Video()
    {

        Notify.OpenPopUp(Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume)), Localize.Instance.GetTextValue(Localize.GetMemberName(() => Messages.resume_game)), TYPE.REVIVAL_BY_VIDEO);
    }

    private bool IsAdTime()
    {
        if (debug)
        {
            Debug.Log(gameName + "C1:Game_Counter: " + LAST_AD_GAME_COUNTER + ">=" + MINIMUM_GAME_WAIT_FOR_AD + " && Last Ad: " + LAST_AD_TIME_COUNTER + ">=" + MINIMUM_TIME_WAIT_FOR_AD + ":" + (LAST_AD_GAME_COUNTER >= MINIMUM_GAME_WAIT_FOR_AD && LAST_AD_TIME_COUNTER >= MINIMUM_TIME_WAIT_FOR_AD));
            Debug.Log(gameName + "C2:Ad_Counter: " + LAST_AD_TIME_COUNTER + ">=" + MAXIMUM_TIME_WAIT_FOR_AD + ":" + (LAST_AD_TIME_COUNTER >= MAXIMUM_TIME_WAIT_FOR_AD));
        }

        // With 3 runs and 35 s this is true, with 2 runs and 45 s false, and with 1 run and 65 s
        // true through the 60 s limit.
        return ((LAST_AD_GAME_COUNTER >= MINIMUM_GAME_WAIT_FOR_AD && LAST_AD_TIME_COUNTER >= MINIMUM_TIME_WAIT_FOR_AD) || LAST_AD_TIME_COUNTER >= MAXIMUM_TIME_WAIT_FOR_AD) ? true : false;
    }

    public bool IsVideoAvailable()
    {
        return AdManager.IsAvailableRewardVideo();
    }

    public bool IsInterstitialAvailable()
    {
        return AdManager.IsAvailableInterstitial();
    }

    private bool IsRemovedAd()
    {
        return IStore.IsPurchased(".removead");
    }

    private int CurrentScore()
    {
        return ScoreManager.score;
    }

    private int BestScore()
    {
        return Stats.GetBestScore("Default");
    }

    /// <summary>
    /// Loads the GAMEPLAY level through the Navigation singleton.
    /// </summary>
    private void ReturnToMenu()
    {
        if (debug)
            Debug.Log(gameName + "Returning to Menu.");


        Navigation.instance.LoadLevel(Navigation.LEVEL.GAMEPLAY);
    }

    /// <summary>
    /// Static, so it needs no AdExpert instance; it hides the banner and switches ads off in
    /// AdManager once the remove-ad item is owned.
    /// </summary>
    public static void CheckToRemoveAd()
    {
        if (IStore.IsPurchased(".removead"))
        {
            AdManager.HideBanner();
            AdManager.RemoveAd(true);
        }
    }

    public void ShowVideoAd(Action Callback = null)
    {
        // Counters and flags are reset as soon as the video starts, whether or not it is finished.
        ResetCounter();
        ResetFlags();
        AnalyticsService.Report("Video_Ad_Started");
        // Callback runs only for a video watched to the end.
        AdManager.ShowRewardVideo(isCompleted =>
        {
            if (isCompleted && Callback != null)
            {
                Callback();
            }
        }, null
            , null
            );
    }

    public void ShowInterstitialAd()
    {
        if (debug)
            Debug.Log(gameName + "Showing Interstitial");


        // Restarts interstitial timing from the moment this ad is shown.
        ResetCounter();
        ResetFlags();
        AdManager.ShowInterstitial(null, null);
    }

    public bool WillOfferExpertRevival()
    {
        // Predicts the expert revival with no side effects. It adds the video, purchase and
        // first-ad checks that ShowFullScreenAdIfAppropriate applies on the way, but it does not
        // look at alreadyInRevival.
        return ((CurrentScore() >= MINIMUM_SCORE_FOR_EXPERT_REVIVAL) && (CurrentScore() >= (BestScore() * PERCENTAGE_FOR_EXPERT_REVIVAL)) && IsVideoAvailable() && !IStore.IsPurchased(".removead") && IsFirstAdServed()) ? true : false;
    }





    public void CheckToOfferPeriodicRevival()
    {
        if (debug)
        {
            Debug.Log("CheckToOFFER_Perio");
            Debug.Log("Video ? : " + IsVideoAvailable());
            Debug.Log("Score ? : " + (CurrentScore() >= MINIMUM_SCORE_FOR_PERIODIC_REVIVAL));
            Debug.Log("AdRemove Purchased ? : " + IStore.IsPurchased(".removead"));
            Debug.Log("FirstAd Served ? : " + IsFirstAdServed());
        }

        // Any blocking condition clears alreadyInRevival, so the marker is consumed even when the
        // purchase or the first-ad gate caused the return.
        if (IStore.IsPurchased(".removead") || !IsFirstAdServed() || alreadyInRevival)
        {
            alreadyInRevival = false;
            return;
        }

        if (IsVideoAvailable() && CurrentScore() >= MINIMUM_SCORE_FOR_PERIODIC_REVIVAL)
        {

            OfferPeriodicRevivalForVideo();
        }
    }

    public void ConvertExpertToPeriodicIfAppropriate()
    {

        if (alreadyInRevival)
        {
            if (debug)
                Debug.Log(gameName + "ConvertExpToPerio: Already in Revival.");

            alreadyInRevival = false;

            IsPeriodicVideoRevivalPending = false;
            return;
        }

        if (debug)
            Debug.Log(gameName + "ConvertExpToPerio: Offering Perio.");

        // Unlike CheckToOfferPeriodicRevival, this offers without checking video availability,
        // score, purchase or the first-ad key.
        OfferPeriodicRevivalForVideo();
    }

}
