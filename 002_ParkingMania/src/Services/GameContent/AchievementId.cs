namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// One id per achievement. The name with its first letter lowered is the achievement's key in
	/// the save file and in AchievementFactory (LevelComplete1 is "levelComplete1").
	/// </summary>
	public enum AchievementId
	{
		LevelComplete1,
		LevelComplete10,
		LevelComplete40,
		LevelComplete90,
		LevelComplete160,

		FiveStarLevelsCompleted1,
		FiveStarLevelsCompleted5,
		FiveStarLevelsCompleted20,
		FiveStarLevelsCompleted40,
		FiveStarLevelsCompleted90,

		MoneyEarned10k,
		MoneyEarned25k,
		MoneyEarned100k,
		MoneyEarned500k,

		HardLevelComplete1,

		TrailersParked1,
		TrailersParked15,

		CoinsCollected1,
		CoinsCollected5,
		CoinsCollected25,
		CoinsCollected100,

		Collide100,

		Nightlevel1,
		Nightlevel5,
		Nightlevel10,
	}
}
