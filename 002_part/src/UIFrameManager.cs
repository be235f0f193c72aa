/// <summary>
/// Opens and closes the persistent UI frames (bars shown over windows and popups) by type.
/// </summary>
public static class UIFrameManager
{
	public static T OpenFrame<T>() where T : UIRenrenorPanel
	{
		T pFrame = UIRenrenorPanel.FindPanel<T>(true);
		if (!pFrame.IsOpen())
		{
			pFrame.Open();
		}
		return pFrame;
	}

	public static void CloseFrame<T>() where T : UIRenrenorPanel
	{
		T pFrame = UIRenrenorPanel.FindPanel<T>(false);
		if (pFrame != null && pFrame.IsOpen())
		{
			pFrame.Close();
		}
	}
}
