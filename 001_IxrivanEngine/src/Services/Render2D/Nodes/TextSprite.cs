/*
 * Draws one string with a SpriteFont, centred on the node's world position with world rotation,
 * scale, tint, alpha and optional flips. Setting Text or Font re-measures the string to update the
 * local bounds. Render takes its origin from those bounds and rounds both origin and position to
 * whole pixels. Color, Alpha and the flip flags only affect drawing and leave the bounds alone.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Geometry;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class TextSprite : RenderNode2D
    {
        /// <summary>
        /// Holds both flip flags; the properties below set and clear single bits.
        /// </summary>
        private SpriteEffects _spriteEffects = SpriteEffects.None;
        private string _text;
        private SpriteFont _font;
        private Color _color = Color.White;
        private float _alpha = 1f;

        public TextSprite()
        {
            IsRenderable = true;
        }

        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
                UpdateBounding();
            }
        }

        public SpriteFont Font
        {
            get
            {
                return _font;
            }
            set
            {
                _font = value;
                UpdateBounding();
            }
        }

        public bool FlipHorizontally
        {
            get
            {
                // True when the horizontal bit is set, whatever the vertical bit.
                return (_spriteEffects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally;
            }
            set
            {
                if (value)
                {
                    _spriteEffects |= SpriteEffects.FlipHorizontally;
                }
                else
                {
                    // Clearing with the complement leaves the vertical flag untouched.
                    _spriteEffects &= ~SpriteEffects.FlipHorizontally;
                }
            }
        }

        public bool FlipVertically
        {
            get
            {
                return (_spriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically;
            }
            set
            {
                if (value)
                {
                    _spriteEffects |= SpriteEffects.FlipVertically;
                }
                else
                {
                    _spriteEffects &= ~SpriteEffects.FlipVertically;
                }
            }
        }

        public float Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = value;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
            }
        }

        protected override void UpdateBounding()
        {
            // With no font or no text the bounds are empty, and Render draws nothing either.
            if (_font == null || string.IsNullOrEmpty(_text))
            {
                LocalBounds = BoundingBox2D.Empty;
                return;
            }
            var measuredSize = _font.MeasureString(_text);
            UpdateBoundingBase(measuredSize.X, measuredSize.Y);
        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (_font == null || string.IsNullOrEmpty(_text))
                return;

            // The origin is half the bounds, rounded; Math.Round rounds halves to even, so a width
            // of 25 gives 12 and a width of 27 gives 14.
            var origin = new Vector2((float)Math.Round(LocalBounds.Width / 2f), (float)Math.Round(LocalBounds.Height / 2f));
            // Position is rounded as well, so glyphs start on whole pixels.
            var position = new Vector2((float)Math.Round(WorldPosition.X), (float)Math.Round(WorldPosition.Y));
            // Color is multiplied by Alpha only here, at draw time.
            renderContext.SpriteBatch.DrawString(_font, _text, position, _color * _alpha, WorldRotation, origin, WorldScale, _spriteEffects, 0);
        }
    }
}
