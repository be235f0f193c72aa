/*
 * Adapts the Fyber SDK to the ad system for rewarded and interstitial videos, receiving its
 * results through static callbacks hooked only while the component is enabled. PreloadAd keeps the
 * caller's availability callback and sends a request. The available, not-available,
 * request-failure or native-error handler answers that callback once and clears it. The single
 * stored ad's format then decides which events can be shown, and ShowAd keeps the finish callback
 * that OnAdFinished answers with OK, ABORTED or ERROR.
 */
using System;
using UnityEngine;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using FyberPlugin;

public class RenrenorFyberAds : MonoBehaviour, IRenrenorAdvertisement
{
    private const string DEBUG_TITLE = "[RenrenorFyber]: ";

    /// <summary>
    /// These are the network's key in AdNetworks, then the keys InitializeAd reads from that entry
    /// for the app id and security token.
    /// </summary>
    private const string ZONE_ID_KEY = "FyberNetwork";
    private const string APP_ID_KEY = "AndroidAppId";
    private const string SECURITY_KEY = "AndroidSecurityToken";

    // Status
    private bool m_bInitialized = false;
    private bool m_bIsPlaying = false;
    private bool m_bIsPreloading = false;

    // Fields
    private AdNetworkConfig m_pAdNetworkConfig;
    private System.Action<bool, string> m_pOnAvailabilityResponse;
    private System.Action<RenrenorAdSystem.AdResult> m_pOnAdFinished;
    /// <summary>
    /// This is the last ad the SDK reported available, and only one is held at a time. A later
    /// available ad replaces it, and ShowAd, OnAdFinished or a native error clears it.
    /// </summary>
    private Ad m_pVideoAd = null;

    protected virtual void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable means a disabled component receives no
        // SDK callbacks.
        FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdFinished += OnAdFinished;
    }

    protected virtual void OnDisable()
    {
        FyberCallback.NativeError -= OnNativeExceptionReceivedFromSDK;
        FyberCallback.AdAvailable -= OnAdAvailable;
        FyberCallback.AdNotAvailable -= OnAdNotAvailable;
        FyberCallback.RequestFail -= OnRequestFail;
        FyberCallback.AdFinished -= OnAdFinished;
    }

    private void OnAdAvailable(Ad pAd)
    {
        // The preload callback is answered and cleared in every case. A null ad is reported as
        // unavailable and leaves the stored ad unchanged.
        m_bIsPreloading = false;

        if (pAd != null)
        {
            m_pVideoAd = pAd;

            if (m_pOnAvailabilityResponse != null)
            {
                m_pOnAvailabilityResponse(true, string.Empty);
            }
        }
        else
        {
            if (m_pOnAvailabilityResponse != null)
            {
                m_pOnAvailabilityResponse(false, "Video was null!");
            }
        }
        
        m_pOnAvailabilityResponse = null;
    }

    private void OnAdNotAvailable(AdFormat eAdFormat)
    {
        m_bIsPreloading = false;

        if (m_pOnAvailabilityResponse != null)
        {
            m_pOnAvailabilityResponse(false, string.Empty);
        }

        m_pOnAvailabilityResponse = null;
    }

    private void OnAdFinished(AdResult pAdResult)
    {
        // The stored ad's format is read before clearing it, so a finish event relies on ShowAd
        // having stored an ad.
        var eAdFormat = m_pVideoAd.AdFormat;

        // Clear and get out of here
        m_pVideoAd = null;
        m_bIsPlaying = false;

        // A rewarded video closed with CLOSE_FINISHED gives OK, and CLOSE_ABORTED gives ABORTED.
        // An interstitial gives OK for any message. Any other message, a null result or another
        // format falls through to ERROR.
        if (pAdResult != null)
        {
            // Rewarded video
            if (eAdFormat == AdFormat.REWARDED_VIDEO)
            {
                if (pAdResult.Message == "CLOSE_FINISHED")
                {
                    if (m_pOnAdFinished != null)
                    {
                        m_pOnAdFinished(RenrenorAdSystem.AdResult.OK);
                        m_pOnAdFinished = null;
                    }

                    return;
                }
                else if (pAdResult.Message == "CLOSE_ABORTED")
                {
                    if (m_pOnAdFinished != null)
                    {
                        m_pOnAdFinished(RenrenorAdSystem.AdResult.ABORTED);
                        m_pOnAdFinished = null;
                    }

                    return;
                }
            }
            else if (eAdFormat == AdFormat.INTERSTITIAL_VIDEO)
            {
                // Interstitial video can and WILL return OK here
                if (m_pOnAdFinished != null)
                {
                    m_pOnAdFinished(RenrenorAdSystem.AdResult.OK);
                    m_pOnAdFinished = null;
                }

                return;
            }
        }

        if (m_pOnAdFinished != null)
        {
            m_pOnAdFinished(RenrenorAdSystem.AdResult.ERROR);
            m_pOnAdFinished = null;
        }
    }

    private void OnRequestFail(RequestError pError)
    {
        m_bIsPreloading = false;

        if (m_pOnAvailabilityResponse != null)
        {
            m_pOnAvailabilityResponse(false, pError.ToString());
        }

        m_pOnAvailabilityResponse = null;
    }

    private void OnNativeExceptionReceivedFromSDK(string sMessage)
    {
        // An exception has occured in the native code...
        m_pVideoAd = null;
        // The stored ad and both flags are cleared, then whichever of the preload and finish
        // callbacks is pending fails, with the debug title prefixed to the message.
        m_bIsPlaying = false;
        m_bIsPreloading = false;

        sMessage = DEBUG_TITLE + sMessage;

        if (m_pOnAvailabilityResponse != null)
        {
            m_pOnAvailabilityResponse(false, sMessage);
            m_pOnAvailabilityResponse = null;
        }
        if (m_pOnAdFinished != null)
        {
            m_pOnAdFinished(RenrenorAdSystem.AdResult.ERROR);
            m_pOnAdFinished = null;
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

    public bool AreAdsAvailable(AdEvent pAdEvent)
    {
        bool bResult = false;

        // Availability depends only on the stored ad's format matching the event, where a reward
        // means rewarded video; the event's zone is not consulted.
        if (isActiveAndEnabled && m_pVideoAd != null)
        {
            if (pAdEvent.Reward != null)
            {
                bResult = m_pVideoAd.AdFormat == AdFormat.REWARDED_VIDEO;
            }
            else
            {
                bResult = m_pVideoAd.AdFormat == AdFormat.INTERSTITIAL_VIDEO;
            }
        }

        return bResult;
    }

    public void InitializeAd(AdSystemConfig pConfiguration)
    {
        AdNetworkConfig pAdNetworkConfig;

        if (pConfiguration != null 
            && pConfiguration.AdNetworks.TryGetValue(ZONE_ID_KEY, out pAdNetworkConfig))
        {
            m_pAdNetworkConfig = pAdNetworkConfig;

            // Fyber SDK start
            string sAppId = m_pAdNetworkConfig.GetConfigValue(APP_ID_KEY);

            Settings settings = Fyber.With(sAppId)
                .WithUserId(SystemInfo.deviceUniqueIdentifier)
                .WithSecurityToken(m_pAdNetworkConfig.GetConfigValue(SECURITY_KEY))
                .Start();

            bool bDebugMode = false;
            FyberLogger.EnableLogging(bDebugMode);

            // The config is stored either way, but the component counts as initialized only when
            // Start returned settings.
            if (settings != null)
            {
                m_bInitialized = true;
            }
        }
    }

    public bool IsAdInitialized()
    {
        return m_bInitialized && isActiveAndEnabled;
    }

    public bool IsPlayingAd()
    {
        return m_bIsPlaying;
    }

    public bool IsPreloadingAd()
    {
        return m_bIsPreloading;
    }

    public void PreloadAd(AdEvent pAdEvent, System.Action<bool, string> pOnAvailabilityResponse)
    {
        // The callback and the preloading flag are set before the request, so a reply that arrives
        // at once still finds the callback and clears the flag.
        m_pOnAvailabilityResponse = pOnAvailabilityResponse;
        m_bIsPreloading = true;

        // Handle the pre-load
        if (pAdEvent.Reward != null)
        {
            // The event's reward picks the request type, the zone name is unused, and the reply
            // arrives through the static callbacks hooked in OnEnable.
            RewardedVideoRequester.Create()
            .NotifyUserOnCompletion(false)
            .Request();
        }
        else
        {
            InterstitialRequester.Create().Request();
        }
    }

    public void ShowAd(AdEvent pAdEvent, System.Action<RenrenorAdSystem.AdResult> OnAdFinished)
    {
        // A stored ad of the wrong kind is dropped. For example, a stored interstitial with a
        // rewarded event clears the ad and reports ERROR, so a new preload is needed.
        if (m_pVideoAd != null)
        {
            // Handle required type and show
            if (pAdEvent.Reward != null)
            {
                if (m_pVideoAd.AdFormat == AdFormat.REWARDED_VIDEO)
                {
                    // The finish callback is kept only once the ad starts, and OnAdFinished or a
                    // native error answers it.
                    m_pOnAdFinished = OnAdFinished;
                    m_bIsPlaying = true;
                    m_pVideoAd.Start();
                    return;
                }
            }
            else
            {
                if (m_pVideoAd.AdFormat == AdFormat.INTERSTITIAL_VIDEO)
                {
                    m_pOnAdFinished = OnAdFinished;
                    m_bIsPlaying = true;
                    m_pVideoAd.Start();
                    return;
                }
            }

            // Clear ad of format does not exist
            m_pVideoAd = null;
            m_bIsPlaying = false;
        }

        // No ad OR ad could not be started...
        if (OnAdFinished != null)
        {
            OnAdFinished(RenrenorAdSystem.AdResult.ERROR);
        }
    }

    public int Priority
    {
        get
        {
            // Priority and NetworkCooldown fall back to int.MaxValue and 0 until InitializeAd
            // finds a config entry.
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
}
