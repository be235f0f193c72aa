/*
 * Turns the ad system's XML text into two dictionaries keyed by name: each AdNetwork element
 * becomes an AdNetworkConfig holding its zones and key/value settings, and each AdEvent element
 * becomes an AdEvent. Missing attributes fall back to defaults. A malformed number or an unknown
 * placement name throws from the constructor.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml.Linq;

namespace Solmevio.AdSystem.Config
{
	/// <summary>
	/// The ad system's configuration, read from its XML text ("Game Settings/AdSystemConfig"): the
	/// networks by name and the ad events by name.
	/// </summary>
	public class AdSystemConfig
	{
		public Dictionary<string, AdNetworkConfig> AdNetworks { get; private set; }
		public Dictionary<string, AdEvent> AdEvents { get; private set; }

		public AdSystemConfig(string sText)
		{
			AdNetworks = new Dictionary<string, AdNetworkConfig>();
			AdEvents = new Dictionary<string, AdEvent>();

			XElement pRoot = XDocument.Parse(sText).Root;
			foreach (XElement pNetwork in pRoot.Elements("AdNetwork"))
			{
				AdNetworkConfig pConfig = new AdNetworkConfig();
				pConfig.Name = (string)pNetwork.Attribute("Name");
				// A network without Priority gets int.MaxValue and so sorts after every network
				// that sets one.
				pConfig.Priority = ParseInt((string)pNetwork.Attribute("Priority"), int.MaxValue);
				pConfig.NetworkCooldown = ParseFloat((string)pNetwork.Attribute("Cooldown"));
				foreach (XElement pZone in pNetwork.Elements("Zone"))
				{
					pConfig.Zones[(string)pZone.Attribute("Name")] = (string)pZone.Attribute("Id");
				}
				foreach (XElement pValue in pNetwork.Elements("Value"))
				{
					pConfig.SetConfigValue((string)pValue.Attribute("Key"), (string)pValue.Attribute("Value"));
				}
				// A later element with the same Name replaces the earlier one.
				AdNetworks[pConfig.Name] = pConfig;
			}
			foreach (XElement pElement in pRoot.Elements("AdEvent"))
			{
				AdEvent pEvent = new AdEvent();
				pEvent.Name = (string)pElement.Attribute("Name");
				// Without Zone, the event's own name is the zone, so <AdEvent Name="Continue"/> is
				// served from zone "Continue".
				pEvent.ZoneName = (string)pElement.Attribute("Zone") ?? pEvent.Name;
				pEvent.Segments = (string)pElement.Attribute("Segment") ?? string.Empty;
				pEvent.Cooldown = ParseFloat((string)pElement.Attribute("Cooldown"));
				string sPlacement = (string)pElement.Attribute("Placement");
				if (!string.IsNullOrEmpty(sPlacement))
				{
					// Enum.Parse is case-sensitive here; without Placement the event keeps
					// BannerBottom, the enum's first value.
					pEvent.AdPlacement = (AdPlacement)Enum.Parse(typeof(AdPlacement), sPlacement);
				}
				XElement pReward = pElement.Element("Reward");
				if (pReward != null)
				{
					// A Reward element makes the event rewarded; a missing Amount gives 0.
					pEvent.Reward = new RewardInfo((string)pReward.Attribute("Name"), ParseInt((string)pReward.Attribute("Amount"), 0));
				}
				AdEvents[pEvent.Name] = pEvent;
			}
		}

		private static int ParseInt(string sValue, int iDefault)
		{
			// Invariant culture keeps parsing the same on every device locale.
			return string.IsNullOrEmpty(sValue) ? iDefault : int.Parse(sValue, CultureInfo.InvariantCulture);
		}

		private static float ParseFloat(string sValue)
		{
			return string.IsNullOrEmpty(sValue) ? 0.0f : float.Parse(sValue, CultureInfo.InvariantCulture);
		}
	}
}
