/*
 * A daily task that is met by collecting at least `NumToComplete` coins on a single level.
 * `DailyTasksVisitorCoinsCollected` updates its counters and `IsDone`, and the JSON save data is
 * handled entirely by the base class.
 */
using static Ixrivan.Engine.GE;
using Newtonsoft.Json.Linq;

namespace ParkingMania.Services.GameContent
{
    public class DailyTaskCollectCoins : DailyTaskPlaying
    {
        public DailyTaskCollectCoins() : base(DailyTaskType.CollectCoins)
        {
        }

        public DailyTaskCollectCoins(int coinsToCollect, int rewardNum) : base(DailyTaskType.CollectCoins, rewardNum)
        {
            NumToComplete = coinsToCollect;
        }

        /// <summary>
        /// `IsDone` is a plain stored flag here rather than derived from the counters, so it stays
        /// false until a visitor sets it.
        /// </summary>
        public override bool IsDone
        {
            get;
            set;
        }

        public override void Accept(IDailyTaskVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string Description
        {
            get { return string.Format(LocalizationService.GetTranslation("Collect {0} coins on the level"), NumToComplete); }
        }

        /// <summary>
        /// Runs for every task in `DailyTasksService.WipeProgressOnLevel`. Only `NumCompleted` is
        /// cleared, so an `IsDone` already set survives the reset.
        /// </summary>
        public override void WipeProgress()
        {
            NumCompleted = 0;
        }

        public override JObject GetData()
        {
            return base.GetData();
        }

        public override void SetData(JObject data)
        {
            base.SetData(data);
        }
    }
}
