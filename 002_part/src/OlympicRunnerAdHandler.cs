/*
 * Subscribes ad actions to game and panel trigger events and relays ad system callbacks back out
 * as ad trigger events. On game initialization, OnEnable's callbacks show or preload the
 * interstitial and preload the second-chance and reward ads. When a panel wakes with a StorePopup,
 * they preload the powerup and ruby rewards. The attributed handler methods receive results per
 * event name and forward them through the trigger manager with the service name, the event name
 * and the outcome.
 */
using UnityEngine;
using Solmevio.AdSystem;
using Solmevio.AdSystem.Config;
using Solmevio.Trigger;

public class OlympicRunnerAdHandler : RenrenorAdHandler
{
	protected virtual void OnEnable()
	{
		// Events
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnInitGame, (pEvent) => {
			ShowOrPreloadInterstitial(pEvent, "Interstitial");
		});

		// Events Panels
		RenrenorTriggerManager.AddEvent(RenrenorNGUIDefs.EVENT_PANEL_AFTER_WAKE, (pEvent) => {
			PreloadRewardsOnEventPanel<StorePopup>(pEvent, "RewardPowerup", "RewardRuby");
		});

		// Preload rewards
		RenrenorTriggerManager.AddEvent(GAME_TRIGGER.OnInitGame, (pEvent) => {
			PreloadRewards(pEvent, "SecondChance", "Reward");
		});
	}

	protected virtual void OnDisable()
	{
		// Passes this instance rather than the individual callbacks, pairing with the
		// registrations made in OnEnable.
		RenrenorTriggerManager.RemoveEvent(this);
	}

	private void ShowOrPreloadInterstitial(RenrenorTriggerEvent pEvent, string sEventName)
	{
		// Acts only when the first event parameter is a GameMode equal to NONE and the helper
		// allows the event. If no ad is ready, it requests a preload instead of showing one.
		if (pEvent.HasParam<GameMode>(0))
		{
			GameMode eGameMode = pEvent.GetParam<GameMode>(0);
			if (eGameMode == GameMode.NONE &&
			   	AdSystemHelper.CanShowEvent(sEventName))
			{
				if (RenrenorDirect.AdSystem.AreAdsAvailable(sEventName))
				{
					RenrenorDirect.AdSystem.ShowAd(sEventName);
				}
				else
				{
					RenrenorDirect.AdSystem.PreloadAd(sEventName);
				}
			}
		}
	}

	/// <summary>
	/// Reacts only when the first parameter is a panel of type T, then shows or preloads every
	/// given banner.
	/// </summary>
	private void ShowOrPreloadBannersOnEventPanel<T>(RenrenorTriggerEvent pEvent, params string[] lEventNames) where T : UIRenrenorPanel
	{
		if (pEvent.HasParam<T>(0))
		{
			ShowOrPreloadBanners(lEventNames);
		}
	}

	private void ShowOrPreloadBanners(params string[] lEventNames)
	{
		// Does nothing if the ad system is absent or no names are given. Otherwise each allowed
		// banner is shown when available and preloaded when not.
		if (RenrenorDirect.AdSystem != null &&
			lEventNames != null)
		{
			for (int i = 0; i < lEventNames.Length; ++i)
			{
				string sBanner = lEventNames[i];
				if (AdSystemHelper.CanShowEvent(sBanner))
				{
					if (RenrenorDirect.AdSystem.AreBannersAvailable(sBanner))
					{
						RenrenorDirect.AdSystem.ShowBanner(sBanner);
					}
					else
					{
						RenrenorDirect.AdSystem.PreloadBanner(sBanner);
					}
				}
			}
		}
	}

	/// <summary>
	/// Preloads each name the helper allows, so of "SecondChance" and "Reward" only the permitted
	/// ones are requested.
	/// </summary>
	private void PreloadRewards(RenrenorTriggerEvent pEvent, params string[] lEventNames)
	{
		if (lEventNames != null)
		{
			for (int i = 0; i < lEventNames.Length; ++i)
			{
				string sReward = lEventNames[i];
				if (AdSystemHelper.CanShowEvent(sReward))
				{
					RenrenorDirect.AdSystem.PreloadAd(sReward);
				}
			}
		}
	}

	/// <summary>
	/// Applies the same per-name filtering as PreloadRewards, gated on the first parameter being a
	/// panel of type T, such as the StorePopup registered above.
	/// </summary>
	private void PreloadRewardsOnEventPanel<T>(RenrenorTriggerEvent pEvent, params string[] lEventNames) where T : UIRenrenorPanel
	{
		if (pEvent.HasParam<T>(0) &&
			lEventNames != null)
		{
			for (int i = 0; i < lEventNames.Length; ++i)
			{
				string sReward = lEventNames[i];
				if (AdSystemHelper.CanShowEvent(sReward))
				{
					RenrenorDirect.AdSystem.PreloadAd(sReward);
				}
			}
		}
	}

	/// <summary>
	/// Hides the banner only when the first parameter is a panel of type T.
	/// </summary>
	private void HideBannerOnEventPanel<T>(RenrenorTriggerEvent pEvent) where T : UIRenrenorPanel
	{
		if (pEvent.HasParam<T>(0))
		{
			HideBanner();
		}
	}

	private void HideBanner()
	{
		if (RenrenorDirect.AdSystem != null)
		{
			RenrenorDirect.AdSystem.HideBanner();
		}
	}

#region Handlers
	/// <summary>
	/// The preload callbacks have empty bodies. Because they are virtual, subclasses can override
	/// them to react.
	/// </summary>
	[AdPreloadHandler("Banner")]
	protected virtual void BannerPreloadAdEventHandler(bool bAvailable, string sError)
	{
	}

	[AdPreloadHandler("Interstitial")]
	protected virtual void InterstitialPreloadAdEventHandler(bool bAvailable, string sError)
	{
	}

	[AdPreloadHandler("Reward")]
	protected virtual void RewardPreloadAdEventHandler(bool bAvailable, string sError)
	{
	}

	/// <summary>
	/// Banner callbacks forward the shown flag as OnBannerResult, with "Loading" or "Banner"
	/// identifying which event fired.
	/// </summary>
	[AdEventHandler("Loading", RenrenorAdType.Banner)]
	protected virtual void LoadingEventAdEventHandler(string sServiceName, bool bShown)
	{
		RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnBannerResult, sServiceName, "Loading", bShown);
	}

	[AdEventHandler("Banner", RenrenorAdType.Banner)]
	protected virtual void BannerEventAdEventHandler(string sServiceName, bool bShown)
	{
		RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnBannerResult, sServiceName, "Banner", bShown);
	}

	/// <summary>
	/// Reward callbacks raise OnRewardAdResult with the event name and the result. The reward info
	/// is not passed along.
	/// </summary>
	[AdEventHandler("SecondChance", RenrenorAdType.Reward)]
	protected virtual void SecondChanceEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
	{
		RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnRewardAdResult, sServiceName, "SecondChance", eAdResult);
	}

	[AdEventHandler("RewardPowerup", RenrenorAdType.Reward)]
	protected virtual void RewardPowerupEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
	{
		RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnRewardAdResult, sServiceName, "RewardPowerup", eAdResult);
	}

	[AdEventHandler("RewardRuby", RenrenorAdType.Reward)]
	protected virtual void RewardRubyEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
	{
		RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnRewardAdResult, sServiceName, "RewardRuby", eAdResult);
	}

	[AdEventHandler("Reward", RenrenorAdType.Reward)]
	protected virtual void RewardEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult, RewardInfo pRewardInfo)
	{
		RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnRewardAdResult, sServiceName, "Reward", eAdResult);
	}

	/// <summary>
	/// Interstitial results go out as OnInterstitialAdResult, separate from the reward trigger.
	/// </summary>
	[AdEventHandler("Interstitial", RenrenorAdType.Interstitial)]
	protected virtual void InterstitialEventAdEventHandler(string sServiceName, RenrenorAdSystem.AdResult eAdResult)
	{
		RenrenorTriggerManager.TriggerEvent(AD_TRIGGER.OnInterstitialAdResult, sServiceName, "Interstitial", eAdResult);
	}
#endregion
}
