// Stand-in for the Heyzap ads SDK, not its code: logs what it is asked and answers the listeners as
// the SDK would: a rewarded fetch answers "available", a rewarded show completes (or, set by a test, is closed early), each a second later.
using UnityEngine;

namespace Heyzap
{
    public static class HeyzapAds
    {
        public static void Start(string publisherId, int options)
        {
            Debug.Log("[Heyzap] Start " + publisherId);
            HZIncentivizedAd.available = false;
            HZIncentivizedAd.closedBeforeComplete = false;
        }

        public static void SetGdprConsent(bool consent) { Debug.Log("[Heyzap] SetGdprConsent " + consent); }
    }

    public static class HZInterstitialAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        // the SDK fetches its interstitials by itself
        public static bool IsAvailable() => true;

        /// <summary>
        /// Show and hide fire at once here, unlike the SDK, which sends hide only after the user
        /// closes the ad.
        /// </summary>
        public static void Show()
        {
            Debug.Log("[Heyzap] interstitial shown");
            listener?.Invoke("show", "");
            listener?.Invoke("hide", "");
        }
    }

    public static class HZIncentivizedAd
    {
        public delegate void AdDisplayListener(string adState, string adTag);

        static AdDisplayListener listener;
        internal static bool available;
        internal static bool closedBeforeComplete; // a test's own call sets it: the user closes the ad early

        public static void SetDisplayListener(AdDisplayListener displayListener) { listener = displayListener; }

        public static bool IsAvailable() => available;

        public static void Fetch()
        {
            Debug.Log("[Heyzap] rewarded fetch");
            PlayerLoop.later(1f, () =>
            {
                available = true;
                listener?.Invoke("available", "");
            });
        }

        public static void Show()
        {
            Debug.Log("[Heyzap] rewarded shown");
            available = false;
            listener?.Invoke("show", "");
            PlayerLoop.later(1f, () =>
            {
                listener?.Invoke(closedBeforeComplete ? "incentivized_result_incomplete" : "incentivized_result_complete", "");
                listener?.Invoke("hide", "");
            });
        }
    }

    public class HZBannerShowOptions
    {
        public const string POSITION_BOTTOM = "bottom";
        public string Position;
    }

    public static class HZBannerAd
    {
        public static void ShowWithOptions(HZBannerShowOptions options) { Debug.Log("[Heyzap] banner shown at " + options.Position); }
    }
}
