using System;

namespace Solmevio.Web
{
	/// <summary>
	/// One game server: its address and the URL pattern of its actions ("%SERVER_URL%/%ACTION%").
	/// </summary>
	public class RenrenorServerConfig
	{
		public string sServerUrl;
		public string sUrlPattern;
		public string sName;

		public RenrenorServerConfig(string sServerUrl, string sUrlPattern, string sName)
		{
			this.sServerUrl = sServerUrl.TrimEnd('/');
			this.sUrlPattern = sUrlPattern;
			this.sName = sName;
		}

		public string GetServerUrl()
		{
			return sServerUrl;
		}

		/// <summary>
		/// The URL of an action; the action is escaped, so "#test" stays part of the path.
		/// </summary>
		public string GetUrl(string sAction)
		{
			return sUrlPattern.Replace("%SERVER_URL%", sServerUrl).Replace("%ACTION%", Uri.EscapeDataString(sAction ?? string.Empty));
		}
	}
}
