/*
 * Plays a list of atlas images as a standalone render node whose frame is picked by the caller
 * through AnimationFrame rather than by time. Frames are appended with AddFrame. Each change of
 * the frame index resizes the node bounds to the current image. Render draws that image with its
 * own color, alpha and flip flags, pivoting around the centre of the local bounds. With no frames,
 * or with a frame that has no texture, the bounds collapse to zero and nothing is drawn.
 */
using System.Collections.Generic;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class AtlasAnimatedFrameSprite : RenderNode2D
    {
        private SpriteEffects _spriteEffects;
        private readonly List<AtlasImage> _frames = new List<AtlasImage>();
        private int _animationFrame;
        private Color _color = Color.White;
        private float _alpha = 1;

        public AtlasAnimatedFrameSprite()
        {
            IsRenderable = true;
        }

        public int AnimationFrame
        {
            get { return _animationFrame; }
            set
            {
                // The index wraps by frame count: with 3 frames, setting 7 stores 1. A negative
                // value stays negative. Setting it before any frame is added divides by zero and
                // throws.
                _animationFrame = value % FrameCount;
                UpdateBounding();
            }
        }

        public int FrameCount { get { return _frames.Count; } }
        /// <summary>
        /// Null when no frames exist, which UpdateBounding and Render treat as "nothing to show".
        /// </summary>
        public AtlasImage CurrentFrame { get { return FrameCount == 0 ? null : _frames[_animationFrame]; } }

        public int AddFrame(AtlasImage frame)
        {
            _frames.Add(frame);
            // Returns the new frame's index, which can be passed to AnimationFrame.
            return FrameCount - 1;
        }

        public bool FlipHorizontally
        {
            // Both flips are bits in one SpriteEffects value, so each setter changes only its own
            // bit.
            get { return (_spriteEffects & SpriteEffects.FlipHorizontally) == SpriteEffects.FlipHorizontally; }
            set
            {
                if (value)
                    _spriteEffects |= SpriteEffects.FlipHorizontally;
                else
                    _spriteEffects &= ~SpriteEffects.FlipHorizontally;
            }
        }

        public bool FlipVertically
        {
            get { return (_spriteEffects & SpriteEffects.FlipVertically) == SpriteEffects.FlipVertically; }
            set
            {
                if (value)
                    _spriteEffects |= SpriteEffects.FlipVertically;
                else
                    _spriteEffects &= ~SpriteEffects.FlipVertically;
            }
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

        /// <summary>
        /// Bounds follow the current frame's pixel size, so frames of different sizes change the
        /// node's extent when AnimationFrame changes.
        /// </summary>
        protected override void UpdateBounding()
        {
            if (CurrentFrame == null || CurrentFrame.Texture == null)
            {
                UpdateBoundingBase(0, 0);
                return;
            }

            var width = CurrentFrame.Width;
            var height = CurrentFrame.Height;

            UpdateBoundingBase(width, height);
        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (CurrentFrame == null || CurrentFrame.Texture == null)
                return;

            // The origin is the centre of the local bounds, so rotation and scale pivot around the
            // middle of the image. The tint is the color premultiplied by alpha.
            renderContext.SpriteBatch.Draw(
                CurrentFrame.Texture,
                WorldPosition,
                CurrentFrame.Rectangle,
                _color * _alpha,
                WorldRotation,
                new Vector2(LocalBounds.Width / 2f, LocalBounds.Height / 2f),
                WorldScale,
                _spriteEffects,
                0);
        }
    }
}
