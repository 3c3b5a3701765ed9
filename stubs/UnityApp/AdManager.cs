// Stand-in for the UnityApp ad plugin (UnityApp.Ads): a rewarded video and an interstitial always loaded,
// showing one prints "ad: ..." instead.
using System;

namespace UnityApp.Ads
{
    public static class AdManager
    {
        // Stand-in only: whether each ad is loaded (tests may say not).
        public static bool videoLoaded = true, interstitialLoaded = true;

        private static bool adRemoved;

        public static bool IsAvailableRewardVideo()
        {
            return videoLoaded;
        }

        public static bool IsAvailableInterstitial()
        {
            return interstitialLoaded && !adRemoved;
        }

        // Watched to the end: onStart, then onComplete(true); onFail when no video is loaded.
        public static void ShowRewardVideo(Action<bool> onComplete, Action onStart, Action onFail)
        {
            if (!IsAvailableRewardVideo())
            {
                onFail?.Invoke();
                return;
            }
            onStart?.Invoke();
            Console.WriteLine("ad: rewarded video");
            onComplete?.Invoke(true);
        }

        // Shown and closed at once; onFail when none is loaded or ads are removed.
        public static void ShowInterstitial(Action onClose, Action onFail)
        {
            if (!IsAvailableInterstitial())
            {
                onFail?.Invoke();
                return;
            }
            Console.WriteLine("ad: interstitial");
            onClose?.Invoke();
        }

        public static void HideBanner()
        {
            Console.WriteLine("ad: banner hidden");
        }

        // true stops interstitials and banners.
        public static void RemoveAd(bool remove)
        {
            adRemoved = remove;
        }

        // Stand-in only (tests): both ads loaded, ads not removed.
        public static void Reset()
        {
            videoLoaded = true;
            interstitialLoaded = true;
            adRemoved = false;
        }
    }
}
