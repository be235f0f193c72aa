/*
 * Adapts the Unity Ads SDK to the ad system using the zone ids in its network config. Nothing is
 * preloaded: PreloadAd answers at once with whether the zone is ready, and IsPreloadingAd always
 * returns false. ShowAd passes the caller's callback into the SDK's result callback, so no
 * per-show state is kept here.
 */
using System;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using UnityEngine;
using UnityEngine.Advertisements;

public class RenrenorUnityAds : MonoBehaviour, IRenrenorAdvertisement
{
    private const string DEBUG_TITLE = "[RenrenorUnityAds]: ";

    private const string ZONE_ID_KEY = "UnityAdsNetwork";

    // Fields
    private AdNetworkConfig m_pAdNetworkConfig;

    // IRenrenorAdvertisement implementation
    public void InitializeAd(AdSystemConfig pConfiguration)
    {
        AdNetworkConfig pAdNetworkConfig;

        if (pConfiguration != null
            && pConfiguration.AdNetworks.TryGetValue(ZONE_ID_KEY, out pAdNetworkConfig))
        {
            m_pAdNetworkConfig = pAdNetworkConfig;
        }
    }

    public bool IsAdInitialized()
    {
        // Besides a stored config, the SDK must report itself initialized and the component must
        // be active.
        return Advertisement.isInitialized
            && isActiveAndEnabled
            && m_pAdNetworkConfig != null;
    }

    public bool IsPlayingAd()
    {
        // The playing state comes straight from the SDK's global showing flag.
        return Advertisement.isShowing;
    }

    public bool IsPreloadingAd()
    {
        return false; // Unity Ads should not require pre-loading...
    }

    public bool AreAdsAvailable(AdEvent pAdEvent)
    {
        if (!isActiveAndEnabled)
        {
            return false;
        }

        string sZoneValue = string.Empty;

        // Readiness is asked per zone id; a config must already be stored, since Zones is read
        // without a check.
        if (m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneValue))
        {
            return Advertisement.IsReady(sZoneValue);
        }
        else
        {
            return false;
        }
    }

    public void ShowAd(AdEvent pAdEvent, Action<RenrenorAdSystem.AdResult> OnAdFinished)
    {
        string sZoneValue = string.Empty;

        if (m_pAdNetworkConfig.Zones.TryGetValue(pAdEvent.ZoneName, out sZoneValue))
        {
            // Failed maps to ERROR, Skipped to ABORTED, and any other result, such as Finished, to
            // OK.
            ShowOptions pOption = new ShowOptions() { 
                resultCallback = eResult => {
                    if (eResult == UnityEngine.Advertisements.ShowResult.Failed)
                    {
                        if (OnAdFinished != null)
                        {
                            OnAdFinished(RenrenorAdSystem.AdResult.ERROR);
                        }
                    }
                    else if (eResult == UnityEngine.Advertisements.ShowResult.Skipped)
                    {
                        if (OnAdFinished != null)
                        {
                            OnAdFinished(RenrenorAdSystem.AdResult.ABORTED);
                        }
                    }
                    else
                    {
                        if (OnAdFinished != null)
                        {
                            OnAdFinished(RenrenorAdSystem.AdResult.OK);
                        }
                    }
                }
            };

            Advertisement.Show(sZoneValue, pOption);
        }
        else if (OnAdFinished != null)
        {
            OnAdFinished(RenrenorAdSystem.AdResult.ERROR);
        }
    }

    public void PreloadAd(AdEvent pAdEvent, Action<bool, string> dOnAvailabilityResponse)
    {
        // This only reports current readiness; a zone that is not ready gets false with a fixed
        // message, and nothing is requested.
        if (AreAdsAvailable(pAdEvent))
        {
            if (dOnAvailabilityResponse != null)
            {
                dOnAvailabilityResponse(true, string.Empty);
            }
        }
        else if (dOnAvailabilityResponse != null)
        {
            dOnAvailabilityResponse(false, "Unity Ads does not support Preload.");
        }
    }

    public int Priority
    {
        get 
        {
            // Priority and NetworkCooldown fall back to int.MaxValue and 0 when InitializeAd found
            // no entry.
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
}
