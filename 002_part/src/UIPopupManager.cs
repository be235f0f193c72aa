using System.Linq;

/// <summary>
/// Finds, creates and opens popups by type or name.
/// </summary>
public static class UIPopupManager
{
	public static T OpenPopup<T>() where T : UIPopup
	{
		T pPopup = GetPopup<T>(true);
		pPopup.Open();
		return pPopup;
	}

	/// <summary>
	/// The popup of the type; when there is none and bCreate is set, a new one, closed.
	/// </summary>
	public static T GetPopup<T>(bool bCreate) where T : UIPopup
	{
		return UIRenrenorPanel.FindPanel<T>(bCreate);
	}

	/// <summary>
	/// The popup whose type has the name, created when needed; null when no popup type has it.
	/// </summary>
	public static UIPopup GetPopup(string sName)
	{
		System.Type pType = typeof(UIPopup).Assembly.GetTypes().FirstOrDefault(t => t.Name == sName && typeof(UIPopup).IsAssignableFrom(t));
		return pType != null ? (UIPopup)UIRenrenorPanel.FindPanel(pType, true) : null;
	}

	public static bool IsOpen<T>() where T : UIPopup
	{
		T pPopup = GetPopup<T>(false);
		return pPopup != null && pPopup.IsOpen();
	}
}
