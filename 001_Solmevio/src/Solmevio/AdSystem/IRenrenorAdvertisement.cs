using System;
using Solmevio.AdSystem.Config;

namespace Solmevio.AdSystem
{
	/// <summary>
	/// One ad network's interstitial and rewarded ads, found by RenrenorAdSystem among its components.
	/// </summary>
	public interface IRenrenorAdvertisement
	{
		void InitializeAd(AdSystemConfig pConfiguration);
		bool IsAdInitialized();
		bool IsPlayingAd();
		bool IsPreloadingAd();
		bool AreAdsAvailable(AdEvent pAdEvent);
		void ShowAd(AdEvent pAdEvent, Action<RenrenorAdSystem.AdResult> dOnAdFinished);
		void PreloadAd(AdEvent pAdEvent, Action<bool, string> dOnAvailabilityResponse);

		/// <summary>
		/// Lower values are tried first.
		/// </summary>
		int Priority { get; }

		/// <summary>
		/// Seconds after one of its ads starts before the network is used again.
		/// </summary>
		float NetworkCooldown { get; }
	}
}
