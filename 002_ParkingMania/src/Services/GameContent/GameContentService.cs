using Microsoft.Xna.Framework;

namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// The game component that owns the game-content services. The constructor creates them and
	/// publishes them through GCS, so they exist before any component loads the save; Initialize
	/// subscribes them to DataService and StoreService, which are ready by then.
	/// The services of the newer screens (LevelsService, DailyTasksService, StickerBookService,
	/// SignInRewardsService) are not created: nothing in this game reaches those screens.
	/// </summary>
	public class GameContentService : GameComponent
	{
		public GameContentService(ParkingManiaGame game)
			: base(game)
		{
			// The component needs no per-frame update.
			Enabled = false;

			GCS.AchievementService = new AchievementService();
			GCS.LevelPackService = new LevelPackService();
			GCS.LevelOfThDayService = new LevelOfThDayService();
			GCS.RankService = new RankService();
			GCS.ObjectiveService = new ObjectiveService();
		}

		public override void Initialize()
		{
			base.Initialize();

			GCS.LevelPackService.Init();
			GCS.RankService.Init();
		}

		/// <summary>
		/// Only drops the static references, as GE.Dispose does.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				GCS.AchievementService = null;
				GCS.LevelPackService = null;
				GCS.LevelOfThDayService = null;
				GCS.RankService = null;
				GCS.ObjectiveService = null;
			}
			base.Dispose(disposing);
		}
	}
}
