using System;
using System.Collections.Generic;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// Picks one open level each day as the level of the day and pays a bonus the first time it is
	/// finished that day. The day follows the device's local date.
	/// </summary>
	public class LevelOfThDayService : ISaveable
	{
		/// <summary>
		/// The bonus before the coins multiplier bought in the store.
		/// </summary>
		private const int LOTD_REWARD = 1000;

		private readonly Random _random = new Random();
		private DateTime _generationDate;

		/// <summary>
		/// 0 until a level has been picked.
		/// </summary>
		public int CurrentLevelOfTheDay { get; private set; }

		/// <summary>
		/// Whether today's level has been finished; the pack stays closed until the next day.
		/// </summary>
		public bool IsFinished { get; private set; }

		/// <summary>
		/// Levels of the day finished over all days.
		/// </summary>
		public int LevelsFinishedNum { get; private set; }

		public int Reward
		{
			get { return LOTD_REWARD; }
		}

		public LevelOfThDayService()
		{
			OnLoad(SaveGameLoaders.Default);
		}

		/// <summary>
		/// Picks a new level when the day has changed since the last pick, or when none was picked.
		/// Calling it again on the same day keeps the level and its finished state.
		/// </summary>
		public void Generate()
		{
			if (CurrentLevelOfTheDay != 0 && _generationDate == DateTime.Today)
			{
				return;
			}

			var openedLevels = new List<int>();
			for (int level = 1; level <= GCS.LevelPackService.MaxLevel; level++)
			{
				if (GCS.LevelPackService.IsLevelOpened(level))
				{
					openedLevels.Add(level);
				}
			}
			if (openedLevels.Count == 0)
			{
				return;
			}

			CurrentLevelOfTheDay = openedLevels[_random.Next(openedLevels.Count)];
			_generationDate = DateTime.Today;
			IsFinished = false;
		}

		/// <summary>
		/// Claims today's bonus when the level just completed was started as the level of the day
		/// and it was not finished before. award is the bonus with the coins multiplier applied.
		/// </summary>
		public bool FinishLevel(out int award)
		{
			award = 0;
			if (!DataService.Instance.IsLOTDLevel || IsFinished)
			{
				return false;
			}

			IsFinished = true;
			LevelsFinishedNum++;
			award = Reward * DataService.Instance.Store.CoinsMultiplier;
			return true;
		}

		public void OnLoad(ILoader loader)
		{
			int level;
			loader.LoadItem("lotd.level", out level, 0);
			CurrentLevelOfTheDay = level;

			loader.LoadItem("lotd.date", out _generationDate, DateTime.MinValue);

			bool isFinished;
			loader.LoadItem("lotd.finished", out isFinished, false);
			IsFinished = isFinished;

			int finishedNum;
			loader.LoadItem("lotd.finishedNum_acc", out finishedNum, 0);
			LevelsFinishedNum = finishedNum;
		}

		public void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			saverServer.SaveItem("lotd.level", CurrentLevelOfTheDay);
			saverServer.SaveItem("lotd.date", _generationDate);
			saverServer.SaveItem("lotd.finished", IsFinished);
			saverServer.SaveItem("lotd.finishedNum_acc", LevelsFinishedNum);
		}
	}
}
