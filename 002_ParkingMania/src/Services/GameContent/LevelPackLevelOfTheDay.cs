using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// The level-of-the-day entry at the head of the pack list. Every value is read live from
	/// LevelOfThDayService, which also keeps its state in the save. It covers no numbered levels
	/// (first and last are 0), so walks over level numbers never stop in it.
	/// </summary>
	public class LevelPackLevelOfTheDay : LevelPack
	{
		public LevelPackLevelOfTheDay(string id, string badgeImageName)
			: base(id, 0, 0, false, badgeImageName)
		{
		}

		/// <summary>
		/// Open until today's level is finished.
		/// </summary>
		public override bool IsOpened
		{
			get { return !GCS.LevelOfThDayService.IsFinished; }
			set { }
		}

		public int LevelNum
		{
			get { return GCS.LevelOfThDayService.CurrentLevelOfTheDay; }
		}

		public int Reward
		{
			get { return GCS.LevelOfThDayService.Reward; }
		}

		public override void OnLoad(ILoader loader)
		{
		}

		public override void OnSave(ISaver saverLocal, ISaver saverServer)
		{
		}
	}
}
