namespace Solmevio.AdSystem
{
	/// <summary>
	/// Trigger keys the game's ad handler raises with (service name, event name, result).
	/// </summary>
	public enum AD_TRIGGER
	{
		OnBannerResult,
		OnRewardAdResult,
		OnInterstitialAdResult,
	}
}
