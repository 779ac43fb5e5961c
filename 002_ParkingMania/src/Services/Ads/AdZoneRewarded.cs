namespace ParkingMania.Services.Ads
{
	/// <summary>
	/// Rewarded ads by what they reward. Each plays in one of the provider zones (AdZone).
	/// </summary>
	public enum AdZoneRewarded
	{
		/// <summary>
		/// Continue a failed level with its lives restored.
		/// </summary>
		RewardedContinue,
	}

	static class AdZoneRewardedExtensions
	{
		/// <summary>
		/// The provider zone a rewarded ad plays in.
		/// </summary>
		public static AdZone ToAdZone(this AdZoneRewarded zone)
		{
			switch (zone)
			{
				case AdZoneRewarded.RewardedContinue:
				default:
					return AdZone.Rewarded;
			}
		}
	}
}
