/*
 * Daily task kinds; CompleteAllDailies comes last, so its value of 13 is the highest.
 */
namespace ParkingMania.Services.GameContent
{
	public enum DailyTaskType
	{
		BuyCarLives,
		CollectCoins,
		CompleteLevel,
		CompleteLevelUsingHandling,
		CompleteNumLevels,
		EarnMedal,
		ExchangeCoins,
		CompleteLOTD,
		OpenBooster,
		ParkColor,
		ParkPlaneTrailer,
		ParkSubType,
		ParkTrailers,
		CompleteAllDailies,
	}
}
