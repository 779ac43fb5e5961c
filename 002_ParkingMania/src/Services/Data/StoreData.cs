/*
 * Keeps the player's store purchases, the count of bought extra lives and the coin pack product
 * ids, and persists them through the save-game interfaces. Life costs start at int.MaxValue, so no
 * life is affordable until Init subscribes to game config changes and applies the current config
 * at once. Each config change may switch coin pack slots to alternate products. Purchase flags go
 * to the local saver and the lives count goes to the server saver, and OnLoad must read the same
 * keys that OnSave writes.
 */
using static ParkingMania.Services.GameContent.GCS;
using ParkingMania.Services.SaveGame;
using ParkingMania.Services.Store;
using System;
using System.Collections.Generic;

namespace ParkingMania.Services.Data
{
	public class StoreData : ISaveable
	{
		public bool RemoveAdsBought;

		public bool GoldenCarBought;

		public bool DoubleCoinsBought;

		public bool MagnifyingGlassBought;

		public bool IsStarterPackBought;

		public int CoinsMultiplier;

		public static bool IsForcedHoliday;

		/// <summary>
		/// Holds four slots that CoinPack1 to CoinPack4 read by index; the config handler may
		/// replace each slot with its alternate product.
		/// </summary>
		private List<ProductId> _coinpackInAppsIds;

		private int _livesBought;

		private int _life1Cost;

		private int _life2Cost;

		private int _life3Cost;

		public ProductId CoinPack1
		{
			get
			{
				return this._coinpackInAppsIds[0];
			}
		}

		public ProductId CoinPack2
		{
			get
			{
				return this._coinpackInAppsIds[1];
			}
		}

		public ProductId CoinPack3
		{
			get
			{
				return this._coinpackInAppsIds[2];
			}
		}

		public ProductId CoinPack4
		{
			get
			{
				return this._coinpackInAppsIds[3];
			}
		}

		public IEnumerable<ProductId> CoinpackInAppsIds
		{
			get
			{
				// Hands out the live list, so callers see later slot switches.
				return this._coinpackInAppsIds;
			}
		}

		public bool IsSpecialOfferEnabled
		{
			get
			{
				// Starts true so that a forced holiday counts as a weekend; otherwise only
				// Saturday or Sunday keeps it true.
				bool isWeekend = true;
				if (!StoreData.IsForcedHoliday)
				{
					DateTime date = DateTime.Today;
					if (date.DayOfWeek != DayOfWeek.Saturday)
					{
						date = DateTime.Today;
						isWeekend = (date.DayOfWeek == DayOfWeek.Sunday);
					}
				}
				// The offer needs the weekend, no golden car, and neither the IAP2 nor the IAP3
				// pack opened. On a version that is not paid, the IAP1 pack must also be closed
				// and ads not removed.
				bool goodDay = isWeekend && !this.GoldenCarBought && !LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP2].IsOpened && !LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP3].IsOpened;
				bool goodOtherLevelPacks = true;
				if (!Version.IsPaid)
				{
					goodOtherLevelPacks = (!LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP1].IsOpened && !this.RemoveAdsBought);
				}
				if (goodDay)
				{
					return goodOtherLevelPacks;
				}
				return false;
			}
		}

		public int LivesBought
		{
			get
			{
				return this._livesBought;
			}
			set
			{
				// Clamped to 0..3 to match the three life cost tiers; for example, setting 5
				// stores 3 and setting -1 stores 0.
				if (value > 3)
				{
					value = 3;
				}
				if (value < 0)
				{
					value = 0;
				}
				this._livesBought = value;
			}
		}

		public StoreData()
		{
			this._coinpackInAppsIds = new List<ProductId>
			{
				ProductId.CoinPack1,
				ProductId.CoinPack2,
				ProductId.CoinPack3,
				ProductId.CoinPack4
			};
			// These costs stay unaffordable until the config supplies real values.
			this._life1Cost = int.MaxValue;
			this._life2Cost = int.MaxValue;
			this._life3Cost = int.MaxValue;
			// Fields start from the loader's defaults before Init runs.
			this.OnLoad(SaveGameLoaders.Default);
		}

		public void Init()
		{
			Fuse.Instance.GameConfigChanged += new Action<IDictionary<Fuse.GameConfigParam, string>>(this._OnGameConfigChanged);
			// Applies the config that is already present, because the event fires only on later
			// changes.
			this._OnGameConfigChanged(Fuse.Instance.GameConfig);
		}

		public bool IsLifeBought(int idx)
		{
			// Lives are numbered from 1: with 2 bought, indices 1 and 2 return true and index 3
			// returns false.
			return idx <= this._livesBought;
		}

		public bool IsLifeAvailableToBuy(int idx, int currentMoney)
		{
			// Only the next life in order can be bought, such as index 3 after 2 are bought, and
			// only when the money covers its cost.
			return idx == this._livesBought + 1 && currentMoney >= this.NextLifeCost;
		}

		public int NextLifeCost
		{
			get
			{
				switch (this._livesBought)
				{
				case 0:
					return this._life1Cost;
				case 1:
					return this._life2Cost;
				case 2:
					return this._life3Cost;
				// With all three lives bought there is no next life, so the cost is 0.
				default:
					return 0;
				}
			}
		}

		public void OnSave(ISaver saverLocal, ISaver saverServer)
		{
			saverLocal.SaveItem("store.adsStopped", this.RemoveAdsBought);
			saverLocal.SaveItem("store.goldenCar", this.GoldenCarBought);
			saverLocal.SaveItem("store.doubleCoins", this.DoubleCoinsBought);
			saverLocal.SaveItem("store.magnifyingGlass", this.MagnifyingGlassBought);
			saverLocal.SaveItem("store.starterPack", this.IsStarterPackBought);
			saverLocal.SaveItem("store.coinsMult", this.CoinsMultiplier);
			// Only the count of lives bought goes to the server saver.
			saverServer.SaveItem("store.livesBought", this.LivesBought);
		}

		public void OnLoad(ILoader loader)
		{
			loader.LoadItem("store.adsStopped", out this.RemoveAdsBought, false);
			loader.LoadItem("store.goldenCar", out this.GoldenCarBought, false);
			loader.LoadItem("store.doubleCoins", out this.DoubleCoinsBought, false);
			loader.LoadItem("store.magnifyingGlass", out this.MagnifyingGlassBought, false);
			loader.LoadItem("store.starterPack", out this.IsStarterPackBought, false);
			loader.LoadItem("store.coinsMult", out this.CoinsMultiplier, 1);
			// The value is written straight to the field, so the LivesBought clamp is not applied
			// to loaded values.
			loader.LoadItem("store.livesBought", out this._livesBought, 0);
		}

		private void _OnGameConfigChanged(IDictionary<Fuse.GameConfigParam, string> config)
		{
			// A value that fails to parse leaves the cost at 0, because TryParse sets its out
			// argument to zero on failure.
			int.TryParse(config[Fuse.GameConfigParam.purchase_cost_extralife_permanent1], out this._life1Cost);
			int.TryParse(config[Fuse.GameConfigParam.purchase_cost_extralife_permanent2], out this._life2Cost);
			int.TryParse(config[Fuse.GameConfigParam.purchase_cost_extralife_permanent3], out this._life3Cost);
			// A slot switches only if the store knows the alternate product. The config value must
			// parse to 1 to pick the alternate; any other value picks the original. When the
			// alternate is unknown, the slot keeps its current id.
			if (StoreService.Instance.GetInAppById(ProductId.CoinPack1Alt) != null)
			{
				int useAlt;
				int.TryParse(config[Fuse.GameConfigParam.iap_com_zalrizo_coinpack1alt], out useAlt);
				this._coinpackInAppsIds[0] = ((useAlt == 1) ? ProductId.CoinPack1Alt : ProductId.CoinPack1);
			}
			if (StoreService.Instance.GetInAppById(ProductId.CoinPack2Alt) != null)
			{
				int useAlt;
				int.TryParse(config[Fuse.GameConfigParam.iap_com_zalrizo_coinpack2alt], out useAlt);
				this._coinpackInAppsIds[1] = ((useAlt == 1) ? ProductId.CoinPack2Alt : ProductId.CoinPack2);
			}
			if (StoreService.Instance.GetInAppById(ProductId.CoinPack3Alt) != null)
			{
				int useAlt;
				int.TryParse(config[Fuse.GameConfigParam.iap_com_zalrizo_coinpack3alt], out useAlt);
				this._coinpackInAppsIds[2] = ((useAlt == 1) ? ProductId.CoinPack3Alt : ProductId.CoinPack3);
			}
			if (StoreService.Instance.GetInAppById(ProductId.CoinPack4Alt) != null)
			{
				int useAlt;
				int.TryParse(config[Fuse.GameConfigParam.iap_com_zalrizo_coinpack4alt], out useAlt);
				this._coinpackInAppsIds[3] = ((useAlt == 1) ? ProductId.CoinPack4Alt : ProductId.CoinPack4);
			}
		}
	}
}
