using System;

/// <summary>
/// Announces which screen is shown, with the previous and the new screen's name.
/// </summary>
public static class ContentManager
{
	public static event Action<string, string> OnScreenChanged;

	private static string m_sScreen = string.Empty;

	public static string Screen
	{
		get { return m_sScreen; }
	}

	public static void ChangeScreen(string sScreen)
	{
		string sPrevious = m_sScreen;
		m_sScreen = sScreen;

		if (OnScreenChanged != null)
			OnScreenChanged(sPrevious, sScreen);
	}
}
