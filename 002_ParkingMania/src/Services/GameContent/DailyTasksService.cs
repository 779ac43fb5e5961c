/*
 * Owns the player's list of daily tasks: it generates them once per calendar day, saves and loads
 * them, and routes game events to them. Each game event (car parked, level completed, coins
 * collected, lives bought, booster bought) is wrapped in a visitor, and `_Accept` applies that
 * visitor to every current task. Visitors that track progress raise `TaskProgressed`, which is
 * forwarded as `DailyTaskProgressed`. The menu-input visitor turns a tapped task into `StartLevel`
 * or `OpenMenu` events. The constructor loads the saved state, and `Init` must be called
 * afterwards to hook the menu events and read level statistics that the `GetLevelNum` helpers
 * depend on.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ParkingMania.Services.Data;
using ParkingMania.Services.SaveGame;
using ParkingMania.States.Game;
using ParkingMania.Utils;

namespace ParkingMania.Services.GameContent
{
    public class DailyTasksService : ISaveable, IDisposable
    {

        public List<DailyTask> DailyTasks { get; private set; }
        /// <summary>
        /// True only once every task, including the final "complete all dailies" task, has been
        /// removed through `CompleteDailyTask`.
        /// </summary>
        public bool IsDailyTasksCompleted { get { return DailyTasks.Count == 0; } }
        public bool IsAnyDailyTaskCompleted { get { return DailyTasks.Count(dt => dt.IsDone) != 0; } }

        /// <summary>
        /// Every event starts with an empty delegate, so raising one needs no null check even when
        /// no one has subscribed.
        /// </summary>
        public event Action DailyTasksGenerated = delegate { };
        public event Action<int> StartLevel = delegate { };
        public event Action<string> OpenMenu = delegate { };
        public event Action<DailyTask> DailyTaskProgressed = delegate { };

        /// <summary>
        /// The pool that daily tasks are drawn from. It is rebuilt before each generation so that
        /// the level numbers it picks are chosen again.
        /// </summary>
        private List<DailyTask> _dailyTasksHeap;
        /// <summary>
        /// Stored as midnight of the day the tasks were generated. `Generate` compares against it.
        /// </summary>
        private DateTime _lastGenerationTime;
        private DailyTasksVisitorMenuInput _menuInputHandler;
        private DailyTasksVisitorCarParked _visitorCarParked;
        private DailyTasksVisitorCoinsCollected _visitorCoinsCollected;
        private DailyTasksVisitorLivesBought _visitorLivesBought;
        private DailyTasksStats _dailyTasksStats;

        /// <summary>
        /// Uses the local date from `DateTime.Today`.
        /// </summary>
        private bool _IsWeekend
        {
            get { return DateTime.Today.DayOfWeek == DayOfWeek.Saturday || DateTime.Today.DayOfWeek == DayOfWeek.Sunday; }
        }

        /// <summary>
        /// Read from the game config each time it is used, with a separate count for weekends.
        /// </summary>
        private int _DailyTasksMaxCount
        {
            get { return _IsWeekend ? GameConfig.GetInt(GameConfigParam.dt_count_we) : GameConfig.GetInt(GameConfigParam.dt_count); }
        }

        public DailyTasksService()
        {
            DailyTasks = new List<DailyTask>();
            _dailyTasksHeap = new List<DailyTask>();
            // The pool is filled before `OnLoad` runs, although loaded tasks are built from their
            // saved type and do not come from the pool.
            _InitDailyTasksHeap();

            _menuInputHandler = new DailyTasksVisitorMenuInput();
            _visitorCarParked = new DailyTasksVisitorCarParked();
            _visitorCarParked.TaskProgressed += _OnTaskProgressed;
            _visitorCoinsCollected = new DailyTasksVisitorCoinsCollected();
            _visitorCoinsCollected.TaskProgressed += _OnTaskProgressed;
            _visitorLivesBought = new DailyTasksVisitorLivesBought();
            _visitorLivesBought.TaskProgressed += _OnTaskProgressed;

            // Saved tasks are restored right away, so the list can be filled before `Init` is
            // called.
            OnLoad(SaveGameLoaders.Default);

            // Created after `OnLoad`, and empty until `Init` reads the statistics file.
            _dailyTasksStats = new DailyTasksStats();
        }

        /// <summary>
        /// Must run after construction: it subscribes to the menu-input visitor and loads the car
        /// and level statistics used by the `GetLevelNum` helpers.
        /// </summary>
        public void Init()
        {
            _menuInputHandler.OpenMenu += _OnShouldMenuOpened;
            _menuInputHandler.StartLevel += _OnShouldStartLevel;
            _dailyTasksStats.Init();
        }

        /// <summary>
        /// Replaces the current tasks with the whole pool plus the final task, so every task type
        /// can be tried at once.
        /// </summary>
        public void DebugDailyTasks()
        {
            _InitDailyTasksHeap();
            DailyTasks.Clear();
            DailyTasks.AddRange(_dailyTasksHeap);
            _AddLastDailyTask();
            DailyTasksGenerated();
        }

        public void GenerateDebugDailyTasks()
        {
            _GenerateDailies();
        }

        /// <summary>
        /// Fills the pool with 25 fixed entries. Level-based tasks get their level from
        /// `GetRandomOpenLevelNum(30)` at build time. The pool contains no plane-trailer or
        /// buy-lives task.
        /// </summary>
        private void _InitDailyTasksHeap()
        {
            _dailyTasksHeap.Clear();
            int levelsNumberMin = 30;

            _dailyTasksHeap.Add(new DailyTaskLOTD(1));
            _dailyTasksHeap.Add(new DailyTaskCompleteLevel(GCS.LevelsService.GetRandomOpenLevelNum(levelsNumberMin), 1));
            _dailyTasksHeap.Add(new DailyTaskEarnMedal(GCS.LevelsService.GetRandomOpenLevelNum(levelsNumberMin), 4));
            _dailyTasksHeap.Add(new DailyTaskCompleteNumLevels(4, 3));
            _dailyTasksHeap.Add(new DailyTaskCompleteLevelUsingHandling(DailyTaskCompleteLevelUsingHandling.eHandlingType.Accelerometer, 2));
            _dailyTasksHeap.Add(new DailyTaskCompleteLevelUsingHandling(DailyTaskCompleteLevelUsingHandling.eHandlingType.ManualTransmission, 3));
            _dailyTasksHeap.Add(new DailyTaskCompleteLevelUsingHandling(DailyTaskCompleteLevelUsingHandling.eHandlingType.RotatingWheel, 2));
            _dailyTasksHeap.Add(new DailyTaskOpenBooster(BoosterType.Any, 2));
            _dailyTasksHeap.Add(new DailyTaskExchangeCoins(30000, 1));
            _dailyTasksHeap.Add(new DailyTaskExchangeCoins(60000, 4));

            _dailyTasksHeap.Add(new DailyTaskParkSubType(CarSubType.Bus, 2));
            _dailyTasksHeap.Add(new DailyTaskParkSubType(CarSubType.Mini, 3));
            _dailyTasksHeap.Add(new DailyTaskParkSubType(CarSubType.Offroad, 3));
            _dailyTasksHeap.Add(new DailyTaskParkSubType(CarSubType.Racing, 3));
            _dailyTasksHeap.Add(new DailyTaskParkSubType(CarSubType.Truck, 4));

            _dailyTasksHeap.Add(new DailyTaskParkColor(CarColor.Blue, 2));
            _dailyTasksHeap.Add(new DailyTaskParkColor(CarColor.Green, 2));
            _dailyTasksHeap.Add(new DailyTaskParkColor(CarColor.Orange, 2));
            _dailyTasksHeap.Add(new DailyTaskParkColor(CarColor.Purple, 2));
            _dailyTasksHeap.Add(new DailyTaskParkColor(CarColor.Red, 2));
            _dailyTasksHeap.Add(new DailyTaskParkColor(CarColor.White, 2));
            _dailyTasksHeap.Add(new DailyTaskParkColor(CarColor.Yellow, 2));

            _dailyTasksHeap.Add(new DailyTaskParkTrailers(1, 1));
            _dailyTasksHeap.Add(new DailyTaskParkTrailers(3, 1));

            _dailyTasksHeap.Add(new DailyTaskCollectCoins(12, 2));
        }

        /// <summary>
        /// Draws random entries from the pool until `maxTasks` different ones are chosen, retrying
        /// whenever it hits a task already in the list. The pool must hold at least `maxTasks`
        /// entries for the loop to finish. The "complete all dailies" task is then appended, so the
        /// list ends with `maxTasks + 1` entries.
        /// </summary>
        private void _InitDailyTasks()
        {
            DailyTasks.Clear();
            int maxTasks = _DailyTasksMaxCount;

            int taskCount = 0;
            while (taskCount < maxTasks)
            {
                DailyTask dailyTask = _dailyTasksHeap[(Rand.Next(_dailyTasksHeap.Count))];
                if (!DailyTasks.Contains(dailyTask))
                {
                    DailyTasks.Add(dailyTask);
                    taskCount++;
                }
            }

            _AddLastDailyTask();
        }

        /// <summary>
        /// Regenerates only when at least a full day has passed since the stored midnight. Example:
        /// tasks made at 15:00 store midnight of that day. At 23:00 the same day the difference is
        /// 23 hours, so `Days` is 0 and nothing happens. At 00:30 the next day it is 24.5 hours, so
        /// `Days` is 1 and new tasks are made. A fresh save loads `DateTime.MinValue`, so the first
        /// call always generates.
        /// </summary>
        public void Generate()
        {
            DateTime curTime = DateTime.Now;
            if ((curTime - _lastGenerationTime).Days <= 0) // current time less, but equal days different
                return;

            // The time part is dropped so the next day's tasks appear right after midnight rather
            // than 24 hours after the last generation.
            _lastGenerationTime = new DateTime(curTime.Year, curTime.Month, curTime.Day);
            _GenerateDailies();
        }

        /// <summary>
        /// Rebuilds the pool, draws new tasks and tells listeners the list changed. It skips the
        /// date check, which is why the debug path calls it directly.
        /// </summary>
        private void _GenerateDailies()
        {
            _InitDailyTasksHeap();
            _InitDailyTasks();
            DailyTasksGenerated();
        }

        private void _OnTaskProgressed(DailyTask task)
        {
            DailyTaskProgressed(task);
        }

        /// <summary>
        /// Pays the reward before removing the task, increments the lifetime completed-tasks
        /// counter and raises `DailyTasksGenerated` so views refresh.
        /// </summary>
        public void CompleteDailyTask(DailyTask dt)
        {
            dt.GiveReward();
            DailyTasks.Remove(dt);
            DataService.Instance.GameStats.TotalDailyTasksCompleted++;
            DailyTasksGenerated();
        }

        /// <summary>
        /// Clears the list first, so a failed or empty load leaves no tasks. Tasks are stored as a
        /// JSON object keyed "0", "1", … up to `numDailies - 1`. Each one is created from its saved
        /// "type" name and then filled by `SetData`. If the tasks object is missing, loading stops
        /// after the last generation time is read.
        /// </summary>
        public void OnLoad(ILoader loader)
        {
            DailyTasks.Clear();

            loader.LoadItem("dailyTasks.lastTime", out _lastGenerationTime, DateTime.MinValue);
            int numDailies;
            loader.LoadItem("dailyTasks.numDailies", out numDailies, 0);
            JObject dailyTasks;
            loader.LoadItem("dailyTasks.dailies", out dailyTasks, null);
            if (dailyTasks == null)
                return;

            for (int i = 0; i < numDailies; i++)
            {
                JObject data = (JObject)dailyTasks[i.ToString()];
                DailyTask dailyTask = DailyTask.CreateDailyTask(DataService.GetEnumItem<DailyTaskType>((string)data["type"]));
                dailyTask.SetData(data);
                DailyTasks.Add(dailyTask);
            }
        }

        /// <summary>
        /// Writes the same three keys that `OnLoad` reads, and only to the local saver. The index
        /// keys follow list order, so the final task keeps its position across a save and load.
        /// </summary>
        public void OnSave(ISaver saverLocal, ISaver saverServer)
        {
            saverLocal.SaveItem("dailyTasks.lastTime", _lastGenerationTime);
            saverLocal.SaveItem("dailyTasks.numDailies", DailyTasks.Count);

            JObject data = new JObject();
            for (int i = 0; i < DailyTasks.Count; i++)
            {
                data[i.ToString()] = DailyTasks[i].GetData();
            }
            saverLocal.SaveItem("dailyTasks.dailies", data);
        }
        /// <summary>
        /// Resets per-level progress on every task, for example the coin counter of
        /// `DailyTaskCollectCoins`.
        /// </summary>
        public void WipeProgressOnLevel()
        {
            foreach (DailyTask task in DailyTasks)
            {
                task.WipeProgress();
            }
        }

        /// <summary>
        /// A task the player taps is sent to the menu-input visitor, which answers through the
        /// `StartLevel` or `OpenMenu` events forwarded below.
        /// </summary>
        public void HandleMenuInput(DailyTask dt)
        {
            dt.Accept(_menuInputHandler);
        }

        /// <summary>
        /// The shared visitor is reused: `Setup` overwrites the parked car before every pass, so
        /// passes must not overlap.
        /// </summary>
        public void OnCarParked(CarData carData)
        {
            _visitorCarParked.Setup(carData);
            _Accept(_visitorCarParked);
        }

        /// <summary>
        /// A new visitor is made per event because it carries that level's completion info.
        /// </summary>
        public void OnLevelCompleted(LevelCompleteInfo info)
        {
            DailyTasksVisitorLevelCompleted visitor = new DailyTasksVisitorLevelCompleted(info);
            _Accept(visitor);
        }

        public void OnCoinsCollected(int coinsCollected)
        {
            _visitorCoinsCollected.Setup(coinsCollected);
            _Accept(_visitorCoinsCollected);
        }

        public void OnLivesBought(int livesNum)
        {
            _visitorLivesBought.Setup(livesNum);
            _Accept(_visitorLivesBought);
        }

        /// <summary>
        /// `DailyTasksGenerated` is raised even when no task matched, so menus redraw after any
        /// purchase.
        /// </summary>
        public void OnBoosterBought(BoosterType type)
        {
            DailyTasksVisitorInMenu visitor = new DailyTasksVisitorInMenu();
            visitor.Setup(type);
            _Accept(visitor);
            DailyTasksGenerated();
        }

        /// <summary>
        /// Iterates the live list, so a visitor must not add or remove tasks while it runs.
        /// </summary>
        private void _Accept(IDailyTaskVisitor visitor)
        {
            foreach (DailyTask task in DailyTasks)
            {
                task.Accept(visitor);
            }
        }

        private void _OnShouldMenuOpened(string menuName)
        {
            OpenMenu(menuName);
        }

        private void _OnShouldStartLevel(int levelNum)
        {
            StartLevel(levelNum);
        }

        /// <summary>
        /// The final task is built with the same max count used for drawing, read again at this
        /// point.
        /// </summary>
        private void _AddLastDailyTask()
        {
            DailyTasks.Add(new DailyTaskCompleteAllDailies(_DailyTasksMaxCount));
        }

        /// <summary>
        /// Returns the number of level that exists in two sets - set of open levels and set of specified car color
        /// </summary>
        /// <param name="color"> Level car color</param>
        public int GetLevelNum(CarColor color)
        {
            return _dailyTasksStats.GetLevelNum(color);
        }

        /// <summary>
        /// Returns the number of level that exists in two sets - set of open levels and set of specified car sub type
        /// </summary>
        /// <param name="subType"> Level car sub type</param>
        public int GetLevelNum(CarSubType subType)
        {
            return _dailyTasksStats.GetLevelNum(subType);
        }

        /// <summary>
        /// Returns the number of level that exists in two sets - set of open levels and set coins to collect are greater then param
        /// </summary>
        /// <param name="minCoinsNum">Minimal number of coins that can be collected on level</param>
        public int GetLevelNum(int minCoinsNum)
        {
            return _dailyTasksStats.GetLevelNum(minCoinsNum);
        }

        /// <summary>
        /// Returns the number of level that exists in two sets - set of open levels and the levels with trailers.
        /// </summary>
        public int GetLevelNumWithTrailer()
        {
            return _dailyTasksStats.GetLevelNumWithTrailer();
        }

        /// <summary>
        /// Returns the number of level that exists in two sets - set of open levels and the levels with plane trailers.
        /// </summary>
        public int GetLevelNumWithPlaneTrailer()
        {
            return _dailyTasksStats.GetLevelNumWithPlaneTrailer();
        }

        public void Dispose()
        {
            _menuInputHandler.OpenMenu -= _OnShouldMenuOpened;
            _menuInputHandler.StartLevel -= _OnShouldStartLevel;
            _menuInputHandler = null;

            _visitorCarParked.TaskProgressed -= _OnTaskProgressed;
            _visitorCarParked = null;
            _visitorCoinsCollected.TaskProgressed -= _OnTaskProgressed;
            _visitorCoinsCollected = null;
            _visitorLivesBought.TaskProgressed -= _OnTaskProgressed;
            _visitorLivesBought = null;

            _dailyTasksStats = null;
        }

        /// <summary>
        /// Holds, per category, the level numbers read from "carstats.json". It picks a random open
        /// level from them for a menu shortcut.
        /// </summary>
        private class DailyTasksStats
        {
            /// <summary>
            /// Indexed by position, not by level number: entry i holds the coin count of level i +
            /// 1.
            /// </summary>
            private List<int> _coinsStats = new List<int>();
            private List<int> _tailersLevels = new List<int>();
            private List<int> _planeTrailersLevels = new List<int>();
            private Dictionary<CarColor, List<int>> _carColorLevels = new Dictionary<CarColor, List<int>>();
            private Dictionary<CarSubType, List<int>> _carSubTypeLevels = new Dictionary<CarSubType, List<int>>();

            public DailyTasksStats()
            {
                foreach (CarColor color in Enum.GetValues(typeof(CarColor)))
                {
                    _carColorLevels[color] = new List<int>();
                }

                foreach (CarSubType subType in Enum.GetValues(typeof(CarSubType)))
                {
                    _carSubTypeLevels[subType] = new List<int>();
                }
            }

            /// <summary>
            /// Reads the whole JSON file into memory, then closes the content stream through
            /// `DataService`. Each category is a comma-separated string under its own key, and
            /// colour and sub-type keys use the enum names. A missing key leaves that list empty.
            /// </summary>
            public void Init()
            {
                JObject root = null;
                Stream stream = DataService.Instance.OpenLevelContentStream(System.IO.Path.Combine("carstats.json"));
                using (TextReader textReader = new StreamReader(stream))
                using (JsonReader reader = new JsonTextReader(textReader))
                {
                    root = (JObject)JObject.ReadFrom(reader);
                }
                DataService.Instance.CloseLevelContentStream(stream);

                // The coins list uses cut edge 0, so every parsed value is kept. Dropping entries
                // would shift the positions that map to level numbers.
                _ParseStatsString((string)root["coins"], _coinsStats, 0);
                _ParseStatsString((string)root["trailers"], _tailersLevels);
                _ParseStatsString((string)root["planeTrailers"], _planeTrailersLevels);

                foreach (CarColor color in Enum.GetValues(typeof(CarColor)))
                {
                    _ParseStatsString((string)root[color.ToString()], _carColorLevels[color]);
                }

                foreach (CarSubType subType in Enum.GetValues(typeof(CarSubType)))
                {
                    _ParseStatsString((string)root[subType.ToString()], _carSubTypeLevels[subType]);
                }
            }

            /// <summary>
            /// Keeps values that parse as integers and are at least `cutEdge`, which defaults to
            /// 30. Example: "5,31,x,42," gives [31, 42], because 5 is below 30, "x" fails to parse
            /// and the trailing empty entry is removed by the split.
            /// </summary>
            private void _ParseStatsString(string levelNumsString, List<int> list, int cutEdge = 30)
            {
                if (!string.IsNullOrEmpty(levelNumsString))
                {
                    foreach (string levelNumStr in levelNumsString.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        int levelNum;
                        if (int.TryParse(levelNumStr, out levelNum)
                            && levelNum >= cutEdge)
                        {
                            list.Add(levelNum);
                        }
                    }
                }
            }

            public int GetLevelNum(CarColor color)
            {
                return _GetFreeLevel(_carColorLevels[color]);
            }

            public int GetLevelNum(CarSubType subType)
            {
                return _GetFreeLevel(_carSubTypeLevels[subType]);
            }

            /// <summary>
            /// Turns positions whose coin count reaches `minCoinsNum` into level numbers. Example:
            /// with counts [8, 15, 12] and minimum 12, the candidate levels are 2 and 3.
            /// </summary>
            public int GetLevelNum(int minCoinsNum)
            {
                List<int> listCoins = new List<int>();
                for (int i = 0; i < _coinsStats.Count; i++)
                {
                    if (_coinsStats[i] >= minCoinsNum)
                    {
                        listCoins.Add(i + 1);
                    }
                }
                return _GetFreeLevel(listCoins);
            }

            public int GetLevelNumWithTrailer()
            {
                return _GetFreeLevel(_tailersLevels);
            }

            public int GetLevelNumWithPlaneTrailer()
            {
                return _GetFreeLevel(_planeTrailersLevels);
            }

            /// <summary>
            /// Works on a copy so the stored list is never changed. It picks a random candidate and
            /// returns it if `LevelsService` reports it opened, otherwise removes that value and
            /// tries again. When no candidate is open it shows an alert and returns 0, which
            /// callers pass on as the level number.
            /// </summary>
            private int _GetFreeLevel(List<int> levels)
            {
                List<int> list = new List<int>(levels);
                while (list.Count > 0)
                {
                    int index = list[Rand.Next(list.Count)];
                    if (GCS.LevelsService.IsLevelOpened(index))
                    {
                        return index;
                    }
                    list.Remove(index);
                }

                PlatformCommandsService.Instance.ShowAlert("Unfortunately there is no open level for this daily task", false, "OK", "Cancel");
                return 0;
            }
        }
    }
}
