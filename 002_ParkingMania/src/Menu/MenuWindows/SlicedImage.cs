using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    /// <summary>
    /// Nine-slice panel: an atlas image drawn at the window's size with fixed borders, the plain
    /// counterpart of SlicedButton. Panels, plates and bars are built on it and add their content
    /// as children.
    /// </summary>
    public class SlicedImage : Window
    {
        private readonly SlicedSprite _sprite;

        public SlicedImage(string image, Vector2 size, SliceOffset offset)
            : this(image, size, offset, Color.White, "")
        {
        }

        public SlicedImage(string image, Vector2 size, SliceOffset offset, Color color)
            : this(image, size, offset, color, "")
        {
        }

        public SlicedImage(string image, Vector2 size, SliceOffset offset, Color color, string name)
            : base(name)
        {
            _sprite = new SlicedSprite(GE.AtlasManager[image], size, offset)
            {
                Parent = RenderNode,
                Tag = this
            };
            Size = size;
            // The setters pass colour and alpha on to the sprite.
            Color = color;
            _sprite.Alpha = EffectiveAlpha;
        }

        protected override void OnSizeChanged()
        {
            base.OnSizeChanged();
            // The sprite follows the window, so a resized panel keeps its borders unscaled.
            if (_sprite != null)
                _sprite.Size = Size;
        }

        protected override void OnColorChanged()
        {
            base.OnColorChanged();
            if (_sprite != null)
                _sprite.Color = Color;
        }

        protected override void OnAlphaChanged()
        {
            base.OnAlphaChanged();
            if (_sprite != null)
                _sprite.Alpha = EffectiveAlpha;
        }
    }
}
