/// <summary>
/// Finds, creates and opens the game's windows (full-screen panels) by type.
/// </summary>
public static class UIWindowManager
{
	public static T OpenWindow<T>() where T : UIRenrenorPanel
	{
		T pWindow = GetWindow<T>(true);
		pWindow.Open();
		return pWindow;
	}

	public static T GetWindow<T>() where T : UIRenrenorPanel
	{
		return GetWindow<T>(true);
	}

	/// <summary>
	/// The window of the type; when there is none and bCreate is set, a new one, closed.
	/// </summary>
	public static T GetWindow<T>(bool bCreate) where T : UIRenrenorPanel
	{
		return UIRenrenorPanel.FindPanel<T>(bCreate);
	}

	public static bool IsOpen<T>() where T : UIRenrenorPanel
	{
		T pWindow = GetWindow<T>(false);
		return pWindow != null && pWindow.IsOpen();
	}
}
