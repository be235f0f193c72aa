namespace Solmevio.Web
{
	/// <summary>
	/// State flags of a request's response. Retry marks a failure that may pass when sent again
	/// (no answer from the server); NotPassed without Retry is a fatal error.
	/// </summary>
	[System.Flags]
	public enum RenrenorWebRequestResponseCode
	{
		None		= 0,
		Created		= 1 << 0,
		Passed		= 1 << 1,
		NotPassed	= 1 << 2,
		Retry		= 1 << 3
	}
}
