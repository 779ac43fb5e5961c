#if SUPERSONIC || XMN || MEEIA || TESTVERSIONXMN || TESTVERSIONMEEIA || __ANDROID__
using System.Collections.Generic;
using ParkingMania.Services.Data;
using static ParkingMania.Services.GameContent.GCS;
using ParkingMania.Services.Store;

namespace ParkingMania.Services
{
	public static class FuseEvents
	{
		/**
		 * Level specific event logging
		 **/
		public static void RegisterSPLevelComplete(int levelNumber, int coinsAwarded, bool isSuccess, int coinBonusNumCollected, int starsEarned, int coinsSpent)
		{
			if (!Fuse.Instance.IsInited)
			{
				return;
			}
			string levelNumber2 = string.Format("{0:000}", levelNumber);
			Dictionary<string, int> dictionary = new Dictionary<string, int>
			{
				{
					"Rank",
					RankService.CurrentRank.RankNum
				},
				{
					"Coins awarded",
					coinsAwarded
				},
				{
					"Coin Balance",
					MoneyService.Instance.CurrentMoney
				},
				{
					"Success",
					isSuccess ? 1 : 0
				},
				{
					"Magnifying Glass",
					DataService.Instance.Store.MagnifyingGlassBought ? 1 : 0
				},
				{
					"Golden Car",
					DataService.Instance.Store.GoldenCarBought ? 1 : 0
				},
				{
					"Coin Bonus Collected",
					coinBonusNumCollected
				},
				{
					"Stars Earned",
					starsEarned
				},
				{
					"Coins spent",
					coinsSpent
				}
			};
			Fuse.Instance.RegisterEvent("SP Level Complete", "Level Number", levelNumber2, dictionary);
		}

		public static void RegisterIAPCompleted(InApp inApp)
		{
			if (!Fuse.Instance.IsInited)
			{
				return;
			}
			string iAPName = inApp.ShopProductId;
			Dictionary<string, int> dictionary = new Dictionary<string, int>
			{
				{
					"Rank",
					RankService.CurrentRank.RankNum
				},
				{
					"Coin Balance",
					MoneyService.Instance.CurrentMoney
				},
				{
					"Number of Sessions",
					DataService.Instance.GameStats.SessionsNum
				}
			};
			Fuse.Instance.RegisterEvent("IAP Completed", "IAP Name", iAPName, dictionary);
		}

		public static void RegisterCoinSpend(InApp inApp)
		{
			if (!Fuse.Instance.IsInited)
			{
				return;
			}
			string itemPurchased = inApp.ShopProductId;
			Dictionary<string, int> dictionary = new Dictionary<string, int>
			{
				{
					"Rank",
					RankService.CurrentRank.RankNum
				},
				{
					"Coin Balance",
					MoneyService.Instance.CurrentMoney
				},
				{
					"Highest SP level completed",
					DataService.Instance.Levels.HighestCompletedLevelNumber
				}
			};
			Fuse.Instance.RegisterEvent("Coin Spend", "Item purchased", itemPurchased, dictionary);
		}

		public static void RegisterDailyChallengeCompletion(int levelNumber, int coinsAwarded)
		{
			if (!Fuse.Instance.IsInited)
			{
				return;
			}
			string levelNumber2 = string.Format("{0:000}", levelNumber);
			Dictionary<string, int> dictionary = new Dictionary<string, int>
			{
				{
					"Rank",
					RankService.CurrentRank.RankNum
				},
				{
					"Coins awarded",
					coinsAwarded
				},
				{
					"Coin Balance",
					MoneyService.Instance.CurrentMoney
				},
				{
					"Success",
					(coinsAwarded > 0) ? 1 : 0
				}
			};
			Fuse.Instance.RegisterEvent("Daily Challenge Completion", "Challenge Level", levelNumber2, dictionary);
		}
	}
}
#endif
