using System;
using Solmevio.AdSystem.Config;

namespace Solmevio.AdSystem
{
	/// <summary>
	/// One ad network's banners, found by RenrenorAdSystem among its components.
	/// </summary>
	public interface IRenrenorBanner
	{
		void InitializeBanner(AdSystemConfig pConfiguration);
		bool IsBannerInitialized();
		bool IsPlayingBanner();
		bool IsPreloadingBanner();
		bool AreBannersAvailable(AdEvent pAdEvent);
		void ShowBanner(AdEvent pAdEvent, Action<bool> dOnBannerShown);
		void HideBanner();
		void PreloadBanner(AdEvent pAdEvent, Action<bool, string> dOnBannerAvailabilityResponse);
	}
}
