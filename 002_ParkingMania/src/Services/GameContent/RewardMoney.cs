/*
 * A reward that adds its amount to the player's money through CurrencyService when given. The
 * private constructor exists only so Clone can make a blank copy and fill it afterwards.
 */
using System;
using ParkingMania.Services.Data;
using ParkingMania.Services.Store;

namespace ParkingMania.Services.GameContent
{
    public class RewardMoney: Reward
    {
        private RewardMoney() 
        {}

        public RewardMoney(int amount): base(amount)
        {
            Type = RewardType.Money;
            PictureName = "menu/icon_money";
        }

        public override void Give()
        {
            base.Give();
            CurrencyService.Instance.IncMoney(Amount);
        }

        protected override Reward _CreateClone()
        {
            return new RewardMoney();
        }
    }
}
