/*
 * Keeps the player's running statistics and moves them through the save system. The constructor
 * fills every field from the default loader. OnSave writes the session count to the local saver
 * and every other counter to the server saver. OnLoad reads the same keys back, using zero when a
 * key has no value. A key renamed on only one side loses that value on the next load.
 */
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services.Data
{
	/// <summary>
	/// Container for player game statistics.
	/// </summary>
	public class GameStatsData : ISaveable
	{
		public GameStatsData()
		{
			// Loading from SaveGameLoaders.Default at construction gives a new instance whatever
			// that loader yields, with zero for absent keys.
			OnLoad(SaveGameLoaders.Default);
		}

		private int _sessionsNum; 
		/// <summary>
		/// A stored zero reads as 1, so a fresh profile reports one session, and setting 0 also
		/// reads back as 1; negative values pass through unchanged.
		/// </summary>
		public int SessionsNum { get { return  _sessionsNum == 0 ? 1 : _sessionsNum; } set { _sessionsNum = value; } }
		public double TotalDistanceDriven;
		public int ObjectivesCompleted;
		public int LevelsPlayed;
		public int LevelsCompleted;
		public int CoinsCollected;
		public int TotalLOTDBonus;
		public int CarsParked;
		public int TrailersParked;
		public int TrafficCollisions;
		public int StaticCarCollisions;
		public int BoundariesHit;
		public int RedTrafficLightFines;
		public int CoinsSpentOnFines;
		public int TotalMoneySpent;
		public int TotalTicketsEarned;
		public int TotalDailyTasksCompleted;
		public int TotalBoostersOpened;

		public void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			// Saves the getter's value, not the field, so a field of 0 is written as 1; only the
			// local saver receives the session count.
			saverLocal.SaveItem ("stats.sessionsNum", SessionsNum);

			// The double is narrowed to float for storage, so large distances lose low digits on a
			// save and load round trip.
			saverServer.SaveItem ("stats.totalDistance_acc",(float) TotalDistanceDriven);

			saverServer.SaveItem ("stats.objectivesCompleted_acc", ObjectivesCompleted);
			saverServer.SaveItem ("stats.levelsPlayed_acc", LevelsPlayed);
			saverServer.SaveItem ("stats.levelsCompleted_acc", LevelsCompleted);
			saverServer.SaveItem ("stats.coinsCollected_acc", CoinsCollected);
			saverServer.SaveItem ("stats.totallotdBonus_acc", TotalLOTDBonus);
			saverServer.SaveItem ("stats.carsParked_acc", CarsParked);
			saverServer.SaveItem ("stats.trailersParked_acc", TrailersParked);
			saverServer.SaveItem ("stats.trafficCollisions_acc", TrafficCollisions);
			saverServer.SaveItem ("stats.staticCollisions_acc", StaticCarCollisions);
			saverServer.SaveItem ("stats.boundariesHit_acc", BoundariesHit);
			saverServer.SaveItem ("stats.redTrafficLightsFines_acc", RedTrafficLightFines);
			saverServer.SaveItem ("stats.coinsSpentOnFines_acc", CoinsSpentOnFines);
			saverServer.SaveItem ("stats.totalMoneySpent_acc", TotalMoneySpent);
			saverServer.SaveItem ("stats.totalTicketsEarned_acc", TotalTicketsEarned);
			saverServer.SaveItem ("stats.totalDailyTasksCompleted_acc", TotalDailyTasksCompleted);
			saverServer.SaveItem ("stats.totalBoostersOpened_acc", TotalBoostersOpened);
		}

		public void OnLoad(ILoader loader)
		{
			// Loads into the backing field directly, so the 0-to-1 mapping applies only when the
			// value is read.
			loader.LoadItem("stats.sessionsNum", out _sessionsNum, 0);

			float totalDist;
			// The value is loaded into a float local and then copied into the double field,
			// matching the float written by OnSave.
			loader.LoadItem ("stats.totalDistance_acc", out totalDist, 0f);
			
			TotalDistanceDriven = totalDist;
		
			loader.LoadItem ("stats.objectivesCompleted_acc", out ObjectivesCompleted, 0);
			loader.LoadItem ("stats.levelsPlayed_acc", out LevelsPlayed, 0);
			loader.LoadItem ("stats.levelsCompleted_acc", out LevelsCompleted, 0);
			loader.LoadItem ("stats.coinsCollected_acc", out CoinsCollected, 0);
			loader.LoadItem ("stats.totallotdBonus_acc", out TotalLOTDBonus, 0);
			loader.LoadItem ("stats.carsParked_acc", out CarsParked, 0);
			loader.LoadItem ("stats.trailersParked_acc", out TrailersParked, 0);
			loader.LoadItem ("stats.trafficCollisions_acc", out TrafficCollisions, 0);
			loader.LoadItem ("stats.staticCollisions_acc", out StaticCarCollisions, 0);
			loader.LoadItem ("stats.boundariesHit_acc", out BoundariesHit, 0);
			loader.LoadItem ("stats.redTrafficLightsFines_acc", out RedTrafficLightFines, 0);
			loader.LoadItem ("stats.coinsSpentOnFines_acc", out CoinsSpentOnFines, 0);
			loader.LoadItem ("stats.totalMoneySpent_acc", out TotalMoneySpent, 0);
			loader.LoadItem ("stats.totalTicketsEarned_acc", out TotalTicketsEarned, 0);
			loader.LoadItem ("stats.totalDailyTasksCompleted_acc", out TotalDailyTasksCompleted, 0);
			loader.LoadItem ("stats.totalBoostersOpened_acc", out TotalBoostersOpened, 0);
		}
	}
}
