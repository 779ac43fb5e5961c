using System;
using System.Collections.Generic;
using System.Linq;
using ParkingMania.Services.SaveGame;

namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// Holds every achievement, unlocks them as play reports its counters, and keeps the unlocked
	/// state in the save. The list is built from AchievementPreferences; the platform id of each
	/// achievement comes from AchievementFactory.
	/// </summary>
	public class AchievementService : ISaveable
	{
		private readonly List<Achievement> _achievements;

		/// <summary>
		/// Raised once for each achievement that CheckAchievement unlocks.
		/// </summary>
		public event Action<Achievement> AchievementUnlocked = delegate { };

		/// <summary>
		/// The same event as AchievementUnlocked, under the name some callers use.
		/// </summary>
		public event Action<Achievement> OnAchievementUnlocked
		{
			add { AchievementUnlocked += value; }
			remove { AchievementUnlocked -= value; }
		}

		public List<Achievement> Achievements
		{
			get { return _achievements; }
		}

		public int AchievementNum
		{
			get { return _achievements.Count; }
		}

		public int AchievementsUnlockedNum
		{
			get { return _achievements.Count(a => a.IsUnlocked); }
		}

		public AchievementService()
		{
			_achievements = new List<Achievement>();

			Dictionary<string, string> leaderboardIds = AchievementFactory.GetAchievementsIds();
			foreach (AchievementInfo info in _CreateInfos())
			{
				string id = _GetKey(info.Id);
				var achievement = new Achievement(id, info.Type, info.NumberToAchieve, this);
				achievement.Name = id;
				achievement.ImageName = info.ImageName;
				achievement.Title = info.Title;
				achievement.Result = info.Result;

				string leaderboardId;
				if (leaderboardIds.TryGetValue(id, out leaderboardId))
				{
					achievement.LeaderboardId = leaderboardId;
				}
				_achievements.Add(achievement);
			}
		}

		/// <summary>
		/// Unlocks every still-locked achievement of this type whose target is reached.
		/// </summary>
		public void CheckAchievement(AchievementType type, int achievedNumber)
		{
			foreach (Achievement achievement in _achievements)
			{
				if (achievement.Type != type || achievement.IsUnlocked)
				{
					continue;
				}
				if (achievement.CheckAchievement(achievedNumber))
				{
					AchievementUnlocked(achievement);
				}
			}
		}

		/// <summary>
		/// Unlocks the achievement already unlocked online under this platform id. It raises no
		/// event, since the player has seen this unlock before.
		/// </summary>
		public void UnlockAchievementByLeaderboardId(string leaderboardId)
		{
			if (string.IsNullOrEmpty(leaderboardId))
			{
				return;
			}
			foreach (Achievement achievement in _achievements)
			{
				if (achievement.LeaderboardId == leaderboardId)
				{
					achievement.IsUnlocked = true;
				}
			}
		}

		public void LockAllAchievements()
		{
			foreach (Achievement achievement in _achievements)
			{
				achievement.IsUnlocked = false;
			}
		}

		public void OnLoad(ILoader loader)
		{
			foreach (Achievement achievement in _achievements)
			{
				achievement.OnLoad(loader);
			}
		}

		public void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			foreach (Achievement achievement in _achievements)
			{
				achievement.OnSave(saverLocal, saverServer);
			}
		}

		private static List<AchievementInfo> _CreateInfos()
		{
			var infos = new List<AchievementInfo>();
			foreach (AchievementId id in Enum.GetValues(typeof(AchievementId)))
			{
				infos.Add(new AchievementInfo
				{
					Id = id,
					Type = AchievementPreferences.AchievementIdToType[id],
					NumberToAchieve = AchievementPreferences.AchievementIdToAchieveNumber[id],
					ImageName = AchievementPreferences.AchievementIdToImage[id],
					Title = AchievementPreferences.AchievementIdToTitle[id],
					Result = AchievementPreferences.AchievementIdToResult[id]
				});
			}
			return infos;
		}

		/// <summary>
		/// LevelComplete1 gives "levelComplete1", the key AchievementFactory and the save use.
		/// </summary>
		private static string _GetKey(AchievementId id)
		{
			string name = id.ToString();
			return char.ToLowerInvariant(name[0]) + name.Substring(1);
		}
	}
}
