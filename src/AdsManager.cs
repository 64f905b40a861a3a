/*
 * Singleton component that drives banner, interstitial (non-rewarded) and rewarded ads through a
 * cross-platform ad client using the AdWords platform. Awake keeps the first instance and destroys
 * the GameObject of any later duplicate. Init starts client initialization, and only a successful
 * callback copies the inspector IDs into the shared Google Ads settings and preloads rewarded and
 * interstitial ads. The public methods wrap client.Banner, client.NonRewardedAds and
 * client.RewardedAds, and after a show, or when no ad is ready, they request a fresh load so a
 * later call can succeed.
 */
using GoogleMobileAds.Api;
using SA.CrossPlatform.Advertisement;
using SA.Foundation.Templates;
using UnityEngine;
using UnityEngine.SceneManagement;

public class AdsManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first instance's Awake; other scripts reach the ad methods through this
    /// field.
    /// </summary>
    public static AdsManager Instance;

    private UM_iAdsClient client;
    private UM_GoogleAdsSettings settings;

    private UM_PlatfromAdIds android;
    private UM_PlatfromAdIds ios;


    [Header("Android Settings")]
    public string androidAppID="";
    public string androidBannerID="";
    public string androidInterstitialID="";
    public string androidRewardedAdID="";

    [Space]
    [Header("IOS Settings")]
    public string iosAppID="";
    public string iosBannerID="";
    public string iosInterstitialID="";
    public string iosRewardedAdID="";


    private int interstitialDisplayTreshold = 3;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            Init();
        }
        else
            Destroy(this.gameObject);
    }

    private void Init()
    {
        // Written as 0 on every Init, so this stored value starts from zero at each launch.
        PlayerPrefs.SetInt("InterstitialRequest", 0);
        client = UM_AdvertisementService.GetClient(UM_AdPlatform.AdWords);

        // The callback runs once initialization finishes, so IDs and preloads happen only then; on
        // failure the error is logged and no ad is loaded.
        client.Initialize(result =>
        {
            if (result.IsSucceeded)
            {
                Debug.Log("Advertesment platfrom is ready to be used. Initing ids");
                InitIds();
                LoadRewardedAd();
                LoadInterstitialAd();
            }
            else
            {              
                Debug.Log("Failed to init " + result.Error.FullMessage);
            }
        });
    }

    private void InitIds()
    {
        settings = UM_GoogleAdsSettings.Instance;
        android = settings.AndroidIds;
        ios = settings.IOSIds;

        android.AppId       = androidAppID;
        android.BannerId    = androidBannerID; 
        android.RewardedId     =  androidRewardedAdID;
        android.NonRewardedId  =   androidInterstitialID;

        ios.AppId       = iosAppID;
        ios.BannerId    = iosBannerID;
        ios.RewardedId     = iosRewardedAdID;
        ios.NonRewardedId  = iosInterstitialID;

        // Banner size and position are set here, alongside the IDs.
        settings.BannerSize = UM_GoogleBannerSize.SmartBanner;
        settings.BannerPosition = AdPosition.Bottom;
    }

    #region Banner Ads

    /// <summary>
    /// Banners are not preloaded in Init, so this stays false until a LoadBanner call has
    /// succeeded.
    /// </summary>
    public bool IsBannerReady()
    {
        return client.Banner.IsReady;
    }

    public void LoadBanner()
    {
        client.Banner.Load((result) =>
        {
            if (result.IsSucceeded)
            {
                Debug.Log("Banner ad loaded");
            }
            else
            {
                Debug.Log("Failed to load banner ads: "+ result.Error.Message);
            }
        });
    }

    public void ShowBanner()
    {
        client.Banner.Show(() =>
        {
            Debug.Log("Banner Appeared");
        });
    }

    public void HideBanner()
    {
        client.Banner.Hide();
    }

    public void DestroyBanner()
    {
        client.Banner.Destroy();
    }

    #endregion Banner Ads

    #region Non-Rewarded Ads

    public void LoadInterstitialAd()
    {
        client.NonRewardedAds.Load((result) =>
        {
            if (result.IsSucceeded)
            {
                Debug.Log("NonRewardedAds loaded");
            }
            else
            {
                Debug.Log("Failed to load NonRewardedAds: " + result.Error.Message);
            }
        });
    }

    public bool IsInterstitialReady()
    {
        return client.NonRewardedAds.IsReady;
    }

    /// <summary>
    /// When nothing is ready, nothing is shown and a load is started instead; after a shown ad
    /// closes, the next one is requested.
    /// </summary>
    public void ShowInterstitial()
    {
        if (IsInterstitialReady())
        {
            client.NonRewardedAds.Show(() =>
            {
                Debug.Log("Non Rewarded Ads closed");
                LoadInterstitialAd();
            });
        }
        else
        {
            LoadInterstitialAd();
        }
    }

    #endregion Non-Rewarded Ads


    #region Rewarded Ad

    public void LoadRewardedAd()
    {
        client.RewardedAds.Load((result) =>
        {
            if (result.IsSucceeded)
            {          
                Debug.Log("RewardedAds loaded");
            }
            else
            {
                Debug.Log("Failed to load RewardedAds: " + result.Error.Message);
            }
        });
    }

    /// <summary>
    /// Has a side effect: if no ad is ready it starts a load, but it returns the readiness read
    /// right after that request rather than the load's result.
    /// </summary>
    public bool IsRewardedAdReady()
    {
        if (!client.RewardedAds.IsReady)
            LoadRewardedAd();

        return client.RewardedAds.IsReady;
    }

    /// <summary>
    /// The reward is granted only when the result is Finished, by finding the handler object by
    /// name in the current scene; if that object is absent, the reward is skipped. A new rewarded
    /// ad is loaded whatever the result.
    /// </summary>
    public void ShowRewardedAd( RewardedAdRewardTypes rewardType)
    {
        if (IsRewardedAdReady()) 
        {
            client.RewardedAds.Show((adsResult) => 
            {
                if (adsResult == UM_RewardedAdsResult.Finished)
                {
                    switch (rewardType)
                    {
                        case RewardedAdRewardTypes.CharacterSelected:
                            if (GameObject.Find("CharacterSelectManager"))
                            {
                                GameObject.Find("CharacterSelectManager").GetComponent<CharacterSelectionManager>().VideoCompleted();
                            }
                            break;

                        case RewardedAdRewardTypes.DoubleReward:

                            if (GameObject.Find("EndGamePanel"))
                            {
                                GameObject.Find("EndGamePanel").GetComponent<RewardSysem>().AdWatchedForReward();
                            }
                            break;
                    }


                    Debug.Log("Video completed - Offer a reward to the player");
                }

                LoadRewardedAd();
                Debug.Log("Ads finished with result: " + adsResult);
            });
        }
        else
        {
            LoadRewardedAd();
        }
    }
    #endregion Rewarded Ad

}
