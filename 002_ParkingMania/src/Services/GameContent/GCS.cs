namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// Static access point to the game-content services, like GE for the engine. GameContentService
	/// creates the services and sets these properties; every property is null before that.
	/// </summary>
	public static class GCS
	{
		public static AchievementService AchievementService { get; internal set; }

		public static LevelPackService LevelPackService { get; internal set; }

		public static LevelOfThDayService LevelOfThDayService { get; internal set; }

		public static LevelsService LevelsService { get; internal set; }

		public static RankService RankService { get; internal set; }

		public static ObjectiveService ObjectiveService { get; internal set; }

		public static StickerBookService StickerBookService { get; internal set; }

		public static DailyTasksService DailyTasksService { get; internal set; }

		public static SignInRewardsService SignInRewardsService { get; internal set; }

		/// <summary>
		/// The money component is added by the game itself; this only forwards to it.
		/// </summary>
		public static MoneyService MoneyService
		{
			get { return MoneyService.Instance; }
		}
	}
}
