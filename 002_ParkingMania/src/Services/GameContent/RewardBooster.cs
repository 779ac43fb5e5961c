/*
 * A reward that adds free boosters of a chosen type through GCS.StickerBookService. A General
 * booster uses the booster icon; any other type uses the truck icon.
 */
using System;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent
{
    public class RewardBooster: Reward
    {
        private BoosterType _boosterToGive;

        private RewardBooster() 
        {}

        public RewardBooster(int amount, BoosterType type = BoosterType.General): base(amount)
        {
            Type = RewardType.Booster;
            _boosterToGive = type;
            PictureName = type == BoosterType.General ? "menu/icon_booster" : "menu/icon_truck";
        }

        public override void Give()
        {
            base.Give();
            GCS.StickerBookService.AddFreeBooster(_boosterToGive, Amount);
        }

        /// <summary>
        /// The booster type is private to this class, so the base copy misses it and it is set on
        /// the clone here.
        /// </summary>
        protected override void _CloneParamsTo(Reward clone)
        {
            base._CloneParamsTo(clone);
            (clone as RewardBooster)._boosterToGive = _boosterToGive;
        }

        protected override Reward _CreateClone()
        {
            return new RewardBooster();
        }
    }
}
