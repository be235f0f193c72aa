using System.Collections.Generic;

namespace Solmevio.Web
{
	/// <summary>
	/// Settings of a web service: parameters sent with every request, whether requests and
	/// responses are signed, and the key of the signatures.
	/// </summary>
	[System.Serializable]
	public class RenrenorWebServiceConfig
	{
		public Dictionary<string, string> lDefaultParams = new Dictionary<string, string>();
		public bool bSignedRequestEnabled;
		public string sSignatureKey = string.Empty;
	}
}
