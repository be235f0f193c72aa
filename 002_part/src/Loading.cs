using System.Collections.Generic;

/// <summary>
/// The loading overlay: shown while any tag asked for it and has not closed it yet.
/// </summary>
public static class Loading
{
	private static readonly HashSet<string> m_lTags = new HashSet<string>();

	public static void ShowLoading(string sTag)
	{
		m_lTags.Add(sTag);
	}

	public static void CloseLoading(string sTag)
	{
		m_lTags.Remove(sTag);
	}

	public static bool IsShowing()
	{
		return m_lTags.Count > 0;
	}
}
