using System.Collections.Generic;

namespace Solmevio.AdSystem.Config
{
	/// <summary>
	/// One network's settings: zone ids by zone name, keys such as the app id, priority and cooldown.
	/// </summary>
	public class AdNetworkConfig
	{
		public string Name { get; set; }
		public int Priority { get; set; }
		public float NetworkCooldown { get; set; }
		public Dictionary<string, string> Zones { get; private set; }

		private readonly Dictionary<string, string> m_vValues = new Dictionary<string, string>();

		public AdNetworkConfig()
		{
			Zones = new Dictionary<string, string>();
		}

		public void SetConfigValue(string sKey, string sValue)
		{
			m_vValues[sKey] = sValue;
		}

		/// <summary>
		/// Null when the key is not configured.
		/// </summary>
		public string GetConfigValue(string sKey)
		{
			string sValue;
			return m_vValues.TryGetValue(sKey, out sValue) ? sValue : null;
		}
	}
}
