// Stand-in for the Stan's Assets cross-platform plugin: the Google ads client, its settings and ads.
using System;
using GoogleMobileAds.Api;
using SA.Foundation.Patterns;
using SA.Foundation.Templates;
using UnityEngine;

namespace SA.CrossPlatform.Advertisement
{
    public enum UM_AdPlatform { AdWords }
    public enum UM_RewardedAdsResult { Finished, Skipped, Failed }
    public enum UM_GoogleBannerSize { Banner, SmartBanner, MediumRectangle, Leaderboard }

    public class UM_PlatfromAdIds { public string AppId = "", BannerId = "", RewardedId = "", NonRewardedId = ""; }

    public class UM_GoogleAdsSettings : SA_ScriptableSingleton<UM_GoogleAdsSettings>
    {
        public UM_PlatfromAdIds AndroidIds = new UM_PlatfromAdIds(), IOSIds = new UM_PlatfromAdIds();
        public UM_GoogleBannerSize BannerSize = UM_GoogleBannerSize.SmartBanner;
        public AdPosition BannerPosition = AdPosition.Bottom;
        public UM_PlatfromAdIds Platform => Application.platform == RuntimePlatform.IPhonePlayer ? IOSIds : AndroidIds;
    }

    public interface UM_iNonRewardedAds
    {
        bool IsReady { get; }
        void Load(Action<SA_Result> callback);
        void Show(Action callback);
    }

    public interface UM_iAdsClient
    {
        void Initialize(Action<SA_Result> callback);
        UM_GoogleBannerAds Banner { get; }
        UM_iNonRewardedAds NonRewardedAds { get; }
        UM_GoogleRewardedAds RewardedAds { get; }
    }

    public static class UM_AdvertisementService
    {
        static UM_GoogleAdsClient s_google;
        public static UM_iAdsClient GetClient(UM_AdPlatform platform) => s_google ??= new UM_GoogleAdsClient();
    }

    public class UM_GoogleAdsClient : UM_iAdsClient
    {
        public UM_GoogleBannerAds Banner { get; } = new UM_GoogleBannerAds();
        public UM_iNonRewardedAds NonRewardedAds { get; } = new UM_GoogleNonRewardedAds();
        public UM_GoogleRewardedAds RewardedAds { get; } = new UM_GoogleRewardedAds();

        /// <summary>
        /// Succeeds at once and synchronously, whereas the real client reports only after the
        /// Google Mobile Ads SDK has initialized.
        /// </summary>
        public void Initialize(Action<SA_Result> callback)
        {
            Debug.Log("Google ads client initialized");
            callback?.Invoke(new SA_Result());
        }

        public static AdRequest BuildAdRequest() => new AdRequest();
    }

    public abstract class UM_GoogleBaseAds
    {
        protected Action<SA_Result> m_loadCallback;
        protected bool m_isReady;
        public bool IsReady => m_isReady;

        protected void HandleAdLoaded(object sender, EventArgs args)
        {
            Debug.Log(GetType().Name + " loaded");
            m_isReady = true;
            m_loadCallback?.Invoke(new SA_Result());
        }

        protected void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
        {
            Debug.Log(GetType().Name + " failed to load: " + args.Message);
            m_isReady = false;
            m_loadCallback?.Invoke(new SA_Result(new SA_Error(3, args.Message)));
        }

        // Loads at once: an empty ad unit id fails.
        protected void LoadById(string id, Action<SA_Result> callback)
        {
            m_loadCallback = callback;
            if (string.IsNullOrEmpty(id)) HandleAdFailedToLoad(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
            else HandleAdLoaded(this, EventArgs.Empty);
        }
    }

    public class UM_GoogleRewardedAds : UM_GoogleBaseAds
    {
        public void Load(Action<SA_Result> callback) => LoadById(UM_GoogleAdsSettings.Instance.Platform.RewardedId, callback);

        // A ready ad is watched to the end; it must be loaded again before the next show.
        public void Show(Action<UM_RewardedAdsResult> callback)
        {
            // No ad appears, so a ready ad never gives Skipped; with the real plugin the viewer's
            // actions decide the result.
            var result = m_isReady ? UM_RewardedAdsResult.Finished : UM_RewardedAdsResult.Failed;
            m_isReady = false;
            Debug.Log("Rewarded ad shown: " + result);
            callback?.Invoke(result);
        }
    }

    public class UM_GoogleBannerAds : UM_GoogleBaseAds
    {
        public void Load(Action<SA_Result> callback) => LoadById(UM_GoogleAdsSettings.Instance.Platform.BannerId, callback);
        /// <summary>
        /// Show and Hide only log, whereas the real banner places an ad view on screen at the
        /// configured size and position.
        /// </summary>
        public void Show(Action callback) { Debug.Log("Banner shown"); callback?.Invoke(); }
        public void Hide() => Debug.Log("Banner hidden");
        public void Destroy() { m_isReady = false; Debug.Log("Banner destroyed"); }
    }
}
