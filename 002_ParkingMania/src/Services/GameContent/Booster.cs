/*
 * Builds a pack of stickers for one booster type and hands out their awards. Generate must run
 * before GiveAward, as the list starts empty and each Generate replaces its contents.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine.Services;

namespace ParkingMania.Services.GameContent
{
    public partial class Booster
    {
        private BoosterType _type;

        public List<Sticker> Stickers { get; private set; }

        public Booster(BoosterType type)
        {
            Stickers = new List<Sticker>();
            _type = type;
        }

        public string BoosterImageName
        {
            // BoosterType.Sport gives "stickers/booster_sport".
            get { return "stickers/booster_" + _type.ToString().ToLowerInvariant(); }
        }
            
        public void Generate()
        {
            Stickers.Clear();
            // i advances only when a new sticker is added, so drawing repeats until four distinct
            // ones are found; the pool for the type needs at least four.
            for (int i = 0; i < 4;)
            {
                var nextSticker = GCS.StickerBookService.GetRandomSticker(_BoosterTypeToStickerType());
                // Sticker does not override Equals, so this compares references.
                if (!Stickers.Contains(nextSticker))
                {
                    Stickers.Add(nextSticker);
                    i++;
                }
            }
            // The consumable skips the duplicate check, giving five entries in all.
            Stickers.Add(GCS.StickerBookService.GetRandomSticker(StickerType.Consumable));
        }

        public void GiveAward()
        {
            foreach (Sticker sticker in Stickers)
            {
                sticker.GiveAward();
            }
        }

        private StickerType _BoosterTypeToStickerType()
        {
            switch (_type)
            {
                case BoosterType.General:
                    return StickerType.Random;
                case BoosterType.Offroad:
                    return StickerType.Offroad;
                case BoosterType.Sedan:
                    return StickerType.Sedan;
                case BoosterType.Sport:
                    return StickerType.Sport;
                case BoosterType.Truck:
                    return StickerType.Truck;
                case BoosterType.Utility:
                    return StickerType.Utility;
            }
            // General and any type not listed map to Random.
            return StickerType.Random;
        }
    }
}
