/*
 * Shows the ad system's readiness for the banner, interstitial and reward events on three toggles,
 * refreshed once per second. It also logs every preload and ad result that the handler attributes
 * route to it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Solmevio.AdSystem;

public class TestAdsHandler : RenrenorAdHandler
{
    [SerializeField]
    private RenrenorAdSystem m_pAdSystem;

    [Header("Toggles"), SerializeField]
    private Toggle m_pRewardToggle;
    [SerializeField]
    private Toggle m_pInterstitialToggle;
    [SerializeField]
    private Toggle m_pBannerToggle;

    protected virtual void Start()
    {
        // Start runs only once, so the polling coroutine is started only on the component's first
        // activation.
        StartCoroutine(UpdateStatusCoroutine());
    }

    private IEnumerator UpdateStatusCoroutine()
    {
        // Disabling a MonoBehaviour does not stop its coroutines, so this check is what ends the
        // loop. The loop exits at the next poll after the component is disabled and is not
        // restarted on re-enable.
        while (enabled)
        {
            UpdateStatus();
            yield return new WaitForSeconds(1.0f);
        }
    }

    private void UpdateStatus()
    {
        // Banners are queried with AreBannersAvailable, while the other two use AreAdsAvailable,
        // matching the separate banner and ad preload paths.
        m_pBannerToggle.isOn = m_pAdSystem.AreBannersAvailable("Banner");
        m_pInterstitialToggle.isOn = m_pAdSystem.AreAdsAvailable("Interstitial");
        m_pRewardToggle.isOn = m_pAdSystem.AreAdsAvailable("Reward");
    }

    #region Handlers
    /// <summary>
    /// Each preload callback logs whether its ad became available, along with any error text.
    /// </summary>
    [AdPreloadHandler("Banner")]
    protected virtual void BannerPreloadAdEventHandler(bool bAvailable, string sError)
    {
        Debug.Log("Available: " + bAvailable + " Error: " + sError);
    }

    [AdPreloadHandler("Interstitial")]
    protected virtual void InterstitialPreloadAdEventHandler(bool bAvailable, string sError)
    {
        Debug.Log("Available: " + bAvailable + " Error: " + sError);
    }

    [AdPreloadHandler("Reward")]
    protected virtual void RewardPreloadAdEventHandler(bool bAvailable, string sError)
    {
        Debug.Log("Available: " + bAvailable + " Error: " + sError);
    }

    /// <summary>
    /// The attribute's ad type decides the handler signature after the service name: banners report a bool, rewards a
    /// result plus reward info, interstitials a result only.
    /// </summary>
    [AdEventHandler("Banner", RenrenorAdType.Banner)]
    protected virtual void BannerEventAdEventHandler(string sServiceName, bool bShown)
    {
        Debug.Log("Banner was show: " + bShown);
    }

    [AdEventHandler("Reward", RenrenorAdType.Reward)]
    protected virtual void RewardEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
    {
        Debug.Log("Result: " + eAdResult + " Reward: " + pRewardInfo);
    }

    [AdEventHandler("Interstitial", RenrenorAdType.Interstitial)]
    protected virtual void InterstitialEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult)
    {
        Debug.Log("Result: " + eAdResult);
    }
    #endregion
}
