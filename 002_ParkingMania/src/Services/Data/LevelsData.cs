/*
 * Tracks star results per level, keyed by level id. Loading reads levels.maxId, creates a
 * LevelData for each id from 1 to maxId, has each level load its own stars key, then raises
 * MedalsChanged. Saving writes summary counts plus each level's stars to the server saver. Levels
 * added later keep the better result and fill missing lower ids with default-loaded entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services.Data
{
	/// <summary>
	/// Container for player levels state data.
	/// </summary>
	public class LevelsData: ISaveable
	{
		public LevelsData()
		{
			OnLoad(SaveGameLoaders.Default);
		}
		
		/// <summary>
		/// The empty default handler lets MedalsChanged be invoked without subscribers.
		/// </summary>
		public event Action MedalsChanged=()=>{};

		private readonly Dictionary<int, LevelData> _levels = new Dictionary<int, LevelData>();

		public void OnLoad(ILoader loader)
		{
			_levels.Clear ();
			int maxId;
			loader.LoadItem("levels.maxId", out maxId, 0);

			// A maxId of 0 creates no levels.
			for (var id = 1; id <= maxId; id++)
			{
				// The dictionary is empty and ids ascend here, so AddLevel's gap-filling never
				// triggers during load.
				var levelData = new LevelData(id);
				AddLevel(levelData);
			}

			foreach(var pair in _levels)
			{
				pair.Value.OnLoad(loader);
			}

			MedalsChanged();
		}

		public void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			// The completed and medal totals are written for the server only; OnLoad reads just
			// levels.maxId and the per-level keys.
			saverServer.SaveItem("levels.maxId", MaxLevelId);
			saverServer.SaveItem("levels.completed",CompletedLevelsNumber);
			saverServer.SaveItem("levels.medals",TotalMedalsForAllLevels());

			foreach (var pair in _levels)
			{
				pair.Value.OnSave(saverLocal, saverServer);
			}
		}

		public void AddMultipleLevels(List<LevelData> levelDatas)
		{
			levelDatas.ForEach(levelData =>
			{
				AddLevel(levelData);
			});
			MedalsChanged();
		}

		public void AddOneLevel(LevelData levelData)
		{
			AddLevel(levelData);
			MedalsChanged();
		}

		/// <summary>
		/// Gap filling is based on Count, not on the highest id. For example, with levels 1 to 3
		/// stored, adding id 6 creates entries 4 and 5 from the default loader first.
		/// </summary>
		private void AddLevel(LevelData newLevelData)
		{
			//system that adds the levels that are not coming from the server
			if(newLevelData.ID > (_levels.Count + 1))
			{
				for(int i=1; i<newLevelData.ID; i++)
				{
					if (!_levels.ContainsKey (i))
					{
						_levels[i] = new LevelData(i);
					}
				}
			}

			var existingData = this[newLevelData.ID];
			if (existingData == null)
			{
				_levels[newLevelData.ID] = newLevelData;
			}
			else
			{
				// Stars is capped at 5, so a medal (stored as 6) ties with a five-star result on
				// Stars; the IsMedal check lets the medal win. Equal or worse results keep the
				// existing entry.
				var updateWithNew = newLevelData.Stars > existingData.Stars
				                    || (newLevelData.IsMedal && !existingData.IsMedal);

				if (updateWithNew)
				{
					_levels[newLevelData.ID] = newLevelData;
				}
			}
		}

		public int TotalStarsForAllLevels()
		{
			return _levels.Sum(pair => 
				pair.Value.Stars
				);
		}

		public int TotalMedalsForAllLevels()
		{
			return _levels.Count(pair => 
				pair.Value.IsMedal
			                     );
		}

		public int CompletedLevelsNumber
		{
			get
			{
				return _levels.Count(pair => pair.Value.IsCompleted);
			}
		}

		public int HighestCompletedLevelNumber
		{
			// Highest id among completed levels, or 0 if there are none. If levels 1, 2 and 5 are
			// completed, this gives 5 even though 3 and 4 are not.
			get { return _levels.Count == 0 ? 0 : _levels.Max(pair => pair.Value.IsCompleted ? pair.Key : 0); }
		}

		private int MaxLevelId
		{
			get
			{
				int maxInstanceId = _levels.Count == 0 ? 0 : _levels.Max(levelData => levelData.Value.ID);
				return maxInstanceId;
			}
		}

		/// <summary>
		/// Returns null for ids that aren't stored.
		/// </summary>
		public LevelData this[int id]
		{
			get
			{
				LevelData result = null;
				_levels.TryGetValue(id, out result);
				return result;
			}
		}

		public IEnumerable<LevelData> AllLevels
		{
			get { return _levels.Values; }
		}

		public void Clear()
		{
			_levels.Clear();
		}

		public bool IsLevelCompleted(int id)
		{
			var leveldata = this[id];
			if(leveldata == null)
			{
				return false;
			}
			return leveldata.IsCompleted;
		}
	}


	public class LevelData : ISaveable
	{
		private readonly int _id;

		public LevelData(int id)
		{
			_id = id;
			OnLoad(SaveGameLoaders.Default);
		}

		/// <summary>
		/// Unlike the other constructor, this one does not load saved data. A medal forces the
		/// stored value to 6: (7, 3, true) stores 6, so Stars reads 5 and IsMedal reads true.
		/// </summary>
		public LevelData(int id, int stars, bool isMedal)
		{
			_id = id;
			_stars = stars;
			
			if (isMedal)
			{
				_stars = 6;
			}
		}
		
		public int Stars
		{ 
			get
			{
				// Caps the result at 5 so the medal value 6 never shows as six stars.
				return Math.Min(_stars, 5);
			}
		}
		public bool IsCompleted { get { return _stars > 0; } }
		public int ID { get { return _id; } }
		public bool IsMedal { get { return _stars == 6; } }

		public bool IsNight
		{
			get
			{
				return NIGHT_LEVELS.Contains(_id);
			}
		}
		private int _stars;
		private static readonly int[] NIGHT_LEVELS = new int[]		
		{
			41, 43, 45, 47, 49, 51, 53, 55, 57, 59,
			61, 63, 65, 67, 69, 71, 74, 75, 80, 83,
			86, 89, 93, 101, 113, 170, 193, 285, 288, 294
		};
		
		public void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			// Saves the raw value, 6 for medals, so the medal survives reloading.
			saverServer.SaveItem(String.Format("levels.{0}.stars", _id), _stars);
		}

		public void OnLoad(ILoader loader)
		{
			loader.LoadItem(String.Format("levels.{0}.stars", _id), out _stars, 0);
		}
	}
}
