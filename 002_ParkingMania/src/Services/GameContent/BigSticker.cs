/*
 * Groups stickers into one larger picture that counts as opened only once every piece is opened;
 * AddSticker links each piece back to its group.
 */
using System.Collections.Generic;
using Ixrivan.Engine.Services;
using System.Linq;

namespace ParkingMania.Services.GameContent
{
    public class BigSticker
    {
        public List<Sticker> Stickers;
        public BigStickerSize Size;

        public bool IsOpened
        {
            // An empty group reports opened, as 0 equals 0.
            get { return Stickers.Count((s) => s.IsOpened) == Stickers.Count; }
        }

        public BigSticker(BigStickerSize size = BigStickerSize.TwoPieces)
        {
            Stickers = new List<Sticker>();
            Size = size;
        }

        public void AddSticker(Sticker s)
        {
            Stickers.Add(s);
            // The back link is what Sticker.BigSticker returns.
            s.BigSticker = this;
        }
    }

}
