/*
 * Coordinates saving and loading of game state for a set of ISaveable objects through one shared
 * singleton. Saving runs every saveable against two proxies that both write into a single JSON
 * saver. The proxies' callbacks track whether the current write belongs to the local or the server
 * section, and they tell ProfileManager where a server block begins and ends. Loading tries JSON
 * files first. If none loads, it falls back to a binary save that is written straight into the
 * data services; otherwise saveables are fed from a combined, primary-only or default loader. Save
 * refuses to run until a load has been attempted.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Diagnostics;
using ParkingMania.Services.Data;
using static Ixrivan.Engine.Tools.FileStorage;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Profiles;

namespace ParkingMania.Services.SaveGame
{
    using static ParkingMania.Services.GameContent.GCS;

    public class SaveGameService
    {
        /// <summary>
        /// Records which proxy received the most recent item write during Save. It is None outside
        /// a save, so proxy callbacks then change nothing.
        /// </summary>
        private enum SaveMode
        {
            Local,
            Server,
            None
        }

        private static readonly SaveGameService _instance = new SaveGameService();

        /// <summary>
        /// The one underlying JSON saver. Both proxies forward into it, so local and server items
        /// end up in the same output that SaveToStorage writes.
        /// </summary>
        private ISaver _saver;
        private ISaver _saverLocal;
        private ISaver _saverServer;
        private SaveMode _saveMode;
        /// <summary>
        /// Set by Load even when loading is disabled. Save returns early while it is false, so a
        /// save never runs before a load has at least been attempted.
        /// </summary>
        private bool _didTryLoad = false;


        public static SaveGameService Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// True after Load finishes, whether the data came from JSON, binary or defaults. It stays
        /// false if loading is disabled, and LoadWithCustomServerLoader does not touch it.
        /// </summary>
        public bool IsLoaded { get; private set; }


        private SaveGameService()
        {
            _saver = new SaveGameJsonSaver();

            _saverLocal = new SaverProxy(_saver, _OnSaveItemOperationLocal);
            _saverServer = new SaverProxy(_saver, _OnSaveItemOperationServer);
        }


        public void Save(IEnumerable<ISaveable> saveables, string reason)
        {

            if (!_didTryLoad)
            {
                Trace.WriteLine("SaveGameService.Save, can not save because never tried to load");
                return;
            }

            if (DebugDefines.IS_SAVEGAME_SAVING_DISABLED)
            {
                Trace.WriteLine("SaveGameService.Save, DISABLED");
                return;
            }


            Trace.WriteLine("SaveGameService.Save, reason: " + reason);

            ISaver localSaver = _saver;

            // Each save starts in Local mode. The first write through the server proxy then
            // triggers BeginSavingServerProfile, and a later local write triggers
            // EndSavingServerProfile.
            _saveMode = SaveMode.Local;

            foreach (ISaveable saveable in saveables)
            {
                saveable.OnSave(_saverLocal, _saverServer);
            }

            // Written once after all saveables have run. The mode is reset to None afterwards, so
            // proxy writes outside Save do not call into ProfileManager.
            localSaver.SaveToStorage();

            _saveMode = SaveMode.None;
        }

        public void Load(IEnumerable<ISaveable> saveables)
        {
            _didTryLoad = true;

            if (DebugDefines.IS_SAVEGAME_LOADING_DISABLED)
            {
                Trace.WriteLine("SaveGameService.Load, DISABLED");
                return;
            }

            Trace.WriteLine("SaveGameService.Load");

            // will modify profile based on savegame

            bool loadedFromBinary;
            // loadedFromBinary is true only when neither JSON file loaded and the binary save was
            // read.
            ILoader primaryLoader = CreateLoader(out loadedFromBinary);
            // TryLoadBinary has already applied a binary save directly to the data services, so in
            // that case the saveables are not loaded at all.
            if (!loadedFromBinary)
            {
                ILoader secondaryLoader = ProfileManager.Instance.CreateServerProfileLoader(primaryLoader);
                _Load(saveables, primaryLoader, secondaryLoader);
            }
            IsLoaded = true;
        }

        public void LoadWithCustomServerLoader(IEnumerable<ISaveable> saveables, ILoader serverProfileLoader)
        {
            Trace.WriteLine("SaveGameService.LoadWithCustomServerLoader");

            // will modify profile based on savegame

            bool loadedFromBinary;
            // Unlike Load, this neither marks a load as attempted nor sets IsLoaded. It also
            // ignores loadedFromBinary, so the saveables run even when the binary save was
            // applied.
            ILoader primaryLoader = CreateLoader(out loadedFromBinary);

            _Load(saveables, primaryLoader, serverProfileLoader);
        }

        private void _Load(IEnumerable<ISaveable> saveables, ILoader primaryLoader, ILoader secondaryLoader)
        {
            ILoader loader;
            // With no primary loader the secondary one is ignored and defaults are used. Example:
            // no JSON files and no binary save give SaveGameDefaultLoader, even if a server loader
            // was passed.
            if (primaryLoader == null)
            {
                Trace.WriteLine("SaveGameService._Load, no savegame to load, using default loader");
                loader = new SaveGameDefaultLoader();
            }
            else if (secondaryLoader == null)
            {
                Trace.WriteLine("SaveGameService._Load, using only primary loader");
                loader = primaryLoader;
            }
            else
            {
                loader = new CombinedLoader(primaryLoader, secondaryLoader);
            }

            foreach (ISaveable saveable in saveables)
            {
                saveable.OnLoad(loader);
            }

            // Called once, on whichever loader was chosen, after every saveable has read its data.
            loader.OnLoadCompleted();
        }

        /// <summary>
        /// Invoked by the local proxy before each local item write. Switching back from Server
        /// closes the server block that was opened on the same saver.
        /// </summary>
        private void _OnSaveItemOperationLocal()
        {
            switch (_saveMode)
            {
                case SaveMode.Local:
                    break;
                case SaveMode.Server:
                    _saveMode = SaveMode.Local;
                    ProfileManager.Instance.EndSavingServerProfile(_saver);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Invoked by the server proxy before each server item write. The first one after a local
        /// write opens a server block; further server writes in a row do nothing.
        /// </summary>
        private void _OnSaveItemOperationServer()
        {
            switch (_saveMode)
            {
                case SaveMode.Local:
                    _saveMode = SaveMode.Server;
                    ProfileManager.Instance.BeginSavingServerProfile(_saver);
                    break;
                case SaveMode.Server:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Tries the newer file name first, then the older one, with the same loader type; the
        /// first that loads wins. Returns null when neither loads, after attempting the binary
        /// save.
        /// </summary>
        private ILoader CreateLoader(out bool loadedFromBinary)
        {
            loadedFromBinary = false;

            {
                var loader = new SaveGameJsonLoader201("201.sav");
                if (loader.LoadFromStorage())
                {
                    return loader;
                }
            }

            {
                var loader = new SaveGameJsonLoader201("200.sav");
                if (loader.LoadFromStorage())
                {
                    return loader;
                }
            }

            loadedFromBinary = TryLoadBinary();
            return null;
        }


        /// <summary>
        /// Reads the binary save from RAM storage or, failing that, from the same relative path
        /// under the user's documents folder. It copies the contents into game stats, store flags,
        /// level packs, the level list and money. Returns false only when no file exists in either
        /// place.
        /// </summary>
        public static bool TryLoadBinary()
        {
            // load from ram storage, then from file storage
            string savegamePath = System.IO.Path.Combine(@"data", @"game.dat");

            Stream savegameStream;
            if (RAMStorage.FileExists(savegamePath))
            {
                savegameStream = RAMStorage.OpenFile(savegamePath, FileMode.Open);
            }
            else
            {
                // load game from saved data
                string docsPath = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
                savegamePath = System.IO.Path.Combine(docsPath, savegamePath);
                if (File.Exists(savegamePath))
                {
                    savegameStream = File.Open(savegamePath, FileMode.Open);
                }
                else
                {
                    Trace.WriteLine("[BIN_SAVE_READER] Binary saves not exist");
                    return false;
                }
            }

            Trace.WriteLine("[BIN_SAVE_READER] Reading binary save");

            // The using block disposes whichever stream was opened.
            using (savegameStream)
            {
                // read
                ParkingManiaBinarySaveReader.ReadMainData(savegameStream, ParkingManiaBinarySaveReader.SaveData.MaxLevelsNum);
                var sd = ParkingManiaBinarySaveReader.SaveData;

                DataService.Instance.GameStats.StaticCarCollisions = (int)sd.carsCollideCount;
                DataService.Instance.GameStats.CoinsCollected = (int)sd.coinsCount;
                DataService.Instance.GameStats.TrailersParked = (int)sd.parkedTrailersCount;

                DataService.Instance.Store.LivesBought = sd.extraLivesNum;
                DataService.Instance.Store.RemoveAdsBought = sd.isAdsStopped;
                DataService.Instance.Store.GoldenCarBought = sd.hasGoldenCar;

                if (sd.hasLevelPack1)
                {
                    LevelPackService.OpenPack(LevelPackService.LevelPackIndex_IAP1);
                }
                if (sd.hasLevelPack2)
                {
                    LevelPackService.OpenPack(LevelPackService.LevelPackIndex_IAP2);
                }
                if (sd.hasLevelPack3)
                {
                    LevelPackService.OpenPack(LevelPackService.LevelPackIndex_IAP3);
                }

                LevelsData levelsData = DataService.Instance.Levels;
                // The level list is rebuilt from scratch, so any levels already present are
                // discarded.
                levelsData.Clear();

                List<LevelPack> lps = LevelPackService.LevelPacks;
                var levels = new List<LevelData>();
                // Covers every level up to the last pack's LevelLast, numbered from 1. Example:
                // LevelLast 120 with 90 star entries gives levels 1 to 90 from the save, and 91 to
                // 120 with zero stars and no medal. levelMedal is indexed in step with levelStars.
                for (int i = 0; i < lps[lps.Count - 1].LevelLast; i++)
                {
                    if (i < sd.levelStars.Length)
                    {
                        levels.Add(new LevelData(i + 1, (int)sd.levelStars[i], sd.levelMedal[i]));
                    }
                    else
                    {
                        levels.Add(new LevelData(i + 1, 0, false));
                    }
                }
                levelsData.AddMultipleLevels(levels);

                DataService.Instance.GameStats.LevelsCompleted = DataService.Instance.Levels.CompletedLevelsNumber;
                DataService.Instance.GameStats.LevelsPlayed = DataService.Instance.Levels.CompletedLevelsNumber;

                int money = 0;
                // Money is the sum of the per-level money entries and is added to the current
                // balance.
                for (int i = 0; i < sd.levelMoney.Length; i++)
                {
                    money += (int)sd.levelMoney[i];
                }
                MoneyService.Instance.IncMoney(money);

                int costs = 0;
                // Gives the cumulative price of the extra lives bought: the i-th life costs
                // costPerLife[i], so the table covers up to three lives. Example: 2 lives cost
                // 300000. With 120000 earned, Math.Min subtracts 120000 and the net change is
                // zero, so this step never lowers the balance below what it was before IncMoney.
                int[] costPerLife = new[] { 50000, 250000, 500000 };
                for (int i = 0; i < sd.extraLivesNum; i++)
                {
                    costs += costPerLife[i];
                }
                MoneyService.Instance.DecMoney(Math.Min(money, costs));

                Trace.WriteLine("[BIN_SAVE_READER] Binary data was read succesfully");
            }

            return true;
        }
    }
}
