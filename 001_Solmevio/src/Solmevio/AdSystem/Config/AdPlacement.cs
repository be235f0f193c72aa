namespace Solmevio.AdSystem.Config
{
	/// <summary>
	/// Where an event's banner is placed on screen.
	/// </summary>
	public enum AdPlacement
	{
		BannerBottom,
		BannerTop,
		BannerTopLeft,
		BannerTopRight,
		BannerBottomLeft,
		BannerBottomRight,
	}
}
