// Stand-in for the Heyzap ads SDK (not the SDK's code). No ad is ever available here: fetching
// and showing only log what was asked.
using UnityEngine;

namespace Heyzap
{
    public static class HZVideoAd
    {
        public static bool IsAvailable() { return false; }
        public static void Fetch() { Debug.Log("HZVideoAd.Fetch"); }
        public static void Show() { Debug.Log("HZVideoAd.Show"); }
    }

    public static class HZInterstitialAd
    {
        public static bool IsAvailable() { return false; }
        public static void Fetch() { Debug.Log("HZInterstitialAd.Fetch"); }
        public static void Show() { Debug.Log("HZInterstitialAd.Show"); }
    }

    public static class HeyzapAds
    {
        public static void ShowMediationTestSuite() { Debug.Log("HeyzapAds.ShowMediationTestSuite"); }
    }
}
