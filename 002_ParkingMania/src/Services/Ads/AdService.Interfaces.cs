/*
 * Declares the ad contracts: a provider that preloads, checks readiness of and shows plain or
 * zone-based rewarded ads; a listener for its callbacks; and a service that adds matching events,
 * initialization and bulk preloading.
 */
using System;

namespace ParkingMania.Services.Ads
{
	public enum AdZone
	{
		CommonVideo,
		Rewarded,
	}

	public interface IAdProvider
	{
		void ShowAd();

		void ShowAdRewarded(AdZone zone);

		void PreloadAd();

		void PreloadAdRewarded(AdZone zone);

		bool IsAdReady();

		bool IsAdRewardedReady(AdZone zone);
	}

	public interface IAdProviderListener
	{
		void OnAdShown();

		void OnAdHidden();

		void OnAdPreloaded();

		void OnAdRewardedPreloaded(AdZone zone);

		void OnAdRewardedWatched(AdZone zone, bool tillTheEnd);
	}

	public interface IAdService : IAdProvider
	{
		event Action AdShown;

		event Action AdHidden;
		
		/// <summary>
		/// The zone and flag match those of IAdProviderListener.OnAdRewardedWatched.
		/// </summary>
		event Action<AdZone, bool> AdRewardedWatched;

		event Action AdPreloaded;

		event Action<AdZone> AdRewardedPreloaded;

		void InitAds();

		void PreloadAllAds();
	}
}
