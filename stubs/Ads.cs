// Stand-ins for the three ad SDKs the game calls (StartApp, Unity Ads, Heyzap): no ad service is
// reached; each prints the ad it would show and counts it.
using System;

namespace StartApp
{
    public static class StartAppWrapper
    {
        static bool adLoaded;
        public static int shownCount { get; private set; }

        public static void loadAd() => adLoaded = true;

        /// <summary>Shows the loaded ad and answers true, or answers false when none is loaded.</summary>
        public static bool onBackPressed(string gameObjectName)
        {
            if (!adLoaded) return false;
            adLoaded = false;
            shownCount++;
            Console.WriteLine("StartApp: interstitial shown on back press (" + gameObjectName + ")");
            return true;
        }
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static int shownCount { get; private set; }

        public static void Show()
        {
            shownCount++;
            Console.WriteLine("Unity Ads: video shown");
        }
    }
}

namespace Heyzap
{
    public static class HZInterstitialAd
    {
        public static int shownCount { get; private set; }

        public static void Show()
        {
            shownCount++;
            Console.WriteLine("Heyzap: interstitial shown");
        }
    }
}
