using UnityEngine;

/// <summary>
/// Shows a web page inside the game.
/// </summary>
public class WebViewPopup : GameBasePopup
{
	private string m_sUrl;

	public static WebViewPopup OpenUrl(string sUrl)
	{
		WebViewPopup pPopup = UIPopupManager.GetPopup<WebViewPopup>(true);
		pPopup.m_sUrl = sUrl;
		pPopup.Open();
		return pPopup;
	}

	public string GetUrl()
	{
		return m_sUrl;
	}
}
