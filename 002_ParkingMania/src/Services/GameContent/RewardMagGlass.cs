/*
 * A reward that adds its amount to DataService's free magnifying-glass count when given. The
 * private constructor exists only for Clone, which copies the fields in afterwards.
 */
using System;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent
{
    public class RewardMagGlass: Reward
    {
        private RewardMagGlass() 
        {}

        public RewardMagGlass(int amount): base(amount)
        {
            Type = RewardType.MagGlass;
            PictureName = "menu/icon_glass";
        }

        public override void Give()
        {
            base.Give();
            DataService.Instance.MagGlassFreeCount += Amount;
        }

        protected override Reward _CreateClone()
        {
            return new RewardMagGlass();
        }
    }
}
