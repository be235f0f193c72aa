/*
 * Wraps the Google Mobile Ads SDK as both an ad network and a banner network, sharing one network
 * config that either initializer stores. Preloading attaches handlers to the SDK's shared
 * rewarded-video instance, or to a freshly built interstitial or banner view, and keeps the
 * caller's availability callback until a load handler answers it. Showing keeps the finish
 * callback until the reward or close handler reports OK or ABORTED. Interstitials and banners are
 * destroyed once they close or fail, so each needs a new preload before the next show.
 */
using System;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using GoogleMobileAds.Api;
using UnityEngine;

public class RenrenorAdmob : MonoBehaviour, IRenrenorAdvertisement, IRenrenorBanner {

    private const string DEBUG_TITLE = "[RenrenorAdmob]: ";

    /// <summary>
    /// This is the key of this network's entry in the config's AdNetworks dictionary, and both
    /// initializers look it up.
    /// </summary>
    private const string ZONE_ID_KEY = "AdmobNetwork";

    // Fields
    private AdNetworkConfig m_pAdNetworkConfig;

    // Interstitial related fields
    private InterstitialAd m_pInterstitialAd;
    /// <summary>
    /// The pending preload callback is shared by the rewarded and interstitial paths. Each handler
    /// that answers it then nulls it, so only the latest PreloadAd caller is answered.
    /// </summary>
    private Action<bool, string> m_dOnAvailabilityResponse;
    /// <summary>
    /// Set only by a ShowAd that actually starts an ad, and nulled after its first result so a
    /// later event cannot report again.
    /// </summary>
    private Action<RenrenorAdSystem.AdResult> m_dOnAdFinished;

    // Status
    private bool m_bIsPreloadingAd = false;
    /// <summary>
    /// This is true from a started show until the reward or close handler clears it.
    /// OnRewardAdClosed uses it to tell an early close from a finished one.
    /// </summary>
    private bool m_bIsPlayingAd = false;

    // Banner related fields
    private BannerView m_pBannerView;
    private Action<bool, string> m_dOnBannerAvailabilityResponse;

    // Status
    private bool m_bIsPreloadingBanner = false;
    /// <summary>
    /// True while a banner is on screen, so OnBannerLoaded leaves a refreshed banner visible;
    /// HideBanner clears it.
    /// </summary>
    private bool m_bIsPlayingBanner = false;
    /// <summary>
    /// Set when the current view loads and cleared when it is shown or fails, so
    /// AreBannersAvailable reports only a loaded banner not yet shown.
    /// </summary>
    private bool m_bIsBannerLoaded = false;

    // IRenrenorAdvertisement implementation
    public void InitializeAd(AdSystemConfig pConfiguration)
    {
        AdNetworkConfig pAdNetworkConfig;

        // The config is stored only when no active component already holds one. If
        // InitializeBanner stored it first, that config is kept, while an inactive component takes
        // the new one.
        if (!IsBannerInitialized() 
            && pConfiguration != null 
            && pConfiguration.AdNetworks.TryGetValue(ZONE_ID_KEY, out pAdNetworkConfig))
        {
            m_pAdNetworkConfig = pAdNetworkConfig;
        }
    }

    public bool IsAdInitialized()
    {
        // This is the same test as IsBannerInitialized, since both sides share one config. A
        // disabled component counts as uninitialized even with a config stored.
        return m_pAdNetworkConfig != null && isActiveAndEnabled;
    }

    public bool IsPlayingAd()
    {
        return m_bIsPlayingAd;
    }

    public bool IsPreloadingAd()
    {
        return m_bIsPreloadingAd;
    }

    public bool AreAdsAvailable(AdEvent pAdEvent)
    {
        string sZoneValue = string.Empty;

        // The initialization check runs first, so a missing config short-circuits before Zones is
        // read, and an event whose zone is not configured is never available.
        if (IsAdInitialized()
            && m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneValue))
        {
            // A reward on the event selects the SDK's shared rewarded-video instance; otherwise
            // only an interstitial built by PreloadAd counts.
            if (pAdEvent.Reward != null)
            {
                return RewardBasedVideoAd.Instance.IsLoaded();
            }
            else
            {
                return m_pInterstitialAd != null && m_pInterstitialAd.IsLoaded();
            }
        }
        return false;
    }

    public void PreloadAd(AdEvent pAdEvent, Action<bool, string> dOnAvailabilityResponse)
    {
        string sZoneValue;

        // This needs a stored config, since Zones is read without an initialization check. The
        // zone's configured value is what the SDK receives as the ad unit id.
        if (m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneValue))
        {
            m_bIsPreloadingAd = true;

            // Setup response
            m_dOnAvailabilityResponse = dOnAvailabilityResponse;

            // Load new ad
            AdRequest request;

            request = new AdRequest.Builder().Build();

            // The rewarded handlers stay attached after loading and are removed only by the
            // reward, failed-load or early-close handler.
            if (pAdEvent.Reward != null)
            {
                // Hook up handler
                RewardBasedVideoAd.Instance.OnAdClosed += OnRewardAdClosed;
                RewardBasedVideoAd.Instance.OnAdFailedToLoad += OnRewardAdFailedToLoad;
                RewardBasedVideoAd.Instance.OnAdRewarded += OnRewardAdRewarded;
                RewardBasedVideoAd.Instance.OnAdLoaded += OnRewardAdLoaded;

                // Load
                RewardBasedVideoAd.Instance.LoadAd(request, sZoneValue);
            }
            else
            {
                // Each interstitial preload builds a new ad object whose handlers live on that
                // object, and the failed or closed handler later destroys it.
                m_pInterstitialAd = new InterstitialAd(sZoneValue);
                m_pInterstitialAd.OnAdClosed += OnInterstitialAdClosed;
                m_pInterstitialAd.OnAdFailedToLoad += OnInterstitialAdFailedToLoad;
                m_pInterstitialAd.OnAdLoaded += OnInterstitialAdLoaded;
                m_pInterstitialAd.LoadAd(request);
            }
        }
        else
        {
            if (dOnAvailabilityResponse != null)
            {
                // With no matching zone the caller is answered at once, no load starts and the
                // preloading flag is left unchanged.
                dOnAvailabilityResponse(false, "Zone [" + pAdEvent.ZoneName + "] not found!");
            }
        }
    }

    public void ShowAd(AdEvent pAdEvent, Action<RenrenorAdSystem.AdResult> dOnAdFinished)
    {
        // The reward field picks the kind of ad as in AreAdsAvailable. If that kind is not loaded,
        // the caller gets ERROR at once and no state changes.
        if (pAdEvent.Reward != null)
        {
            if (RewardBasedVideoAd.Instance.IsLoaded())
            {
                m_bIsPlayingAd = true;
                m_dOnAdFinished = dOnAdFinished;
                RewardBasedVideoAd.Instance.Show();
            }
            else if (dOnAdFinished != null)
            {
                dOnAdFinished(RenrenorAdSystem.AdResult.ERROR);
            }
        }
        else
        {
            // Show interstitial (No reward)
            if (m_pInterstitialAd != null && m_pInterstitialAd.IsLoaded())
            {
                m_bIsPlayingAd = true;
                m_dOnAdFinished = dOnAdFinished;
                m_pInterstitialAd.Show();
            }
            else if (dOnAdFinished != null)
            {
                dOnAdFinished(RenrenorAdSystem.AdResult.ERROR);
            }
        }
    }

    public int Priority
    {
        get
        {
            // Priority and NetworkCooldown read the shared config, so either initializer supplies
            // them; without one they fall back to int.MaxValue and 0.
            if (m_pAdNetworkConfig != null)
            {
                return m_pAdNetworkConfig.Priority;
            }
            else
            {
                return int.MaxValue;
            }
        }
    }

    public float NetworkCooldown
    {
        get
        {
            if (m_pAdNetworkConfig != null)
            {
                return m_pAdNetworkConfig.NetworkCooldown;
            }
            else
            {
                return 0.0f;
            }
        }
    }

    // Reward video event handler
    private void OnRewardAdLoaded(object sender, EventArgs e)
    {
        // Handlers are not removed here, because the reward and close events of the later show
        // must still reach this component.
        m_bIsPreloadingAd = false;

        if (m_dOnAvailabilityResponse != null)
        {
            m_dOnAvailabilityResponse(RewardBasedVideoAd.Instance.IsLoaded(), string.Empty);
            m_dOnAvailabilityResponse = null;
        }
    }

    private void OnRewardAdRewarded(object sender, Reward e)
    {
        // A reward counts as success. All four rewarded handlers are removed before OK is
        // reported, so a close arriving afterwards no longer reaches OnRewardAdClosed and cannot
        // report ABORTED.
        m_bIsPlayingAd = false;

        RewardBasedVideoAd.Instance.OnAdClosed -= OnRewardAdClosed;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad -= OnRewardAdFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdRewarded -= OnRewardAdRewarded;
        RewardBasedVideoAd.Instance.OnAdLoaded -= OnRewardAdLoaded;

        if (m_dOnAdFinished != null)
        {
            m_dOnAdFinished(RenrenorAdSystem.AdResult.OK);
            m_dOnAdFinished = null;
        }
    }

    private void OnRewardAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        m_bIsPreloadingAd = false;

        RewardBasedVideoAd.Instance.OnAdClosed -= OnRewardAdClosed;
        RewardBasedVideoAd.Instance.OnAdFailedToLoad -= OnRewardAdFailedToLoad;
        RewardBasedVideoAd.Instance.OnAdRewarded -= OnRewardAdRewarded;
        RewardBasedVideoAd.Instance.OnAdLoaded -= OnRewardAdLoaded;

        if (m_dOnAvailabilityResponse != null)
        {
            // This reports the SDK's current loaded state rather than a fixed false, along with
            // the SDK's error message.
            m_dOnAvailabilityResponse(RewardBasedVideoAd.Instance.IsLoaded(), e.Message);
            m_dOnAvailabilityResponse = null;
        }
    }

    private void OnRewardAdClosed(object sender, EventArgs e)
    {
        // AD was closed prematurly
        if (m_bIsPlayingAd)
        {
            // Only a close during a show reports ABORTED; a close while nothing is playing leaves
            // the handlers and callback alone.
            m_bIsPlayingAd = false;

            RewardBasedVideoAd.Instance.OnAdClosed -= OnRewardAdClosed;
            RewardBasedVideoAd.Instance.OnAdFailedToLoad -= OnRewardAdFailedToLoad;
            RewardBasedVideoAd.Instance.OnAdRewarded -= OnRewardAdRewarded;
            RewardBasedVideoAd.Instance.OnAdLoaded -= OnRewardAdLoaded;

            if (m_dOnAdFinished != null)
            {
                m_dOnAdFinished(RenrenorAdSystem.AdResult.ABORTED);
                m_dOnAdFinished = null;
            }
        }
    }

    // Interstitial event handlers
    private void OnInterstitialAdLoaded(object sender, EventArgs e)
    {
        m_bIsPreloadingAd = false;

        if (m_dOnAvailabilityResponse != null)
        {
            m_dOnAvailabilityResponse(m_pInterstitialAd.IsLoaded(), string.Empty);
            m_dOnAvailabilityResponse = null;
        }
    }

    private void OnInterstitialAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        m_bIsPreloadingAd = false;

        // The failed interstitial is destroyed and nulled, so AreAdsAvailable and ShowAd see no
        // interstitial until the next PreloadAd.
        if (m_pInterstitialAd != null)
        {
            // Release Ad
            m_pInterstitialAd.OnAdClosed -= OnInterstitialAdClosed;
            m_pInterstitialAd.OnAdFailedToLoad -= OnInterstitialAdFailedToLoad;
            m_pInterstitialAd.OnAdLoaded -= OnInterstitialAdLoaded;
            m_pInterstitialAd.Destroy();
            m_pInterstitialAd = null;
        }

        if (m_dOnAvailabilityResponse != null)
        {
            m_dOnAvailabilityResponse(false, e.Message);
            m_dOnAvailabilityResponse = null;
        }
    }

    private void OnInterstitialAdClosed(object sender, EventArgs e)
    {
        // Any interstitial close reports OK, since the rewarded path's early-close case does not
        // apply here. The ad object is destroyed so it cannot be shown twice.
        m_bIsPlayingAd = false;

        if (m_pInterstitialAd != null)
        {
            // Release Ad
            m_pInterstitialAd.OnAdClosed -= OnInterstitialAdClosed;
            m_pInterstitialAd.OnAdFailedToLoad -= OnInterstitialAdFailedToLoad;
            m_pInterstitialAd.OnAdLoaded -= OnInterstitialAdLoaded;
            m_pInterstitialAd.Destroy();
            m_pInterstitialAd = null;
        }

        if (m_dOnAdFinished != null)
        {
            m_dOnAdFinished(RenrenorAdSystem.AdResult.OK);
            m_dOnAdFinished = null;
        }
    }

    // Banner specific implementation
    public void InitializeBanner(AdSystemConfig pConfiguration)
    {
        AdNetworkConfig pAdNetworkConfig;

        // An existing config is kept whichever initializer stored it, and only a null one is
        // filled.
        if (m_pAdNetworkConfig == null
            && pConfiguration != null
            && pConfiguration.AdNetworks.TryGetValue(ZONE_ID_KEY, out pAdNetworkConfig))
        {
            m_pAdNetworkConfig = pAdNetworkConfig;
        }
    }

    public bool IsBannerInitialized()
    {
        return m_pAdNetworkConfig != null && isActiveAndEnabled;
    }

    public bool IsPlayingBanner()
    {
        return m_bIsPlayingBanner;
    }

    public bool IsPreloadingBanner()
    {
        return m_bIsPreloadingBanner;
    }

    public bool AreBannersAvailable(AdEvent pAdEvent)
    {
        string sZoneValue = string.Empty;

        // Rewarded events never get a banner, and the view must exist and hold a load not yet
        // shown. Zones is read without checking for a stored config.
        return m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneValue)
            && pAdEvent.Reward == null
            && m_pBannerView != null
            && m_bIsBannerLoaded;
    }

    public void ShowBanner(AdEvent pAdEvent, Action<bool> dOnBannerShown)
    {
        if (m_pBannerView != null)
        {
            // Clearing the loaded flag keeps AreBannersAvailable false while this banner is up,
            // until a refresh load sets it again.
            m_bIsBannerLoaded = false;
            m_bIsPlayingBanner = true;
            m_pBannerView.Show();

            if (dOnBannerShown != null)
            {
                dOnBannerShown(true);
            }
        }
        else if (dOnBannerShown != null)
        {
            // With no view, for example after a failed load or a close, the caller gets false.
            dOnBannerShown(false);
        }
    }

    public void HideBanner()
    {
        // The view is destroyed rather than hidden, so it must be preloaded again. The loaded flag
        // is left as is, but with no view AreBannersAvailable still returns false.
        if(m_pBannerView != null)
        {
            m_pBannerView.OnAdLoaded -= OnBannerLoaded;
            m_pBannerView.OnAdFailedToLoad -= BannerFailedToLoad;
            m_pBannerView.OnAdClosed -= BannerClosed;
            m_pBannerView.Destroy();
            m_pBannerView = null;
        }

        m_bIsPlayingBanner = false;
    }

    public void PreloadBanner(AdEvent pAdEvent, Action<bool, string> dOnBannerAvailabilityResponse)
    {
        string sZoneValue = string.Empty;

        if (m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneValue))
        {
            m_bIsPreloadingBanner = true;
            m_dOnBannerAvailabilityResponse = dOnBannerAvailabilityResponse;

            // Each preload releases the previous view and makes a new one at the event's placement.
            HideBanner();
            // HideBanner also cleared the playing flag, so OnBannerLoaded will hide this new view
            // until ShowBanner is called.
            m_pBannerView = new BannerView(sZoneValue, AdSize.SmartBanner, GetAdPosition(pAdEvent));

            m_pBannerView.OnAdLoaded += OnBannerLoaded;
            m_pBannerView.OnAdFailedToLoad += BannerFailedToLoad;
            m_pBannerView.OnAdClosed += BannerClosed;

            AdRequest request = new AdRequest.Builder().Build();

            m_pBannerView.LoadAd(request);
        }
        else if (dOnBannerAvailabilityResponse != null)
        {
            dOnBannerAvailabilityResponse(false, "No banner available");
        }
    }

    private void OnBannerLoaded(object sender, EventArgs e)
    {
        m_bIsPreloadingBanner = false;
        m_bIsBannerLoaded = true;
        // A banner loaded while none is shown is hidden, so it appears only when ShowBanner is
        // called; a shown banner's refresh stays visible.
        if (!m_bIsPlayingBanner)
        {
            m_pBannerView.Hide();
        }

        if (m_dOnBannerAvailabilityResponse != null)
        {
            m_dOnBannerAvailabilityResponse(m_bIsBannerLoaded, string.Empty);
            m_dOnBannerAvailabilityResponse = null;
        }
    }

    private void BannerFailedToLoad(object sender, AdFailedToLoadEventArgs e)
    {
        m_bIsPreloadingBanner = false;
        m_bIsBannerLoaded = false;

        // A failed load destroys the view, so ShowBanner reports false until the next preload.
        HideBanner();

        if (m_dOnBannerAvailabilityResponse != null)
        {
            // This reports false, because the loaded flag was cleared above, with a fixed message
            // instead of the SDK's.
            m_dOnBannerAvailabilityResponse(m_bIsBannerLoaded, "No banner available");
            m_dOnBannerAvailabilityResponse = null;
        }
    }

    private void BannerClosed(object sender, EventArgs e)
    {
        // A close from the SDK destroys the view the same way HideBanner does, so the next show
        // needs a new preload.
        HideBanner();
    }

    private AdPosition GetAdPosition(Solmevio.AdSystem.Config.AdEvent pAdEvent)
    {
        // A null event or any placement not listed maps to Bottom; for example, BannerTopRight
        // maps to TopRight.
        if (pAdEvent != null)
	    {
            switch (pAdEvent.AdPlacement)
	        {
                case AdPlacement.BannerTop:
                    return AdPosition.Top;
                case AdPlacement.BannerTopLeft:
                    return AdPosition.TopLeft;
                case AdPlacement.BannerTopRight:
                    return AdPosition.TopRight;
                case AdPlacement.BannerBottomLeft:
                    return AdPosition.BottomLeft;
                case AdPlacement.BannerBottomRight:
                    return AdPosition.BottomRight;
                default:
                    return AdPosition.Bottom;
	        }
	    }

        return AdPosition.Bottom;
    }
}
