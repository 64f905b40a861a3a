/*
 * Wraps a Google Mobile Ads interstitial behind the load-then-show contract of UM_iNonRewardedAds.
 * Load requests a fresh ad and stores the result callback, and Show displays it and stores a
 * callback for when it closes.
 */
using System;
using GoogleMobileAds.Api;
using SA.Foundation.Patterns;
using SA.Foundation.Templates;

namespace SA.CrossPlatform.Advertisement
{
    public class UM_GoogleNonRewardedAds: UM_GoogleBaseAds, UM_iNonRewardedAds    {

	    private InterstitialAd m_interstitial;
	    
	    private Action m_showCallback;
   
	    public void Load(Action<SA_Result> callback)
	    {
		    Load(UM_GoogleAdsSettings.Instance.Platform.NonRewardedId, callback);
	    }

	    public void Load(string id, Action<SA_Result> callback)
	    {
		    m_loadCallback = callback;
		    
		    // Every load destroys the previous interstitial and creates a new one. Handlers are
		    // attached only to this new instance.
		    if (m_interstitial != null) {
			    m_interstitial.Destroy();
		    }
		    m_interstitial = new InterstitialAd(id);
		    	    
		    m_interstitial.OnAdLoaded      += HandleAdLoaded;
		    m_interstitial.OnAdFailedToLoad += HandleAdFailedToLoad;
		    m_interstitial.OnAdClosed += HandleAdClosed;

		    m_interstitial.LoadAd(UM_GoogleAdsClient.BuildAdRequest());
	    }

	    /// <summary>
	    /// Needs a prior Load, since m_interstitial is created only there. Clearing m_isReady means
	    /// another Load is needed before the next show.
	    /// </summary>
	    public void Show(Action callabck)
	    {
		    m_showCallback = callabck;
		    m_interstitial.Show();
		    m_isReady = false;
	    }

	    /// <summary>
	    /// The stored show callback is not cleared, so it runs on every close until the next Show
	    /// replaces it.
	    /// </summary>
	    void HandleAdClosed(object sender, EventArgs e)
	    {
		    if (m_showCallback != null) {
			    m_showCallback();
		    }
	    }
    }
 
}
