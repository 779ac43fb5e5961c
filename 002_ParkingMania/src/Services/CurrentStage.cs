/*
 * Holds the last opened stage and a new-stage flag and passes both through the save system. OnLoad
 * reads them back, falling back to 0 and false, and OnSave writes them only to the local saver.
 */
using Ixrivan.Engine.Services;
using Microsoft.Xna.Framework;
using ParkingMania.MenuMap;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services
{
	public class CurrentStage : IGameComponent, ISaveable
	{
		private static CurrentStage _instance;
		public static CurrentStage Instance => _instance;

		public int LastOpenedStage { get; set; }

		public bool IsNewStageAvaliable { get; set; }

		public CurrentStage(Game game)
		{
			// Each new instance replaces Instance, so the last one built wins, and Instance is
			// null until one is built.
			_instance = this;
		}

		public void Initialize()
		{
		}

		public void OnLoad(ILoader loader)
		{
			int lastStage;
			loader.LoadItem("lastStage", out lastStage, 0);
			LastOpenedStage = lastStage;

			bool isNewStageAvaliable;
			loader.LoadItem("isNewStageAvaliable", out isNewStageAvaliable, false);
			IsNewStageAvaliable = isNewStageAvaliable;
		}

		public void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			saverLocal.SaveItem("lastStage", LastOpenedStage);
			saverLocal.SaveItem("isNewStageAvaliable", IsNewStageAvaliable);
		}
	}
}
