/*
 * Sends Unity Analytics custom events for game actions through one static helper. Report routes
 * two event names to senders that fire only once per PlayerPrefs store, and sends any other name
 * unchanged. The remaining methods each attach one parameter. All methods share one static
 * dictionary: each adds its key, sends, then clears it, so the next event starts with no
 * parameters.
 */
using System.Collections.Generic;
using Soomla;
using Soomla.Store;

namespace com.ralvetro.services.Analytics
{
    using UnityEngine;

    public static class AnalyticsService
    {
        private const string KEY_FB_LOGIN = "keyFBLogIn";
        private const string KEY_AD_REMOVE_PURCHASED = "keyAdRemovePurchased";
        /// <summary>
        /// Scores at or above this value are sent as a single Score_Above_Threshold event instead
        /// of a range.
        /// </summary>
        public const int maximumValidScore = 2000;
        static Dictionary<string, object> dict = new Dictionary<string, object>();

        public static void Report(string eventName)
        {
            if (eventName == "Facebook_Logged_In")
            {
                SendFacebookLoggedInEvent();
                return;
            }

            if (eventName == "Ad_Remove_Purchased")
            {
                SendAdRemovePurchasedEvent();
                return;
            }

            // dict is empty here, because each method that fills it clears it after sending.
            UnityEngine.Analytics.Analytics.CustomEvent(eventName, dict);
        }

        public static void ReportScore(int score)
        {
            if (score >= maximumValidScore)
            {
                UnityEngine.Analytics.Analytics.CustomEvent("Score_Above_Threshold", dict);
                return;
            }

            // Rounds up to the next multiple of 10, and an exact multiple moves up one step: 137
            // gives 10 − 7 + 137 = 140, while 140 gives 150.
            score = ((10 - (score%10)) + score);

            string scoreString = "score_" + score.ToString();
            
                dict.Add("range", scoreString);
                UnityEngine.Analytics.Analytics.CustomEvent("Score_Ranges", dict);
                dict.Clear();
        }

        public static void ReportCharacterPurchase(string characterName)
        {
            dict.Add("name", characterName);
            UnityEngine.Analytics.Analytics.CustomEvent("Character_Purchased_", dict);
            dict.Clear();
        }

        public static void ReportPlayWithCharacter(string characterName)
        {
            dict.Add("name", characterName);
            UnityEngine.Analytics.Analytics.CustomEvent("Played_With_Character_", dict);
            dict.Clear();
        }

        public static void ReportFortuneWheelWon(int wonAmount)
        {
            dict.Add("amount", wonAmount);
            UnityEngine.Analytics.Analytics.CustomEvent("Fortune_Wheel_Won", dict);
            dict.Clear();
        }

        public static void ReportGameMode(string mode)
        {
            dict.Add("mode", mode);

            UnityEngine.Analytics.Analytics.CustomEvent("Game_Mode", dict);
            dict.Clear();
        }

        private static void SendFacebookLoggedInEvent()
        {
            // The key records that the event was already sent; it is written just before the event
            // goes out.
            if (PlayerPrefs.HasKey(KEY_FB_LOGIN))
            {
                return;
            }

            PlayerPrefs.SetInt(KEY_FB_LOGIN, 1);
            UnityEngine.Analytics.Analytics.CustomEvent("Facebook_Logged_In", dict);
        }

        private static void SendAdRemovePurchasedEvent()
        {
            if (PlayerPrefs.HasKey(KEY_AD_REMOVE_PURCHASED))
            {
                return;
            }

            PlayerPrefs.SetInt(KEY_AD_REMOVE_PURCHASED, 1);
            UnityEngine.Analytics.Analytics.CustomEvent("Ad_Remove_Purchased", dict);
        }
    }
}
