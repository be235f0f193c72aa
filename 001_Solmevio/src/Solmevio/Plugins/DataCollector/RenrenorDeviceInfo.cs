using System.Collections;
using UnityEngine;
using Solmevio.JSON;

namespace Solmevio.Plugins.DataCollector
{
	/// <summary>
	/// Device details a native plugin reports. On a host with no native plugin the values come
	/// from SystemInfo, and what only a phone can tell is left empty.
	/// </summary>
	public class RenrenorDeviceInfo
	{
		public string DeviceId;
		public string InstallNonMarketApps = string.Empty;
		public string DevSettingsEnabled = string.Empty;
		public string DeviceInfoJson;
		public string CarrierNetworkOperatorName = string.Empty;
		public string IDFA = string.Empty;
		public string IDFV = string.Empty;
		public bool LimitAdTrackingEnabled;

		public RenrenorDeviceInfo()
		{
			DeviceId = SystemInfo.deviceUniqueIdentifier;
			Hashtable pInfo = new Hashtable();
			pInfo["model"] = SystemInfo.deviceModel;
			pInfo["os"] = SystemInfo.operatingSystem;
			pInfo["memory"] = SystemInfo.systemMemorySize;
			DeviceInfoJson = MiniJSON.JsonEncode(pInfo);
		}
	}
}
