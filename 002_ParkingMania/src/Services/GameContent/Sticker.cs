/*
 * Forms the base of every sticker: image, position, number, type, opened state and its owning
 * BigSticker. Subclasses decide what GiveAward does. CompareTo puts stickers in display order,
 * StickerTypeToBoosterType maps a sticker type to a booster type, and GenerateConsumableSticker
 * builds a consumable sticker from a reward kind.
 */
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.GameContent
{
    public abstract class Sticker : System.IComparable
    {
        public string ImageName { get; private set; }

        public Vector2 ImagePosition { get; set; }
	
        /// <summary>
        /// Stays 0 for stickers built with the constructor that takes no number.
        /// </summary>
        public int Number { get; private set; }

		public virtual bool IsOpened { get; set; }

        public StickerType Type { get; private set; }

        /// <summary>
        /// Set by BigSticker.AddSticker; null while the sticker belongs to no group.
        /// </summary>
        public BigSticker BigSticker { get; set; }

        public Sticker(string imageName, StickerType type)
        {
            ImageName = imageName;
            Type = type;
            Number = 0;
        }

        public Sticker(string imgName, int number, StickerType type)
        {
            ImageName = imgName;
            Number = number;
            Type = type;
        }

        public abstract void GiveAward();

        /// <summary>
        /// Consumable and every other unlisted type fall to General.
        /// </summary>
        public static BoosterType StickerTypeToBoosterType(StickerType type)
        {
            switch (type)
            {
                case StickerType.Offroad:
                    return BoosterType.Offroad;
                case StickerType.Sedan:
                    return BoosterType.Sedan;
                case StickerType.Sport:
                    return BoosterType.Sport;
                case StickerType.Truck:
                    return BoosterType.Truck;
                case StickerType.Utility:
                    return BoosterType.Utility;
                case StickerType.Random:
                default:
                    return BoosterType.General;
            }
        }

        /// <summary>
        /// Consumables sort after all other stickers. Between two non-consumables only this
        /// sticker's state counts: opened gives -1, unopened gives 1, and the other sticker's
        /// IsOpened is never read. A non-Sticker argument makes otherSticker null and the Type read
        /// throws NullReferenceException.
        /// </summary>
        public int CompareTo(object obj)
        {
            var otherSticker = obj as Sticker;
            if (this.Type == StickerType.Consumable && otherSticker.Type == StickerType.Consumable)
            {
                return 0;
            }
            if (this.Type != StickerType.Consumable && otherSticker.Type != StickerType.Consumable)
            {
                if (!IsOpened)
                    return 1;
                else
                    return -1;
            }
            // Only one side is a consumable here; the side that is not comes first.
            if (this.Type != StickerType.Consumable)
                return -1;
            return 1;
        }

        /// <summary>
        /// A type not listed returns null, so callers must check the result before using it.
        /// </summary>
        public static Sticker GenerateConsumableSticker(ConsumableStickerType type, int rewardAmount, string imgName)
        {
            switch (type)
            {   
                case ConsumableStickerType.FreeLives:
                    return new StickerConsumable(imgName, new RewardLives(rewardAmount));
                case ConsumableStickerType.MagGlass:
                    return new StickerConsumable(imgName, new RewardMagGlass(rewardAmount));
                case ConsumableStickerType.Money:
                    return new StickerConsumable(imgName, new RewardMoney(rewardAmount));
                case ConsumableStickerType.Ticket:
                    return new StickerConsumable(imgName, new RewardTicket(rewardAmount));
                default:
                    return null;
            }
        }
    }
}
