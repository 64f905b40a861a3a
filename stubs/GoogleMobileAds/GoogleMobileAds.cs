// Stand-in for the Google Mobile Ads plugin: interstitial ads, ad requests and banner positions.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }

    // Loads at once, an empty ad unit id failing; a shown ad is closed by the viewer on the next frame.
    public class InterstitialAd
    {
        readonly string m_id;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdClosed;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

        public InterstitialAd(string adUnitId) { m_id = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            Debug.Log("InterstitialAd load: " + m_id);
            if (string.IsNullOrEmpty(m_id)) OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id" });
            else OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Debug.Log("InterstitialAd shown: " + m_id);
            GameObject viewer = new GameObject("[InterstitialAd]");
            UnityEngine.Object.DontDestroyOnLoad(viewer);
            viewer.AddComponent<AdViewer>().closed = () => OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy() => Debug.Log("InterstitialAd destroyed: " + m_id);
    }

    class AdViewer : MonoBehaviour
    {
        public Action closed;

        void Update()
        {
            Destroy(gameObject);
            closed();
        }
    }
}
