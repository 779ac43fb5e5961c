/*
 * Draws a flat-colored rectangle sized by Size, either filled or, when a line thickness is given,
 * as an outline of four strips. Pixels are cut from the render service's Texture1X1 to the node's
 * local bounds, tinted by Color times Alpha, and placed with the node's world position, rotation,
 * scale and render origin.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using GE = Ixrivan.Engine.GE;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class ColorSprite : RenderNode2D
    {
        Vector2 _size;
        /// <summary>
        /// Outline width in pixels, set only by the two-argument constructor; zero draws a filled
        /// rectangle.
        /// </summary>
        int _lineThickness;

        public Texture2D Texture { get { return GE.RenderService.Texture1X1; } }

        Color _color = Color.White;
        float _alpha = 1f;
        BlendState _blendState = BlendState.AlphaBlend;
        public BlendState BlendState
        {
            get { return _blendState; }
            set { _blendState = value; }
        }

        public ColorSprite()
        {
            IsRenderable = true;
        }

        public ColorSprite(Color color) : this()
        {
            Color = color;
        }

        public ColorSprite(Color color, int lineThickness) : this(color)
        {
            _lineThickness = lineThickness;
        }

        public float Alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        public Vector2 Size
        {
            get { return _size; }
            set
            {
                _size = value;
                UpdateBounding();
            }
        }

        protected override void UpdateBounding()
        {
            UpdateBoundingBase(_size.X, _size.Y);
        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (Texture == null || Alpha == 0) return;

            var texture = Texture;
            var pos = WorldPosition;
            var color = _color * _alpha;
            var rotation = WorldRotation;
            var origin = GetRenderOrigin();
            var scale = WorldScale;

            if (_lineThickness > 0) {
                int w = (int)LocalBounds.Width;
                int h = (int)LocalBounds.Height;

                //Left
                var rect = new Rectangle(0, 0, _lineThickness, h);
                // Each strip keeps the shared position and rotation and is placed by shifting the
                // origin instead: subtracting (dx, dy) from the origin moves the strip by dx, dy
                // in local space, so rotation and scale apply to the outline as a whole. With
                // w=100, h=50, t=2, left is 2×50 at x=0, right at x=98, and top and bottom are
                // 96×2 at (2,0) and (2,48).
                renderContext.SpriteBatch.Draw(texture, pos, rect, color, rotation, origin, scale, SpriteEffects.None, 0);

                //Right
                renderContext.SpriteBatch.Draw(texture, pos, rect, color, rotation, origin - new Vector2(w - _lineThickness, 0), scale, SpriteEffects.None, 0);

                //Top
                var rect2 = new Rectangle(0, 0, w - (2 * _lineThickness), _lineThickness);
                // Top and bottom span w minus both thicknesses so they fit between the side strips
                // without overlapping them at the corners.
                renderContext.SpriteBatch.Draw(texture, pos, rect2, color, rotation, origin - new Vector2(_lineThickness, 0), scale, SpriteEffects.None, 0);

                //Bottom
                renderContext.SpriteBatch.Draw(texture, pos, rect2, color, rotation, origin - new Vector2(_lineThickness, h - _lineThickness), scale, SpriteEffects.None, 0);
            } else {
                var rect = new Rectangle(0, 0, (int)LocalBounds.Width, (int)LocalBounds.Height);
                renderContext.SpriteBatch.Draw(texture, pos, rect, color, rotation, origin, scale, SpriteEffects.None, 0);
            }
        }
    }
}
