/*
 * Loads an ad configuration from a Resources text asset at startup and hands it to the assigned ad
 * system. UI actions then become preload and show requests. Each action reads the dropdown's
 * visible caption, parses it into an ad kind, and routes it to the banner, interstitial or
 * rewarded call, passing the kind's name as the event name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;

public class AdsExample : MonoBehaviour
{
    public enum AdEventName
    {
        Interstitial,
        Reward,
        Banner,
    }

    [SerializeField]
    private RenrenorAdSystem m_pAdSystem;
    [SerializeField]
    private Dropdown m_pAdTypeDropdown;

    protected virtual void Awake()
    {
        // Resources.Load returns null when no text asset exists at this path, and the next line
        // would then throw.
        TextAsset pAdSystemConfigAsset = Resources.Load<TextAsset>("Game Settings/AdSystemConfig");
        AdSystemConfig pConfig = new AdSystemConfig(pAdSystemConfigAsset.text);
        m_pAdSystem.Initialize(pConfig);
    }

    public void PreloadAd()
    {
        string sAdType = m_pAdTypeDropdown.captionText.text;
        // Parsing ignores case, so a caption of "reward" becomes Reward and the ad system receives
        // "Reward". A caption that matches no name makes Enum.Parse throw.
        AdEventName eAdTypeName = (AdEventName)Enum.Parse(typeof(AdEventName), sAdType, true);

        switch (eAdTypeName)
        {
            case AdEventName.Banner:
                m_pAdSystem.PreloadBanner(eAdTypeName.ToString());
                break;
            default:
                m_pAdSystem.PreloadAd(eAdTypeName.ToString());
                break;
        }
    }

    public void ShowAd()
    {
        string sAdType = m_pAdTypeDropdown.captionText.text;
        AdEventName eAdTypeName = (AdEventName)Enum.Parse(typeof(AdEventName), sAdType, true);

        switch (eAdTypeName)
        {
            case AdEventName.Banner:
                m_pAdSystem.ShowBanner(eAdTypeName.ToString());
                break;
            case AdEventName.Interstitial:
                m_pAdSystem.ShowAd(eAdTypeName.ToString());
                break;
            // Only Reward reaches this branch, because Banner and Interstitial are handled above.
            default:
                m_pAdSystem.ShowRewardAd(eAdTypeName.ToString());
                break;
        }
    }
}
