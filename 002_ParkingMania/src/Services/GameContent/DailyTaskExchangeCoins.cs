/*
 * A daily task that is done whenever the player holds at least `CoinsAmount` coins. Claiming it
 * pays the base reward and then deducts those coins. `CoinsAmount` is added to the base JSON under
 * the key `coinsAmount` so it survives a save and load.
 */
using static Ixrivan.Engine.GE;
using Newtonsoft.Json.Linq;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent
{
    public class DailyTaskExchangeCoins : DailyTask
    {
        /// <summary>
        /// The number of coins taken when the reward is claimed. `DailyTasksService` creates this
        /// task with 30000 or 60000.
        /// </summary>
        public int CoinsAmount;
		public DailyTaskExchangeCoins() : base(DailyTaskType.ExchangeCoins)
        {     
        }

        public DailyTaskExchangeCoins(int coinsAmount, int rewardNum) : base(DailyTaskType.ExchangeCoins, rewardNum)    
        {
            CoinsAmount = coinsAmount;
        }

        public override bool IsDone
        {
            // Checked live against the current balance, so the task can flip back to not done if
            // coins are spent first. Example: with 45000 coins, the 30000 task is done and the
            // 60000 task is not.
            get { return CurrencyService.Instance.CurrentMoney - CoinsAmount >= 0; }
        }

        public override void Accept(IDailyTaskVisitor visitor)
        {
            visitor.Visit(this);
        }

        public override string Description
        {
            get { return string.Format(LocalizationService.GetTranslation("Exchange {0} coins for tickets"), DataService.GetSeparatedString(CoinsAmount)); }
        }

        /// <summary>
        /// The base reward is given before the coins are removed. `DecMoney` is passed the full
        /// `CoinsAmount`.
        /// </summary>
        public override void GiveReward()
        {
            base.GiveReward();
            CurrencyService.Instance.DecMoney(CoinsAmount);
        }

        public override JObject GetData()
        {
            JObject data = base.GetData();
            data["coinsAmount"] = CoinsAmount;
            return data;
        }

        public override void SetData(JObject data)
        {
            base.SetData(data);
            CoinsAmount = (int)data["coinsAmount"];
        }

    }
}
