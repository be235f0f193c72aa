using System;
using System.Collections.Generic;
using System.Linq;
using Solmevio.AdSystem.Config;
using UnityEngine;

namespace Solmevio.AdSystem
{
	/// <summary>
	/// Shows ads by event name: the event's configuration says which zone the networks serve it from;
	/// the networks are the IRenrenorAdvertisement and IRenrenorBanner components on this object and its
	/// children, tried in Priority order (lowest first), skipping a network while its cooldown runs.
	/// Every result goes to the RenrenorAdHandler methods marked for the event.
	/// </summary>
	public class RenrenorAdSystem : MonoBehaviour
	{
		/// <summary>
		/// One result set: OK, ABORTED and ERROR, with the other names the adapters and the game use
		/// standing for the same values. NotAvailable: no network had an ad for the event.
		/// </summary>
		public enum AdResult
		{
			OK,
			ABORTED,
			ERROR,
			NotAvailable,
			FINISHED = OK,
			Finished = OK,
			SKIPPED = ABORTED,
			FAILED = ERROR,
		}

		public const string CONFIG_PATH = "Game Settings/AdSystemConfig";

		private AdSystemConfig m_pConfig;
		private List<IRenrenorAdvertisement> m_lAdNetworks = new List<IRenrenorAdvertisement>();
		private List<IRenrenorBanner> m_lBannerNetworks = new List<IRenrenorBanner>();
		private Dictionary<IRenrenorAdvertisement, float> m_vNetworkShowTimes = new Dictionary<IRenrenorAdvertisement, float>();
		private Dictionary<string, float> m_vEventShowTimes = new Dictionary<string, float>();

		public bool IsInitialized
		{
			get { return m_pConfig != null; }
		}

		protected virtual void Awake()
		{
			RenrenorDirect.AdSystem = this;
		}

		/// <summary>
		/// Unless a screen initialised it first, the ad system starts from the shipped configuration.
		/// </summary>
		protected virtual void Start()
		{
			if (m_pConfig == null)
			{
				Initialize(new AdSystemConfig(Resources.Load<TextAsset>(CONFIG_PATH).text));
			}
		}

		public void Initialize(AdSystemConfig pConfig)
		{
			m_pConfig = pConfig;
			m_vNetworkShowTimes.Clear();
			m_vEventShowTimes.Clear();

			m_lAdNetworks = GetComponentsInChildren<IRenrenorAdvertisement>(true).ToList();
			foreach (IRenrenorAdvertisement pNetwork in m_lAdNetworks)
			{
				pNetwork.InitializeAd(pConfig);
			}
			m_lAdNetworks = m_lAdNetworks.OrderBy(pNetwork => pNetwork.Priority).ToList();

			m_lBannerNetworks = GetComponentsInChildren<IRenrenorBanner>(true).ToList();
			foreach (IRenrenorBanner pNetwork in m_lBannerNetworks)
			{
				pNetwork.InitializeBanner(pConfig);
			}
			m_lBannerNetworks = m_lBannerNetworks.OrderBy(pNetwork => pNetwork is IRenrenorAdvertisement ? ((IRenrenorAdvertisement)pNetwork).Priority : int.MaxValue).ToList();
		}

		#region Events
		public AdEvent GetEvent(string sEventName)
		{
			AdEvent pEvent = null;
			if (m_pConfig != null && sEventName != null)
			{
				m_pConfig.AdEvents.TryGetValue(sEventName, out pEvent);
			}
			return pEvent;
		}

		/// <summary>
		/// The player segment the event is shown to; empty for an unknown event.
		/// </summary>
		public string GetSegmentsFromEvent(string sEventName)
		{
			AdEvent pEvent = GetEvent(sEventName);
			return pEvent != null ? pEvent.Segments : string.Empty;
		}

		/// <summary>
		/// True for a configured event whose cooldown, scaled by fCooldownScale, has passed since it
		/// last showed.
		/// </summary>
		public bool CanShowEvent(string sEventName, float fCooldownScale)
		{
			AdEvent pEvent = GetEvent(sEventName);
			if (pEvent == null)
			{
				return false;
			}
			float fLastShown;
			return !m_vEventShowTimes.TryGetValue(sEventName, out fLastShown)
				|| Time.realtimeSinceStartup - fLastShown >= pEvent.Cooldown * fCooldownScale;
		}
		#endregion

		#region Ads
		public bool AreAdsAvailable(string sEventName)
		{
			AdEvent pEvent = GetEvent(sEventName);
			return pEvent != null && FindReadyNetwork(pEvent) != null;
		}

		/// <summary>
		/// Asks the networks in turn until one has an ad; the answer goes to the event's
		/// [AdPreloadHandler] methods.
		/// </summary>
		public void PreloadAd(string sEventName)
		{
			AdEvent pEvent = GetEvent(sEventName);
			if (pEvent == null)
			{
				RenrenorAdHandler.DispatchPreload(sEventName, false, "Unknown ad event " + sEventName);
			}
			else if (FindReadyNetwork(pEvent) != null)
			{
				RenrenorAdHandler.DispatchPreload(sEventName, true, string.Empty);
			}
			else
			{
				List<IRenrenorAdvertisement> lNetworks = m_lAdNetworks.Where(pNetwork => IsUsable(pNetwork) && !pNetwork.IsPreloadingAd()).ToList();
				PreloadOn(pEvent, lNetworks, 0, "No ad network to preload from");
			}
		}

		private void PreloadOn(AdEvent pEvent, List<IRenrenorAdvertisement> lNetworks, int iIndex, string sError)
		{
			if (iIndex >= lNetworks.Count)
			{
				RenrenorAdHandler.DispatchPreload(pEvent.Name, false, sError);
				return;
			}
			lNetworks[iIndex].PreloadAd(pEvent, (bAvailable, sNetworkError) =>
			{
				if (bAvailable)
				{
					RenrenorAdHandler.DispatchPreload(pEvent.Name, true, string.Empty);
				}
				else
				{
					PreloadOn(pEvent, lNetworks, iIndex + 1, sNetworkError);
				}
			});
		}

		public void ShowAd(string sEventName)
		{
			ShowRewardAd(sEventName);
		}

		/// <summary>
		/// Shows the event's ad on the first ready network. The result goes to the event's
		/// [AdEventHandler] methods and to dOnResult (service, result, reward); pReward replaces the
		/// configured reward when given.
		/// </summary>
		public void ShowRewardAd(string sEventName, Action<string, AdResult, RewardInfo> dOnResult = null, RewardInfo pReward = null)
		{
			AdEvent pEvent = GetEvent(sEventName);
			if (pEvent == null)
			{
				Debug.LogWarning("[RenrenorAdSystem]: Unknown ad event " + sEventName);
				DispatchResult(string.Empty, sEventName, RenrenorAdType.Interstitial, AdResult.ERROR, null, dOnResult);
				return;
			}
			RenrenorAdType eAdType = pEvent.Reward != null ? RenrenorAdType.Reward : RenrenorAdType.Interstitial;
			RewardInfo pRewardInfo = pReward ?? pEvent.Reward;

			IRenrenorAdvertisement pNetwork = FindReadyNetwork(pEvent);
			if (pNetwork == null)
			{
				DispatchResult(string.Empty, sEventName, eAdType, AdResult.NotAvailable, pRewardInfo, dOnResult);
				return;
			}
			string sServiceName = pNetwork.GetType().Name;
			m_vNetworkShowTimes[pNetwork] = Time.realtimeSinceStartup;
			m_vEventShowTimes[sEventName] = Time.realtimeSinceStartup;
			pNetwork.ShowAd(pEvent, eResult => DispatchResult(sServiceName, sEventName, eAdType, eResult, pRewardInfo, dOnResult));
		}

		private void DispatchResult(string sServiceName, string sEventName, RenrenorAdType eAdType, AdResult eResult, RewardInfo pReward, Action<string, AdResult, RewardInfo> dOnResult)
		{
			if (eAdType == RenrenorAdType.Reward)
			{
				RenrenorAdHandler.DispatchEvent(sEventName, eAdType, sServiceName, eResult, pReward);
			}
			else
			{
				RenrenorAdHandler.DispatchEvent(sEventName, eAdType, sServiceName, eResult);
			}
			if (dOnResult != null)
			{
				dOnResult(sServiceName, eResult, pReward);
			}
		}

		private bool IsUsable(IRenrenorAdvertisement pNetwork)
		{
			float fLastShown;
			return pNetwork.IsAdInitialized()
				&& !pNetwork.IsPlayingAd()
				&& (!m_vNetworkShowTimes.TryGetValue(pNetwork, out fLastShown)
					|| Time.realtimeSinceStartup - fLastShown >= pNetwork.NetworkCooldown);
		}

		private IRenrenorAdvertisement FindReadyNetwork(AdEvent pEvent)
		{
			return m_lAdNetworks.FirstOrDefault(pNetwork => IsUsable(pNetwork) && pNetwork.AreAdsAvailable(pEvent));
		}
		#endregion

		#region Banners
		public bool AreBannersAvailable(string sEventName)
		{
			AdEvent pEvent = GetEvent(sEventName);
			return pEvent != null && FindReadyBanner(pEvent) != null;
		}

		/// <summary>
		/// Asks the banner networks in turn until one loads a banner; the answer goes to the event's
		/// [AdPreloadHandler] methods.
		/// </summary>
		public void PreloadBanner(string sEventName)
		{
			AdEvent pEvent = GetEvent(sEventName);
			if (pEvent == null)
			{
				RenrenorAdHandler.DispatchPreload(sEventName, false, "Unknown ad event " + sEventName);
			}
			else if (FindReadyBanner(pEvent) != null)
			{
				RenrenorAdHandler.DispatchPreload(sEventName, true, string.Empty);
			}
			else
			{
				List<IRenrenorBanner> lNetworks = m_lBannerNetworks.Where(pNetwork => pNetwork.IsBannerInitialized() && !pNetwork.IsPreloadingBanner()).ToList();
				PreloadBannerOn(pEvent, lNetworks, 0, "No banner network to preload from");
			}
		}

		private void PreloadBannerOn(AdEvent pEvent, List<IRenrenorBanner> lNetworks, int iIndex, string sError)
		{
			if (iIndex >= lNetworks.Count)
			{
				RenrenorAdHandler.DispatchPreload(pEvent.Name, false, sError);
				return;
			}
			lNetworks[iIndex].PreloadBanner(pEvent, (bAvailable, sNetworkError) =>
			{
				if (bAvailable)
				{
					RenrenorAdHandler.DispatchPreload(pEvent.Name, true, string.Empty);
				}
				else
				{
					PreloadBannerOn(pEvent, lNetworks, iIndex + 1, sNetworkError);
				}
			});
		}

		/// <summary>
		/// Shows the event's banner on the first network holding one; the outcome goes to the event's
		/// [AdEventHandler] banner methods as (service, shown).
		/// </summary>
		public void ShowBanner(string sEventName)
		{
			AdEvent pEvent = GetEvent(sEventName);
			IRenrenorBanner pNetwork = pEvent != null ? FindReadyBanner(pEvent) : null;
			if (pNetwork == null)
			{
				RenrenorAdHandler.DispatchEvent(sEventName, RenrenorAdType.Banner, string.Empty, false);
				return;
			}
			string sServiceName = pNetwork.GetType().Name;
			pNetwork.ShowBanner(pEvent, bShown => RenrenorAdHandler.DispatchEvent(sEventName, RenrenorAdType.Banner, sServiceName, bShown));
		}

		public void HideBanner()
		{
			foreach (IRenrenorBanner pNetwork in m_lBannerNetworks)
			{
				if (pNetwork.IsBannerInitialized())
				{
					pNetwork.HideBanner();
				}
			}
		}

		public bool IsShowingBanner()
		{
			return m_lBannerNetworks.Any(pNetwork => pNetwork.IsPlayingBanner());
		}

		private IRenrenorBanner FindReadyBanner(AdEvent pEvent)
		{
			return m_lBannerNetworks.FirstOrDefault(pNetwork => pNetwork.IsBannerInitialized() && pNetwork.AreBannersAvailable(pEvent));
		}
		#endregion
	}
}
