/*
 * Builds a fixed catalogue of level packs, each covering a range of level numbers, and answers
 * which levels are open and which level comes next. The packs are the level-of-the-day pack,
 * always-open packs, purchasable packs and packs unlocked by level or rank thresholds. Packs open
 * on a store purchase, when a threshold is reached, or through the open-all helpers. Saving and
 * loading are delegated to each pack. Init must run before purchases can open packs.
 */
using System;
using System.Collections.Generic;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;
using ParkingMania.Services.Store;
using Ixrivan.Engine;

namespace ParkingMania.Services.GameContent {
	public class LevelPackService : ISaveable {
		/// <summary>
		/// Holds the same pack objects that LevelPacks holds, so opening a pack through this list
		/// is seen through LevelPacks too.
		/// </summary>
		private List<LevelPackCondition> _packsWithCondition { get; set; }
		private List<LevelPackIAP> _packsInApp { get; set; }
		public List<LevelPack> LevelPacks { get; set; }
		/// <summary>
		/// Positions in LevelPacks, recorded as the constructor adds each purchasable pack;
		/// PurchaseReceived and OnLoad read them.
		/// </summary>
		public int LevelPackIndex_IAP1;
		public int LevelPackIndex_IAP2;
		public int LevelPackIndex_IAP3;

		public delegate void PackOpenedHandler(LevelPack lp);
		/// <summary>
		/// Starts with an empty handler, so PackOpened can be invoked without a null check.
		/// </summary>
		public event PackOpenedHandler PackOpened = delegate { };

		public int MaxLevel {
			get {
				// Relies on the last pack in the list ending highest; with the constructor's order
				// that is lpRanks4, ending at 300.
				return LevelPacks [LevelPacks.Count - 1].LevelLast;
			}
		}

		/// <summary>
		/// If pack 0 is open, the result is 0. Otherwise it starts at 1, adds 1 for each closed
		/// pack and 1 for each completed level of open packs, and stops at the first level without
		/// data or not completed. For example, with pack 0 closed and levels 1–3 done but level 4
		/// not, it returns 4.
		/// </summary>
		public int FirstUnpassedPlateNum {
			get {
				var levelsData = DataService.Instance.Levels;

				if (LevelPacks [0].IsOpened)
					return 0;

				int result = 1;
				foreach (var pack in LevelPacks) {
					// Pack 0 is handled by the check above, so it is skipped here.
					if (pack == LevelPacks [0]) continue;
					if (!pack.IsOpened) {
						result++;
						continue;
					}
						for (var i = pack.LevelFirst; i <= pack.LevelLast; i++) {
							var level = levelsData [i];
							if (level != null && level.IsCompleted)
								result++;
							else
								return result;
						}
				}
				return result;
			}
		}

		/// <summary>
		/// Walks the open packs after pack 0 in list order and returns the first level number that
		/// has no data or is not completed.
		/// </summary>
		public int FirstUnpassedLevel {
			get {			
				var levelsData = DataService.Instance.Levels;

				foreach (var pack in GCS.LevelPackService.LevelPacks) {
					if (pack == LevelPacks [0]) continue;
					if (!pack.IsOpened) continue;

					for (var i = pack.LevelFirst; i <= pack.LevelLast; i++) {
						var level = levelsData [i];
						if (level == null)
							return i;
						if (!level.IsCompleted)
							return i;
					}
				}
				// Every level in the open packs is completed, so the choice falls back to the
				// level after the current one.
				return FindNextLevel();		

			}
		}

		/// <summary>
		/// The order of LevelPacks matters: the level-of-the-day pack goes first, and the remaining
		/// ranges follow in ascending order from 1 to 300. FindNextLevel, IsLevelOpened and
		/// MaxLevel all depend on that order.
		/// </summary>
		public LevelPackService() {
			_packsInApp = new List<LevelPackIAP>();
			_packsWithCondition = new List<LevelPackCondition>();
			LevelPacks = new List<LevelPack>();

			// Sits at index 0, which the FirstUnpassed properties treat specially.
			var LOTD = new LevelPackLevelOfTheDay("lpLOTD", "menu/level_of_the_day_icon");

			// Purchasable ranges are 61–110, 111–160 and 171–220, each tied to a store product and
			// starting closed.
			var LevelPackIAP1 = new LevelPackIAP("lpIAP1", ProductId.LevelPack1, 61, 110, false, "menu/shop_icon_levelpack1", 1);
			var LevelPackIAP2 = new LevelPackIAP("lpIAP2", ProductId.LevelPack2, 111, 160, false, "menu/shop_icon_levelpack2", 2);
			var LevelPackIAP3 = new LevelPackIAP("lpIAP3", ProductId.LevelPack3, 171, 220, false, "menu/shop_icon_levelpack3", 3);

			_packsInApp.Add(LevelPackIAP1);
			_packsInApp.Add(LevelPackIAP2);
			_packsInApp.Add(LevelPackIAP3);

			// Level-count packs cover 231–280 in blocks of five, needing 10, 20 … 100 completed
			// levels.
			var LevelLevelPackCondition1 = new LevelPackCondition("lpLevels1", LevelPackCondition.ConditionType.Levels, 10, 231, 235, false, "menu/icon_lock");
			var LevelLevelPackCondition2 = new LevelPackCondition("lpLevels2", LevelPackCondition.ConditionType.Levels, 20, 236, 240, false, "menu/icon_lock");
			var LevelLevelPackCondition3 = new LevelPackCondition("lpLevels3", LevelPackCondition.ConditionType.Levels, 30, 241, 245, false, "menu/icon_lock");
			var LevelLevelPackCondition4 = new LevelPackCondition("lpLevels4", LevelPackCondition.ConditionType.Levels, 40, 246, 250, false, "menu/icon_lock");
			var LevelLevelPackCondition5 = new LevelPackCondition("lpLevels5", LevelPackCondition.ConditionType.Levels, 50, 251, 255, false, "menu/icon_lock");
			var LevelLevelPackCondition6 = new LevelPackCondition("lpLevels6", LevelPackCondition.ConditionType.Levels, 60, 256, 260, false, "menu/icon_lock");
			var LevelLevelPackCondition7 = new LevelPackCondition("lpLevels7", LevelPackCondition.ConditionType.Levels, 70, 261, 265, false, "menu/icon_lock");
			var LevelLevelPackCondition8 = new LevelPackCondition("lpLevels8", LevelPackCondition.ConditionType.Levels, 80, 266, 270, false, "menu/icon_lock");
			var LevelLevelPackCondition9 = new LevelPackCondition("lpLevels9", LevelPackCondition.ConditionType.Levels, 90, 271, 275, false, "menu/icon_lock");
			var LevelLevelPackCondition10 = new LevelPackCondition("lpLevels10", LevelPackCondition.ConditionType.Levels, 100, 276, 280, false, "menu/icon_lock");

			_packsWithCondition.Add(LevelLevelPackCondition1);
			_packsWithCondition.Add(LevelLevelPackCondition2);
			_packsWithCondition.Add(LevelLevelPackCondition3);
			_packsWithCondition.Add(LevelLevelPackCondition4);
			_packsWithCondition.Add(LevelLevelPackCondition5);
			_packsWithCondition.Add(LevelLevelPackCondition6);
			_packsWithCondition.Add(LevelLevelPackCondition7);
			_packsWithCondition.Add(LevelLevelPackCondition8);
			_packsWithCondition.Add(LevelLevelPackCondition9);
			_packsWithCondition.Add(LevelLevelPackCondition10);

			// Rank packs cover 281–300 and need ranks 5 to 8.
			var RankLevelPackCondition1 = new LevelPackCondition("lpRanks1", LevelPackCondition.ConditionType.Ranks, 5, 281, 285, false, "menu/icon_lock");
			var RankLevelPackCondition2 = new LevelPackCondition("lpRanks2", LevelPackCondition.ConditionType.Ranks, 6, 286, 290, false, "menu/icon_lock");
			var RankLevelPackCondition3 = new LevelPackCondition("lpRanks3", LevelPackCondition.ConditionType.Ranks, 7, 291, 295, false, "menu/icon_lock");
			var RankLevelPackCondition4 = new LevelPackCondition("lpRanks4", LevelPackCondition.ConditionType.Ranks, 8, 296, 300, false, "menu/icon_lock");

			_packsWithCondition.Add(RankLevelPackCondition1);
			_packsWithCondition.Add(RankLevelPackCondition2);
			_packsWithCondition.Add(RankLevelPackCondition3);
			_packsWithCondition.Add(RankLevelPackCondition4);

			// Always-open ranges fill the gaps: 1–60, 161–170 and 221–230.
			var LevelPackAlwaysOpen0 = new LevelPackAlwaysOpen("lpOpen1", 1, 60);
			var LevelPackAlwaysOpen1 = new LevelPackAlwaysOpen("lpOpen2", 161, 170);
			var LevelPackAlwaysOpen2 = new LevelPackAlwaysOpen("lpOpen3", 221, 230);

			LevelPacks.Add(LOTD);
			LevelPacks.Add(LevelPackAlwaysOpen0);
			// Each index is taken straight after its Add, so it equals that pack's position.
			LevelPacks.Add(LevelPackIAP1); LevelPackIndex_IAP1 = LevelPacks.Count - 1;
			LevelPacks.Add(LevelPackIAP2); LevelPackIndex_IAP2 = LevelPacks.Count - 1;
			LevelPacks.Add(LevelPackAlwaysOpen1);
			LevelPacks.Add(LevelPackIAP3); LevelPackIndex_IAP3 = LevelPacks.Count - 1;
			LevelPacks.Add(LevelPackAlwaysOpen2);

			LevelPacks.Add(LevelLevelPackCondition1);
			LevelPacks.Add(LevelLevelPackCondition2);
			LevelPacks.Add(LevelLevelPackCondition3);
			LevelPacks.Add(LevelLevelPackCondition4);
			LevelPacks.Add(LevelLevelPackCondition5);
			LevelPacks.Add(LevelLevelPackCondition6);
			LevelPacks.Add(LevelLevelPackCondition7);
			LevelPacks.Add(LevelLevelPackCondition8);
			LevelPacks.Add(LevelLevelPackCondition9);
			LevelPacks.Add(LevelLevelPackCondition10);

			LevelPacks.Add(RankLevelPackCondition1);
			LevelPacks.Add(RankLevelPackCondition2);
			LevelPacks.Add(RankLevelPackCondition3);
			LevelPacks.Add(RankLevelPackCondition4);
		}

		/// <summary>
		/// Subscribes to store purchases; each call adds another subscription.
		/// </summary>
		public void Init() {
			StoreService.Instance.PurchaseReceived += PurchaseReceived;
		}

		/// <summary>
		/// Opens only closed packs of the given type whose threshold totalNum reaches, and raises
		/// PackOpened once for each. For example, a Levels total of 25 opens lpLevels1 and
		/// lpLevels2 if they are still closed.
		/// </summary>
		public void CheckPacksWithCondition(LevelPackCondition.ConditionType type, int totalNum) {
			foreach (var pack in _packsWithCondition) {
				if (pack.IsOpened) continue;
				if (pack.Type != type) continue;
				if (totalNum < pack.NumToOpen) continue;

				pack.IsOpened = true;
				PackOpened(pack);
			}
		}

		/// <summary>
		/// Recomputes the state both ways without raising events, so it can also close packs. For
		/// example, a Levels total of 25 leaves lpLevels3 through lpLevels10 closed.
		/// </summary>
		public void RefreshPacksWithCondition(LevelPackCondition.ConditionType type, int totalNum) {
			foreach (var pack in _packsWithCondition) {
				if (pack.Type != type)
					continue;

				if (totalNum >= pack.NumToOpen)
					pack.IsOpened = true;
				else
					pack.IsOpened = false;
			}
		}

		/// <summary>
		/// Starts from the current level plus one and finds the first pack in list order whose
		/// LevelLast reaches it (index 0 if none does). It then walks forward through the packs.
		/// </summary>
		public int FindNextLevel() {
			int level = DataService.Instance.CurrentLevel + 1;		
			int packIndex = 0;

			foreach (var pack in LevelPacks) {
				if (level <= pack.LevelLast) {
					packIndex = LevelPacks.IndexOf(pack);
					break;
				}
			}
			var currentPack = LevelPacks [packIndex];
			// Returns the level if it lies within the current pack's end and that pack is open.
			// Otherwise it moves to the next pack's first level. For example, at lpIAP1 with level
			// 61 and that pack closed, it tries 111 in lpIAP2, then 161 in lpOpen2.
			while (true) {	
				if (level <= currentPack.LevelLast && currentPack.IsOpened)
					return level;
				if (++packIndex == LevelPacks.Count)
					break;

				currentPack = LevelPacks [packIndex];
				level = currentPack.LevelFirst;	
			}
			// Every remaining pack was closed or passed, so play wraps to level 1.
			return 1;
		}

		#region ISaveable implementation

		public void OnSave(ISaver saverLocal, ISaver saverServer) {
			foreach (var pack in LevelPacks) {
				pack.OnSave(saverLocal, saverServer);			
			}
		}

		public void OnLoad(ILoader loader) {
			foreach (var pack in LevelPacks) {
				pack.OnLoad(loader);
			}
			// Applied after the packs load, so a paid build always has the first purchasable pack
			// open, whatever was saved.
			if (Version.IsPaid)
				LevelPacks [LevelPackIndex_IAP1].IsOpened = true;
		}

		#endregion

		/// <summary>
		/// Maps a purchased product to its pack through the recorded indices; any other product is
		/// ignored.
		/// </summary>
		private void PurchaseReceived(ProductId id) {
			switch (id) {
			default:
				break;
			case ProductId.LevelPack1:
				LevelPacks [LevelPackIndex_IAP1].IsOpened = true;
				break;
			case ProductId.LevelPack2:
				LevelPacks [LevelPackIndex_IAP2].IsOpened = true;
				break;
			case ProductId.LevelPack3:
				LevelPacks [LevelPackIndex_IAP3].IsOpened = true;
				break;
			}
		}

		/// <summary>
		/// Opens only the three purchasable packs and raises no PackOpened event.
		/// </summary>
		public void OpenAllIAPPacks() {
			foreach (var pack in _packsInApp)
				pack.IsOpened = true;
		}
		public void OpenAllPacks() {
			foreach (var pack in LevelPacks) {
				pack.IsOpened = true;
			}
		}
		/// <summary>
		/// The index is a position in LevelPacks; a value out of range throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		public void OpenPack(int index) {
			LevelPacks [index].IsOpened = true;
		}
		/// <summary>
		/// The first pack in list order whose range contains the level decides; a level outside
		/// every range counts as closed.
		/// </summary>
		public bool IsLevelOpened(int levelNum) {
			foreach (var pack in LevelPacks) {
				if (levelNum >= pack.LevelFirst && levelNum <= pack.LevelLast)
					return pack.IsOpened;
			}
			return false;
		}
	}
}
