/*
 * Draws one atlas image region as a sprite, with tint, alpha, optional horizontal and vertical
 * flipping and the node's world transform. Setting Image recomputes the bounds from the image's
 * size. Render passes the image and both flip flags to GetRenderOrigin before handing everything
 * to SpriteBatch.Draw.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ixrivan.Engine.Gui;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class FrameSprite : RenderNode2D
    {
        /// <summary>
        /// Flips are kept as bits of the SpriteEffects value given to Draw, so both can be set at
        /// once.
        /// </summary>
        protected SpriteEffects _spriteEffects;
        protected AtlasImage _atlasImage;

        public FrameSprite()
        {
            IsRenderable = true;
        }

        /// <summary>
        /// Sets IsRenderable itself rather than chaining to the parameterless constructor; the
        /// Image setter then sizes the bounds.
        /// </summary>
        public FrameSprite(AtlasImage atlasImage)
        {
            IsRenderable = true;
            Image = atlasImage;
        }

        public virtual AtlasImage Image
        {
            get { return _atlasImage; }
            set
            {
                _atlasImage = value;
                UpdateBounding();
            }
        }

        public Texture2D Texture => Image == null ? null : Image.Texture;

        public bool FlipHorizontally
        {
            get { return (_spriteEffects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally; }
            set
            {
                // Setting or clearing a single bit leaves the other flip untouched.
                if (value) _spriteEffects |= SpriteEffects.FlipHorizontally;
                else _spriteEffects &= ~SpriteEffects.FlipHorizontally;
            }
        }

        public bool FlipVertically
        {
            get { return (_spriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically; }
            set
            {
                if (value) _spriteEffects |= SpriteEffects.FlipVertically;
                else _spriteEffects &= ~SpriteEffects.FlipVertically;
            }
        }

        protected Color _color = Color.White;
        protected float _alpha = 1f;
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

        protected override void UpdateBounding()
        {
            // Without an image, the bounds collapse to zero size.
            if (Image == null) {
                UpdateBoundingBase(0f, 0f);
                return;
            }

            var w = Image.Width;
            var h = Image.Height;

            UpdateBoundingBase(w, h);
        }

        /// <summary>
        /// Read by FrameSpriteIgnoredCamera, which begins its own batch with this blend state.
        /// </summary>
        BlendState _blendState = BlendState.AlphaBlend;
        public BlendState BlendState
        {
            get { return _blendState; }
            set { _blendState = value; }
        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (Image == null) return;

            var pos = WorldPosition;
            renderContext.SpriteBatch.Draw(Texture, pos, Image.Rectangle, _color * _alpha, WorldRotation, GetRenderOrigin(Image, FlipHorizontally, FlipVertically), WorldScale, _spriteEffects, 0);
        }
    }
}
