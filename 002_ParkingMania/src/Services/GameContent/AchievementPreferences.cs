/*
 * Static lookup tables keyed by AchievementId describe each achievement: the counter type it
 * tracks, its title, its icon path, its result text and the count needed to earn it, plus a second
 * set of much smaller counts. All six tables list the same 25 ids, so a new achievement needs an
 * entry in every table. An indexer lookup for an id missing from a table throws
 * KeyNotFoundException. The fields are public, static and not readonly, so any code can replace or
 * edit them.
 */
using System.Collections.Generic;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Services.GameContent
{
	public class AchievementPreferences
	{
		/// <summary>
		/// Several ids share one type because each is a threshold on the same counter. The five
		/// LevelComplete ids all map to LevelsCompleted and differ only by their count in
		/// AchievementIdToAchieveNumber, so LevelComplete40 is earned at 40. HardLevelCompleted and
		/// CollideWithNonMovingCars each have a single id.
		/// </summary>
		public static Dictionary<AchievementId, AchievementType> AchievementIdToType = new Dictionary<AchievementId, AchievementType>()
		{
			{AchievementId.LevelComplete1, AchievementType.LevelsCompleted},
			{AchievementId.LevelComplete10, AchievementType.LevelsCompleted},
			{AchievementId.LevelComplete40, AchievementType.LevelsCompleted},
			{AchievementId.LevelComplete90, AchievementType.LevelsCompleted},
			{AchievementId.LevelComplete160, AchievementType.LevelsCompleted},

			{AchievementId.FiveStarLevelsCompleted1, AchievementType.FiveStarLevelsCompleted},
			{AchievementId.FiveStarLevelsCompleted5, AchievementType.FiveStarLevelsCompleted},
			{AchievementId.FiveStarLevelsCompleted20, AchievementType.FiveStarLevelsCompleted},
			{AchievementId.FiveStarLevelsCompleted40, AchievementType.FiveStarLevelsCompleted},
			{AchievementId.FiveStarLevelsCompleted90, AchievementType.FiveStarLevelsCompleted},

			{AchievementId.MoneyEarned10k, AchievementType.MoneyEarned},
			{AchievementId.MoneyEarned25k, AchievementType.MoneyEarned},
			{AchievementId.MoneyEarned100k, AchievementType.MoneyEarned},
			{AchievementId.MoneyEarned500k, AchievementType.MoneyEarned},

			{AchievementId.HardLevelComplete1, AchievementType.HardLevelCompleted},

			{AchievementId.TrailersParked1, AchievementType.TrailersParked},
			{AchievementId.TrailersParked15, AchievementType.TrailersParked},

			{AchievementId.CoinsCollected1, AchievementType.CoinsCollected},
			{AchievementId.CoinsCollected5, AchievementType.CoinsCollected},
			{AchievementId.CoinsCollected25, AchievementType.CoinsCollected},
			{AchievementId.CoinsCollected100, AchievementType.CoinsCollected},

			{AchievementId.Collide100, AchievementType.CollideWithNonMovingCars},

			{AchievementId.Nightlevel1, AchievementType.NightLevelsFinished},
			{AchievementId.Nightlevel5, AchievementType.NightLevelsFinished},
			{AchievementId.Nightlevel10, AchievementType.NightLevelsFinished}
		};

		/// <summary>
		/// Titles are fixed literals that climb in rank within one type, such as First gear through
		/// Fourth gear to Overdrive for the five-star thresholds.
		/// </summary>
		public static Dictionary<AchievementId, string> AchievementIdToTitle = new Dictionary<AchievementId, string>()
		{
			{AchievementId.LevelComplete1, "Rookie"},
			{AchievementId.LevelComplete10, "Licensed"},
			{AchievementId.LevelComplete40, "Master"},
			{AchievementId.LevelComplete90, "Parking maniac"},
			{AchievementId.LevelComplete160, "Parking pro"},

			{AchievementId.FiveStarLevelsCompleted1, "First gear"},
			{AchievementId.FiveStarLevelsCompleted5, "Second gear"},
			{AchievementId.FiveStarLevelsCompleted20, "Third gear"},
			{AchievementId.FiveStarLevelsCompleted40, "Fourth gear"},
			{AchievementId.FiveStarLevelsCompleted90, "Overdrive"},

			{AchievementId.MoneyEarned10k, "Compact"},
			{AchievementId.MoneyEarned25k, "Sedan"},
			{AchievementId.MoneyEarned100k, "Sports"},
			{AchievementId.MoneyEarned500k, "Limousine"},

			{AchievementId.HardLevelComplete1, "No claims bonus"},

			{AchievementId.TrailersParked1, "Bobtail"},
			{AchievementId.TrailersParked15, "Box clever"},

			{AchievementId.CoinsCollected1, "Turn on a dime"},
			{AchievementId.CoinsCollected5, "Buck up"},
			{AchievementId.CoinsCollected25, "Money box"},
			{AchievementId.CoinsCollected100, "Jackpot"},

			{AchievementId.Collide100, "Demolition derby"},

			{AchievementId.Nightlevel1, "Sidelight"},
			{AchievementId.Nightlevel5, "Headlight"},
			{AchievementId.Nightlevel10, "Full beam"}
		};

		/// <summary>
		/// Icon paths are used exactly as written, spaces and capitals included, so renaming an
		/// asset means changing its entry here. File names do not always follow the titles: Sports
		/// uses sport and Limousine uses limo.
		/// </summary>
		public static Dictionary<AchievementId, string> AchievementIdToImage = new Dictionary<AchievementId, string>()
		{
			{AchievementId.LevelComplete1, "common/achievements/rookie"},
			{AchievementId.LevelComplete10, "common/achievements/licensed"},
			{AchievementId.LevelComplete40, "common/achievements/master"},
			{AchievementId.LevelComplete90, "common/achievements/parking Mania"},
			{AchievementId.LevelComplete160, "common/achievements/parking pro"},

			{AchievementId.FiveStarLevelsCompleted1, "common/achievements/1gear"},
			{AchievementId.FiveStarLevelsCompleted5, "common/achievements/2gear"},
			{AchievementId.FiveStarLevelsCompleted20, "common/achievements/3gear"},
			{AchievementId.FiveStarLevelsCompleted40, "common/achievements/4gear"},
			{AchievementId.FiveStarLevelsCompleted90, "common/achievements/overdrive"},

			{AchievementId.MoneyEarned10k, "common/achievements/compact"},
			{AchievementId.MoneyEarned25k, "common/achievements/sedan"},
			{AchievementId.MoneyEarned100k, "common/achievements/sport"},
			{AchievementId.MoneyEarned500k, "common/achievements/limo"},

			{AchievementId.HardLevelComplete1, "common/achievements/noclaims"},

			{AchievementId.TrailersParked1, "common/achievements/bobtail"},
			{AchievementId.TrailersParked15, "common/achievements/box clever"},

			{AchievementId.CoinsCollected1, "common/achievements/Turn on a dime"},
			{AchievementId.CoinsCollected5, "common/achievements/buck up"},
			{AchievementId.CoinsCollected25, "common/achievements/moneybox"},
			{AchievementId.CoinsCollected100, "common/achievements/jackpot"},

			{AchievementId.Collide100, "common/achievements/demolition derby"},

			{AchievementId.Nightlevel1, "common/achievements/sidelight"},
			{AchievementId.Nightlevel5, "common/achievements/headlight"},
			{AchievementId.Nightlevel10, "common/achievements/full beam"}
		};

		/// <summary>
		/// Result texts repeat the thresholds as fixed strings rather than reading
		/// AchievementIdToAchieveNumber, so a changed count must be edited in both places.
		/// MoneyEarned25k reads $25.000 while its number is 25000. HardLevelComplete1 and
		/// TrailersParked1 describe the feat in words instead of by count.
		/// </summary>
		public static Dictionary<AchievementId, string> AchievementIdToResult = new Dictionary<AchievementId, string>()
		{
			{AchievementId.LevelComplete1, "Completed 1 level"},
			{AchievementId.LevelComplete10, "Completed 10 levels"},
			{AchievementId.LevelComplete40, "Completed 40 levels"},
			{AchievementId.LevelComplete90, "Completed 90 levels"},
			{AchievementId.LevelComplete160, "Completed 160 levels"},

			{AchievementId.FiveStarLevelsCompleted1, "Earned 5 stars on 1 level"},
			{AchievementId.FiveStarLevelsCompleted5,"Earned 5 stars on 5 levels"},
			{AchievementId.FiveStarLevelsCompleted20, "Earned 5 stars on 20 levels"},
			{AchievementId.FiveStarLevelsCompleted40, "Earned 5 stars on 40 levels"},
			{AchievementId.FiveStarLevelsCompleted90, "Earned 5 stars on 90 levels"},

			{AchievementId.MoneyEarned10k, "Earned $10.000"},
			{AchievementId.MoneyEarned25k, "Earned $25.000"},
			{AchievementId.MoneyEarned100k, "Earned $100.000"},
			{AchievementId.MoneyEarned500k, "Earned $500.000"},

			{AchievementId.HardLevelComplete1, "Completed a hard level without damaging cars"},


			{AchievementId.TrailersParked1, "Parked a rig"},
			{AchievementId.TrailersParked15, "Parked 15 trailers"},

			{AchievementId.CoinsCollected1, "Collected 1 coin"},
			{AchievementId.CoinsCollected5, "Collected 5 coins"},
			{AchievementId.CoinsCollected25, "Collected 25 coins"},
			{AchievementId.CoinsCollected100, "Collected 100 coins"},

			{AchievementId.Collide100, "Collided with 100 non-moving cars"},

			{AchievementId.Nightlevel1, "Completed a night level"},
			{AchievementId.Nightlevel5, "Completed 5 night levels"},
			{AchievementId.Nightlevel10, "Completed 10 night levels"}
		};

		/// <summary>
		/// Counts needed to earn each id, in the unit of its type: levels, five-star levels, money,
		/// trailers, coins, collisions or night levels. Within each type the counts rise in the
		/// order listed, so MoneyEarned100k needs 100000 and Collide100 needs 100.
		/// </summary>
		public static Dictionary<AchievementId, int> AchievementIdToAchieveNumber = new Dictionary<AchievementId, int>()
		{
			{AchievementId.LevelComplete1, 1},
			{AchievementId.LevelComplete10, 10},
			{AchievementId.LevelComplete40, 40},
			{AchievementId.LevelComplete90, 90},
			{AchievementId.LevelComplete160, 160},

			{AchievementId.FiveStarLevelsCompleted1, 1},
			{AchievementId.FiveStarLevelsCompleted5, 5},
			{AchievementId.FiveStarLevelsCompleted20, 20},
			{AchievementId.FiveStarLevelsCompleted40, 40},
			{AchievementId.FiveStarLevelsCompleted90, 90},

			{AchievementId.MoneyEarned10k, 10000},
			{AchievementId.MoneyEarned25k, 25000},
			{AchievementId.MoneyEarned100k, 100000},
			{AchievementId.MoneyEarned500k, 500000},

			{AchievementId.HardLevelComplete1, 1},

			{AchievementId.TrailersParked1, 1},
			{AchievementId.TrailersParked15, 15},

			{AchievementId.CoinsCollected1, 1},
			{AchievementId.CoinsCollected5, 5},
			{AchievementId.CoinsCollected25, 25},
			{AchievementId.CoinsCollected100, 100},

			{AchievementId.Collide100, 100},

			{AchievementId.Nightlevel1, 1},
			{AchievementId.Nightlevel5, 5},
			{AchievementId.Nightlevel10, 10}
		};

		/// <summary>
		/// An alternative table with the same keys and much lower counts. Every id needs 1 except
		/// CoinsCollected5, which needs 2, and the money ids, which need 100, 250, 500 and 600. The
		/// money counts still rise, so their order is kept. Nothing in this class chooses between
		/// this table and AchievementIdToAchieveNumber; with this one, MoneyEarned500k is reached
		/// at 600 instead of 500000.
		/// </summary>
		public static Dictionary<AchievementId, int> AchievementIdToAchieveNumberFast = new Dictionary<AchievementId, int>()
		{
			{AchievementId.LevelComplete1, 1},
			{AchievementId.LevelComplete10, 1},
			{AchievementId.LevelComplete40, 1},
			{AchievementId.LevelComplete90, 1},
			{AchievementId.LevelComplete160, 1},

			{AchievementId.FiveStarLevelsCompleted1, 1},
			{AchievementId.FiveStarLevelsCompleted5, 1},
			{AchievementId.FiveStarLevelsCompleted20, 1},
			{AchievementId.FiveStarLevelsCompleted40, 1},
			{AchievementId.FiveStarLevelsCompleted90, 1},

			{AchievementId.MoneyEarned10k, 100},
			{AchievementId.MoneyEarned25k, 250},
			{AchievementId.MoneyEarned100k, 500},
			{AchievementId.MoneyEarned500k, 600},

			{AchievementId.HardLevelComplete1, 1},

			{AchievementId.TrailersParked1, 1},
			{AchievementId.TrailersParked15, 1},
			{AchievementId.CoinsCollected1, 1},
			{AchievementId.CoinsCollected5, 2},
			{AchievementId.CoinsCollected25, 1},
			{AchievementId.CoinsCollected100, 1},

			{AchievementId.Collide100, 1},

			{AchievementId.Nightlevel1, 1},
			{AchievementId.Nightlevel5, 1},
			{AchievementId.Nightlevel10, 1}
		};
	}
}
