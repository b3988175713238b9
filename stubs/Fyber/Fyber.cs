// Stand-in for the Fyber ads SDK (FyberPlugin): ads are a service, not rebuilt; a requested ad is available, shows at once and is watched to the end.
using System;
using UnityEngine;

namespace FyberPlugin
{
    public enum AdFormat { INTERSTITIAL, REWARDED_VIDEO }

    public enum AdStatus { OK, Error }

    public class Ad
    {
        public AdFormat AdFormat { get; private set; }

        public Ad(AdFormat format) { AdFormat = format; }

        /// <summary>Shows the ad: it starts and is watched to the end at once.</summary>
        public void Start()
        {
            // Both events fire before Start returns, so AdFinished handlers run inside the
            // caller's call; the real SDK reports the finish only after the user closes the ad.
            FyberCallback.RaiseAdStarted(this);
            FyberCallback.RaiseAdFinished(new AdResult { AdFormat = AdFormat, Status = AdStatus.OK, Message = "CLOSE_FINISHED" });
        }
    }

    public class AdResult
    {
        public AdFormat AdFormat;
        public AdStatus Status;
        public string Message;
    }

    public class RequestError
    {
        public string Description;
    }

    public static class FyberCallback
    {
        /// <summary>
        /// Nothing in this stub raises NativeError, AdNotAvailable or RequestFail, so their
        /// handlers never run here, unlike the real SDK, which raises them when a request fails or
        /// no ad is available.
        /// </summary>
        public static event Action<string> NativeError;
        public static event Action<Ad> AdStarted;
        public static event Action<AdResult> AdFinished;
        public static event Action<Ad> AdAvailable;
        public static event Action<AdFormat> AdNotAvailable;
        public static event Action<RequestError> RequestFail;

        internal static void RaiseAdStarted(Ad ad) { if (AdStarted != null) AdStarted(ad); }
        internal static void RaiseAdFinished(AdResult result) { if (AdFinished != null) AdFinished(result); }
        internal static void RaiseAdAvailable(Ad ad) { if (AdAvailable != null) AdAvailable(ad); }
    }

    public class Fyber
    {
        private Fyber() { }

        public static Fyber With(string appId)
        {
            Debug.Log("Fyber: app " + appId);
            return new Fyber();
        }

        public Fyber WithSecurityToken(string token) { return this; }

        public Fyber WithManualPrecaching() { return this; }

        public void Start() { Debug.Log("Fyber: started"); }
    }

    public static class CacheManager
    {
        private static bool precaching;

        public static void StartPrecaching() { precaching = true; }

        /// <summary>Videos are cached once precaching has started.</summary>
        public static bool HasCachedVideos() { return precaching; }
    }

    public abstract class AdRequester
    {
        protected abstract AdFormat Format { get; }

        /// <summary>Asks for an ad; one is always available at once.</summary>
        public void Request()
        {
            FyberCallback.RaiseAdAvailable(new Ad(Format));
        }
    }

    public class InterstitialRequester : AdRequester
    {
        protected override AdFormat Format { get { return AdFormat.INTERSTITIAL; } }
        public static InterstitialRequester Create() { return new InterstitialRequester(); }
    }

    public class RewardedVideoRequester : AdRequester
    {
        protected override AdFormat Format { get { return AdFormat.REWARDED_VIDEO; } }
        public static RewardedVideoRequester Create() { return new RewardedVideoRequester(); }
    }
}
