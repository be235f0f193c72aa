/// <summary>
/// Access to the settings the server defines (the downloaded ServerDefs file).
/// </summary>
public static class GameServerDefs
{
	private static GameSettingsData m_pData;

	public static GameSettingsData GetData()
	{
		if (m_pData == null)
		{
			m_pData = new GameSettingsData();
		}
		return m_pData;
	}
}
