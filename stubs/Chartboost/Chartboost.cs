// Stand-in for the Chartboost ads SDK (ChartboostSDK): ads are a service, not rebuilt; a cached ad is there, shows at once and a rewarded video is watched to the end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation MainMenu = new CBLocation("Main Menu");
        public static readonly CBLocation ItemStore = new CBLocation("Item Store");

        private readonly string name;

        private CBLocation(string name) { this.name = name; }

        public override string ToString() { return name; }
    }

    public class Chartboost : MonoBehaviour
    {
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;

        private static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
        private static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();
        private static bool autoCache;

        /// <summary>
        /// This only logs the app id, while the real SDK starts its session with these credentials.
        /// </summary>
        public static void CreateWithAppId(string appId, string appSignature)
        {
            Debug.Log("Chartboost: app " + appId);
        }

        public static void setAutoCacheAds(bool autoCacheAds) { autoCache = autoCacheAds; }

        public static void cacheInterstitial(CBLocation location) { interstitials.Add(location); }

        public static bool hasInterstitial(CBLocation location) { return interstitials.Contains(location); }

        /// <summary>
        /// This displays nothing, while the real SDK shows the cached ad full-screen.
        /// </summary>
        public static void showInterstitial(CBLocation location)
        {
            Debug.Log("Chartboost: interstitial shown at " + location);
            if (!autoCache) interstitials.Remove(location);
        }

        public static void cacheRewardedVideo(CBLocation location) { rewardedVideos.Add(location); }

        public static bool hasRewardedVideo(CBLocation location) { return rewardedVideos.Contains(location); }

    }
}
