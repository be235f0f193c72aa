namespace Solmevio.Web
{
	/// <summary>
	/// Called with the request and its response once a web request is done.
	/// </summary>
	public delegate void RenrenorWebRequestCallback(RenrenorWebRequestData pRequest, RenrenorWebRequestResponse pResponse);
}
