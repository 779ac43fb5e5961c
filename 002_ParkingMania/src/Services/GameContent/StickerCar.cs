/*
 * Collectible car sticker whose award only marks it opened, which BigSticker.IsOpened and
 * CompareTo read.
 */
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.GameContent
{
    public class StickerCar : Sticker
    {

        public StickerCar(string imgName, int number, StickerType type) : base(imgName, number, type) { }

        public override void GiveAward()
        {
            IsOpened = true;
        }
    }
}
