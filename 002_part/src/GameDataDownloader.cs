/// <summary>
/// The game's data files kept on the server (saved as "&lt;FILES name&gt;.dat").
/// </summary>
public class GameDataDownloader
{
	/// <summary>
	/// The server's data files; each name is also its file name.
	/// </summary>
	public enum FILES
	{
		ServerDefs,
		CountriesConfig,
		ShoppingInfo,
		TutorialSettings,
		TutorialTriggers,
		PowerupInfo,
		Lokakit,
		IAPInfo
	}

	/// <summary>
	/// Whether the game takes its data from the server's files rather than the ones it ships with.
	/// </summary>
	public static bool IsDownloadFromServer()
	{
		return true;
	}

	/// <summary>
	/// A downloaded file is usable when it holds data and not the server's "no data" answer.
	/// </summary>
	public static bool IsValidDownlodedData(string sData)
	{
		return !string.IsNullOrEmpty(sData) && sData != Defs.SERVER_RESPONSE_ERROR_NO_DATA;
	}
}
