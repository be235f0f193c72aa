using System.Collections.Generic;

namespace Solmevio.Web
{
	/// <summary>
	/// One request to the game server: the action, its parameters, the signature and the retry policy.
	/// </summary>
	public class RenrenorWebRequestData
	{
		public string sAct;
		public string sSignature;
		public Dictionary<string, string> lParams = new Dictionary<string, string>();
		public bool bAutoRetry;
		public int iMaxAttempt;

		public RenrenorWebRequestData()
		{
		}
	}
}
