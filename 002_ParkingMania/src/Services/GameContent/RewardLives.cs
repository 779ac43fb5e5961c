/*
 * A reward that adds its amount to DataService's free lives count when given. The private
 * constructor exists only for Clone, which fills in the fields afterwards.
 */
using System;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent
{
    public class RewardLives: Reward
    {
        private RewardLives() 
        {}

        public RewardLives(int amount): base(amount)
        {
            Type = RewardType.Life;
            PictureName = "common/extralife_substrate";
        }

        public override void Give()
        {
            base.Give();
            DataService.Instance.FreeLivesCount += Amount;
        }

        protected override Reward _CreateClone()
        {
            return new RewardLives();
        }
    }
}
