/*
 * Sticker that starts opened and passes each GiveAward call to its wrapped reward, so the reward
 * is given again on every call.
 */
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.GameContent
{
    public class StickerConsumable : Sticker
    {
        private Reward _reward;

        public StickerConsumable(string imgName, Reward r)
            : base(imgName, StickerType.Consumable)
        {
			IsOpened = true;
            _reward = r;
        }

        public override void GiveAward()
        {
            _reward.Give();
        }
    }
}
