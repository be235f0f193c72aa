/*
 * Adapts the AdColony SDK to the ad system's network interface. InitializeAd reads this network's
 * entry from the ad configuration, passes its zone ids, app id and a version string to
 * AdColony.Configure, and marks the adapter ready. ShowAd maps a requested zone name to a zone id,
 * starts a rewarded or plain video and stores the caller's callback. The SDK finish handlers,
 * hooked in OnEnable, clear the playing flag and report FINISHED or SKIPPED through that stored
 * callback, while requests that cannot start report FAILED at once.
 */
using System;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using UnityEngine;

public class RenrenorAdColony : MonoBehaviour, IRenrenorAdvertisement
{
    #region Members
    private const string DEBUG_TITLE    = "[RenrenorAdColony]: ";
    private const string ZONE_ID_KEY    = "AdColonyNetwork";
    private const string APP_ID         = "AndroidAppId";
    private const string APP_VERSION    = "AppVersion";

    /// <summary>
    /// Set only after a successful Configure call; IsAdInitialized also requires the component to
    /// be active and enabled.
    /// </summary>
    private bool                                m_bInitialized          = false;
    private bool                                m_bIsPlayingAd          = false;
    /// <summary>
    /// Callback of the ad currently playing; each SDK handler calls it once and then clears it, so
    /// a later event cannot reuse it.
    /// </summary>
    private Action<RenrenorAdSystem.AdResult>        m_pOnAdFinished         = null;
    private AdNetworkConfig                     m_pAdNetworkConfig      = null;
    #endregion

    #region MonoBehaviour
    protected virtual void OnEnable()
    {
        AdColony pAdColony          = GetComponent<AdColony>();
        if (pAdColony == null)
        {
            // The SDK component is added at runtime when the object does not already carry one.
            gameObject.AddComponent<AdColony>();
        }

        // Plain assignment replaces any handler set earlier on these static SDK fields; a false
        // result is reported as SKIPPED.
        AdColony.OnVideoFinished    = delegate(bool bAdFinished)
        {
            m_bIsPlayingAd = false;

            if (m_pOnAdFinished != null)
            {
                if (bAdFinished)
                    m_pOnAdFinished(RenrenorAdSystem.AdResult.FINISHED);
                else
                    m_pOnAdFinished(RenrenorAdSystem.AdResult.SKIPPED);
            }
            m_pOnAdFinished = null;
        };

        AdColony.OnV4VCResult  = delegate(bool bAdFinished, string sItemName, int iItemAmount)
        {
            m_bIsPlayingAd = false;

            if (m_pOnAdFinished != null)
            {
                if (bAdFinished)
                    m_pOnAdFinished(RenrenorAdSystem.AdResult.FINISHED);
                else
                    m_pOnAdFinished(RenrenorAdSystem.AdResult.SKIPPED);
            }
            m_pOnAdFinished = null;
        };
    }
    #endregion
    
    #region IRenrenorAdvertisement
    public void InitializeAd(AdSystemConfig pConfiguration)
    {
        AdNetworkConfig pAdConfig;
        // The entry is looked up under the key AdColonyNetwork; without it nothing is configured
        // and the adapter stays uninitialized.
        if (pConfiguration != null && pConfiguration.AdNetworks.TryGetValue(ZONE_ID_KEY, out pAdConfig))
        {
            m_pAdNetworkConfig          = pAdConfig;

            if (m_pAdNetworkConfig.Zones != null && m_pAdNetworkConfig.Zones.Count > 0)
            {
                // The zone dictionary's values, which are the SDK zone ids, are copied into an
                // array in dictionary order for Configure.
                string[] pZones                 = new string[m_pAdNetworkConfig.Zones.Count];
                            m_pAdNetworkConfig.Zones.Values.CopyTo(pZones, 0);

                string sAppVersion              = GetAppVersion();
                string sAppId                   = m_pAdNetworkConfig.GetConfigValue(APP_ID);
                // GetAppVersion always returns formatted text, so here only a missing AppId keeps
                // configuration from running.
                if (!string.IsNullOrEmpty(sAppVersion) && !string.IsNullOrEmpty(sAppId))
                {
                    AdColony.Configure(sAppVersion, sAppId, pZones);
                    m_bInitialized              = true;
                }
                else
                {
                    Debug.LogWarning(DEBUG_TITLE + "Either AppVersion or AppId is null!");
                }
            }
            else
            {
                Debug.LogWarning(DEBUG_TITLE + "AdColony needs atleast one zone!");
            }
        }
        else
        {
            Debug.LogWarning(DEBUG_TITLE + "AdSystemConfig is either null or AdColony is not configured in the xml!");
        }
    }

    public bool IsAdInitialized()
    {
        return (m_bInitialized && isActiveAndEnabled);
    }

    public bool IsPlayingAd()
    {
        return m_bIsPlayingAd;
    }

    public bool IsPreloadingAd()
    {
        return false;
    }

    public bool AreAdsAvailable(AdEvent pAdEvent)
    {
        bool bAvailable     = false;
        string sZoneId      = string.Empty;
        // A reward on the event selects the rewarded (V4VC) check, and otherwise the plain video
        // check is used; an unknown zone name gives false.
        if (isActiveAndEnabled && m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneId))
        {
            if (pAdEvent.Reward != null)
            {
                bAvailable      = AdColony.IsV4VCAvailable(sZoneId);
            }
            else
            {
                bAvailable      = AdColony.IsVideoAvailable(sZoneId);
            }
        }

        return bAvailable;
    }
    
    public void ShowAd(AdEvent pAdEvent, Action<RenrenorAdSystem.AdResult> OnAdFinished)
    {
        if (!m_bIsPlayingAd)
        {
            string sZoneId      = string.Empty;
            if (m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneId))
            {
                // A rewarded event falls back to a plain video when no rewarded ad is ready in
                // that zone.
                if (pAdEvent.Reward != null && AdColony.IsV4VCAvailable(sZoneId))
                {
                    m_bIsPlayingAd          = true;
                    m_pOnAdFinished         = OnAdFinished;
                    AdColony.ShowV4VC(false, sZoneId);
                    return;
                }
                else if (AdColony.IsVideoAvailable(sZoneId))
                {
                    m_bIsPlayingAd          = true;
                    m_pOnAdFinished         = OnAdFinished;
                    AdColony.ShowVideoAd(sZoneId);
                    return;
                }
            }

            m_bIsPlayingAd      = false;
        }

        // Reached when an ad is already playing, the zone name is unknown or no ad is ready. The
        // caller gets FAILED synchronously, and the stored callback of a running ad is kept.
        if (OnAdFinished != null)
        {
            OnAdFinished(RenrenorAdSystem.AdResult.FAILED);
        }
    }

    /// <summary>
    /// Nothing is downloaded; the response only reports whether an ad is ready right now.
    /// </summary>
    public void PreloadAd(AdEvent pAdEvent, Action<bool, string> dOnAvailabilityResponse)
    {
        if (AreAdsAvailable(pAdEvent))
        {
            if (dOnAvailabilityResponse != null)
            {
                dOnAvailabilityResponse(true, string.Empty);
            }
        }
        else
        {
            if (dOnAvailabilityResponse != null)
            {
                dOnAvailabilityResponse(false, "AdColony does not support preloads.");
            }
        }
    }

    public int Priority
    {
        get
        {
            if (m_pAdNetworkConfig != null)
            {
                return m_pAdNetworkConfig.Priority;
            }

            // Without configuration the network reports the largest int priority value and a
            // cooldown of zero.
            return int.MaxValue;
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

            return 0.0f;
        }
    }
    #endregion

    #region Methods
    private string GetAppVersion()
    {
        string sAppVersion          = m_pAdNetworkConfig.GetConfigValue(APP_VERSION);
        string sStore               =   "google";
        // Example: an AppVersion value of 1.2 yields "version:1.2,store:google"; a missing value
        // still gives "version:,store:google".
        return string.Format("version:{0},store:{1}", sAppVersion, sStore);
    }
    #endregion
}
