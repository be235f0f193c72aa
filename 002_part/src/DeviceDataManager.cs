using Solmevio.Patterns;
using Solmevio.Plugins.DataCollector;

/// <summary>
/// Holds the device data sent with the player's save: loaded from its file, completed with what
/// the device reports, and saved.
/// </summary>
public class DeviceDataManager : SingletonComponent<DeviceDataManager>
{
	private DeviceData m_pDeviceData;

	public DeviceData DeviceData
	{
		get
		{
			if (m_pDeviceData == null)
			{
				m_pDeviceData = new DeviceData().Load();
				m_pDeviceData.DeepInfo = new RenrenorDeviceInfo();
			}
			return m_pDeviceData;
		}
	}

	public object Serialize()
	{
		return DeviceData;
	}

	public void Save()
	{
		DeviceData.Save();
	}

	public void Clear()
	{
		DeviceData.Clear();
	}
}
