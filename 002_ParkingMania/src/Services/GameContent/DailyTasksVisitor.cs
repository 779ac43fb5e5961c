/*
 * Visitors that apply one game event to each daily task, plus one that turns a tapped task into
 * navigation. `DailyTasksService` calls `Setup` or the constructor with the event data, then
 * passes the visitor to every task's `Accept`, and only the overloads a visitor overrides do
 * anything. Progress visitors share a `TaskProgressed` event, which the service forwards to the
 * UI. Completion is decided either by setting `IsDone` or by raising counters.
 */
using ParkingMania.Services.Data;
using ParkingMania.States.Game;
using System;

namespace ParkingMania.Services.GameContent
{
    public class DailyTasksVisitorLevelCompleted : IDailyTaskVisitor
    {
        private LevelCompleteInfo _info;
        public DailyTasksVisitorLevelCompleted(LevelCompleteInfo info)
        {
            _info = info;
        }

        /// <summary>
        /// Checks the level just played through `DataService.Instance.CurrentLevel` rather than
        /// through the passed info.
        /// </summary>
        public override void Visit(DailyTaskCompleteLevel task)
        {
            if (DataService.Instance.CurrentLevel == task.LevelNum)
            {
                task.IsDone = true;
            }
        }

        /// <summary>
        /// Reads the player's current control preferences at completion time. The three checks are
        /// independent, and each one only matches its own handling type. Manual transmission counts
        /// when the throttle type is `Standard`.
        /// </summary>
        public override void Visit(DailyTaskCompleteLevelUsingHandling task)
        {
            if (DailyTaskCompleteLevelUsingHandling.eHandlingType.Accelerometer == task.HandlingType
                && DataService.Instance.Preferences.ControlType == ControlsType.Accelerometer)
            {
                task.IsDone = true;
            }

            if (DailyTaskCompleteLevelUsingHandling.eHandlingType.ManualTransmission == task.HandlingType
                && DataService.Instance.Preferences.ThrottleType == ThrottleType.Standard)
            {
                task.IsDone = true;        
            }

            if (DailyTaskCompleteLevelUsingHandling.eHandlingType.RotatingWheel == task.HandlingType
                && DataService.Instance.Preferences.ControlType == ControlsType.RotatingWheel)
            {
                task.IsDone = true;
            }
        }

        /// <summary>
        /// Each completed level adds one until the task reports done.
        /// </summary>
        public override void Visit(DailyTaskCompleteNumLevels task)
        {
            if (task.IsDone)
                return;

            task.LevelsNumCompleted ++;
        }

        /// <summary>
        /// Needs both a medal in this completion and a match on the target level.
        /// </summary>
        public override void Visit(DailyTaskEarnMedal task)
        {
            if (_info.IsMedal && DataService.Instance.CurrentLevel == task.LevelNum)
            {
                task.IsDone = true;
            }
        }
    }

    /// <summary>
    /// Base for visitors whose passes report progress. `DailyTasksService` subscribes to
    /// `TaskProgressed` once per shared instance.
    /// </summary>
    public abstract class IDailyTaskVisitorProgress : IDailyTaskVisitor
    {
        public event Action<DailyTask> TaskProgressed = delegate { };

        protected void RaiseTaskProgressed(DailyTask task)
        {
            TaskProgressed(task);
        }
    }

    public class DailyTasksVisitorCarParked : IDailyTaskVisitorProgress
    {
        private CarData _carData;

        public DailyTasksVisitorCarParked() {}

        public void Setup(CarData carData)
        {
            _carData = carData;
        }

        public override void Visit(DailyTaskParkColor task)
        {
            if (task.CarColor == _carData.CarColor && !task.IsDone)
            {
                task.NumCompleted++;
                RaiseTaskProgressed(task);
            }
        }

        /// <summary>
        /// Besides being a trailer, the parked car must have the name "NC_Plane".
        /// </summary>
        public override void Visit(DailyTaskParkPlaneTrailer task)
        {
            if (_carData.IsTrailer && !task.IsDone && _carData.Name == "NC_Plane")
            {
                task.NumCompleted++;
                RaiseTaskProgressed(task);
            }
        }

        public override void Visit(DailyTaskParkSubType task)
        {
            if (task.CarSubType == _carData.SubType && !task.IsDone)
            {
                task.NumCompleted++;
                RaiseTaskProgressed(task);
            }
        }

        public override void Visit(DailyTaskParkTrailers task)
        {
            if (_carData.IsTrailer && !task.IsDone)
            {
                task.NumCompleted++;
                RaiseTaskProgressed(task);
            }
        }
    }

    public class DailyTasksVisitorCoinsCollected : IDailyTaskVisitorProgress
    {
        private int _coinsNum;

        public DailyTasksVisitorCoinsCollected() { }

        public void Setup(int coinsCollected)
        {
            _coinsNum = coinsCollected;
        }

        /// <summary>
        /// Each pass adds one to `NumCompleted` and raises progress whether or not the target was
        /// met. `IsDone` is set only when the coins collected reach `NumToComplete`. Example: with
        /// a target of 12, collecting 14 marks the task done, while collecting 10 only raises the
        /// counter.
        /// </summary>
        public override void Visit(DailyTaskCollectCoins task)
        {
            if (task.IsDone)
                return;

            task.NumCompleted++;
            if (_coinsNum >= task.NumToComplete && !task.IsDone)
            {
                task.IsDone = true;
            }
            RaiseTaskProgressed(task);
        }
    }

    public class DailyTasksVisitorLivesBought : IDailyTaskVisitorProgress
    {
        private int _livesNum;

        public DailyTasksVisitorLivesBought() { }

        public void Setup(int livesNum)
        {
            _livesNum = livesNum;
        }

        /// <summary>
        /// Adds the lives bought and clamps the counter at the target. Example: target 5, counter
        /// 3, 4 lives bought gives 7, which is clamped to 5.
        /// </summary>
        public override void Visit(DailyTaskBuyCarLives task)
        {
            if (task.IsDone)
                return;
            task.NumCompleted += _livesNum;
            if (task.NumCompleted > task.NumToComplete)
            {
                task.NumCompleted = task.NumToComplete;
            }
            RaiseTaskProgressed(task);
        }
    }

    public class DailyTasksVisitorInMenu : IDailyTaskVisitor
    {
        /// <summary>
        /// Null until `Setup` is called. A task of type `Any` matches regardless of its value.
        /// </summary>
        private BoosterType? _boosterOpened = null;

        public DailyTasksVisitorInMenu() { }

        public void Setup(BoosterType type)
        {
            _boosterOpened = type;
        }

        public override void Visit(DailyTaskOpenBooster task)
        {
            if (task.BoosterType == BoosterType.Any || task.BoosterType == _boosterOpened)
            {
                task.IsDone = true;
            }
        }
    }

    /// <summary>
    /// Decides where the game goes when a task is tapped. Level-based tasks raise `StartLevel` with
    /// a level chosen through `DailyTasksService` or `LevelsService`, which may be 0 when no open
    /// level fits. The booster task opens the sticker shop, and the exchange task does nothing.
    /// </summary>
    public class DailyTasksVisitorMenuInput : IDailyTaskVisitor
    {
        private const int MIN_LEVEL_NUM = 30;

        public event Action<int> StartLevel = delegate { };
        public event Action<string> OpenMenu = delegate { };

        public override void Visit(DailyTaskCollectCoins task)
        {
            _StartLevel(GCS.DailyTasksService.GetLevelNum(task.NumToComplete));
        }

        public override void Visit(DailyTaskCompleteLevel task)
        {
            _StartLevel(task.LevelNum);
        }

        public override void Visit(DailyTaskCompleteLevelUsingHandling task)
        {
            _StartLevel(GCS.LevelsService.GetRandomOpenLevelNum(MIN_LEVEL_NUM));
        }

        public override void Visit(DailyTaskCompleteNumLevels task)
        {
            _StartLevel(GCS.LevelsService.GetRandomOpenLevelNum(MIN_LEVEL_NUM));
        }

        public override void Visit(DailyTaskEarnMedal task)
        {
            _StartLevel(task.LevelNum);
        }

        public override void Visit(DailyTaskExchangeCoins task) { }

        /// <summary>
        /// The level-of-the-day flag is set before the start event so the started level is treated
        /// as that day's level.
        /// </summary>
        public override void Visit(DailyTaskLOTD task)
        {         
            DataService.Instance.IsLOTDLevel = true;
            _StartLevel(GCS.LevelOfThDayService.CurrentLevelOfTheDay);
        }

        public override void Visit(DailyTaskOpenBooster task)
        {
            OpenMenu("stickerShopMenu");
        }

        public override void Visit(DailyTaskParkColor task)
        {
            _StartLevel(GCS.DailyTasksService.GetLevelNum(task.CarColor));
        }

        public override void Visit(DailyTaskParkPlaneTrailer task)
        {
            _StartLevel(GCS.DailyTasksService.GetLevelNumWithPlaneTrailer());
        }

        public override void Visit(DailyTaskParkSubType task)
        {
            _StartLevel(GCS.DailyTasksService.GetLevelNum(task.CarSubType));
        }

        public override void Visit(DailyTaskParkTrailers task)
        {
            _StartLevel(GCS.DailyTasksService.GetLevelNumWithTrailer());
        }

        private void _StartLevel(int levelNum)
        {
            StartLevel(levelNum);
        }
    }
}
