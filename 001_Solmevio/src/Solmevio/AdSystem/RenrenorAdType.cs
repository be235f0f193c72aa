namespace Solmevio.AdSystem
{
	/// <summary>
	/// Kind of ad an event shows; it decides the form of the result handed to the handlers.
	/// </summary>
	public enum RenrenorAdType
	{
		Interstitial,
		Reward,
		Banner,
	}
}
