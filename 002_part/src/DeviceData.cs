/*
 * Collects device details and stores them under the RenrenorDeviceData file name through
 * PersistentData's Read and Write. The constructor captures Unity's SystemInfo values, and
 * assigning DeepInfo adds the extra platform fields. Load returns a stored copy, or a newly built
 * one when nothing can be read.
 */
using System;

using UnityEngine;

using Solmevio.Utils.Extensions;
using Solmevio.JSON;
using Solmevio.XML;
using Solmevio.Plugins.DataCollector;
using System.Xml.Serialization;

[Serializable]
[System.Diagnostics.DebuggerDisplay("{DebuggerDisplay}")]
public class DeviceData : PersistentData {

	public const  string FileName         					= "RenrenorDeviceData";
	
	public string DeviceUid;
	public string DeviceModel;
	public string DeviceOs;
	public string DeviceGraphicName;
	public string DeviceGraphicVendor;
	public string CarrierName;
	public int    Memory;
	
	/// <summary>
	/// [NonSerialized] keeps the raw info object out of serialization that honours the attribute;
	/// the public fields copied by DeepInfo carry its values instead.
	/// </summary>
	[NonSerialized]
	private RenrenorDeviceInfo pDeepInfo;
	
	public string AndroidId;
	
	public string InstallNonMarketApps;
	public string DevSettingsEnabled;
	public string DeviceInfoJson;
	public string CarrierNetworkOperatorName;
	public string IDFA;
	public string IDFV;
	public bool LimitAdTrackingEnabled;

	//-------------------------------------------------------------------------
	public DeviceData()
		: base(FileName)
	{
		DeviceUid = UnityEngine.SystemInfo.deviceUniqueIdentifier;
		DeviceModel = UnityEngine.SystemInfo.deviceModel;
		DeviceOs = UnityEngine.SystemInfo.operatingSystem;
		DeviceGraphicName = UnityEngine.SystemInfo.graphicsDeviceName;
		DeviceGraphicVendor = UnityEngine.SystemInfo.graphicsDeviceVendor;
	}
	
	/// <summary>
	/// Write-only; value is dereferenced at once, so assigning null throws NullReferenceException.
	/// </summary>
	public RenrenorDeviceInfo DeepInfo
	{
		set
		{
			pDeepInfo = value;
			AndroidId = value.DeviceId;
			InstallNonMarketApps = value.InstallNonMarketApps;
			DevSettingsEnabled = value.DevSettingsEnabled;
			DeviceInfoJson = value.DeviceInfoJson;
			CarrierNetworkOperatorName = value.CarrierNetworkOperatorName;
			IDFA = value.IDFA;
			IDFV = value.IDFV;
			LimitAdTrackingEnabled = value.LimitAdTrackingEnabled;
		}
	}
	
	//-------------------------------------------------------------------------
	public DeviceData Load()
	{
		// Load does not change this instance; callers must use the returned object.
		DeviceData result = Read<DeviceData>();
		
		if (result == null)
		{
			// The fallback is built by the constructor, so it holds freshly captured SystemInfo
			// values but none of the DeepInfo fields.
			result = new DeviceData();
		}
		return result;
	}

	//-------------------------------------------------------------------------
	public void Save()
	{
		Write();
	}
	
	//-------------------------------------------------------------------------
	public void Clear()
	{
		// Deletes the stored data; the fields of this object in memory stay as they are.
		DeleteXML();
	}
	
	//-------------------------------------------------------------------------
	public string DebuggerDisplay
	{
		get
		{
			return string.Format("DeviceUid = \"{0}\", DeviceModel = {1}", DeviceUid, DeviceModel);
		}
	}	
}
