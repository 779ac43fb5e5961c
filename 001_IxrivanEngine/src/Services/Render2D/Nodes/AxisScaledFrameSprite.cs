/*
 * A frame sprite that scales its X and Y axes independently instead of using one uniform scale.
 * ScaleAxis marks the scale dirty and invalidates the matrices. RebuildLocalMatrix then recreates
 * only the cached translation, rotation or scale parts whose flags are set, and combines them.
 * RecalcWorldParameters also derives a per-axis world scale from the parent according to the
 * transform inheritance mode. Render passes that per-axis scale to SpriteBatch.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class AxisScaledFrameSprite : FrameSprite
    {
        /// <summary>
        /// Starts at one on both axes, so a new sprite draws at its image size.
        /// </summary>
        private Vector2 _scaleAxis = Vector2.One;
        private Vector2 _worldScaleAxis;

        public AxisScaledFrameSprite()
        {
            // Counts constructed instances in the static _j.
            _j++;
        }
        
        public Vector2 ScaleAxis
        {
            get { return _scaleAxis; }
            set
            {
                Rotation = 0;
                _scaleAxis = value;
                _scaleChanged = true;
                // Both matrices are invalidated so the next world query rebuilds the local matrix
                // with the new scale.
                _InvalidateWorldMatrix(true, true);
            }
        }

        public Vector2 WorldScaleAxis
        {
            get
            {
                RecalcWorldParameters();
                return _worldScaleAxis;
            }
        }

        protected override void RebuildLocalMatrix()
        {
            // Skips all work when nothing has been marked since the last rebuild, leaving the
            // cached _localMatrix as it is.
            if (!IsLocalMatrixNew)
                return;

            if (_positionChanged)
            {
                _cachedTranslation = Matrix.CreateTranslation(Position.X, Position.Y, 0);
                _positionChanged = false;
            }

            if (_rotationChanged)
            {
                _cachedRotation = Matrix.CreateRotationZ(Rotation);
                _rotationChanged = false;
            }

            if (_scaleChanged)
            {
                _cachedScale = Matrix.CreateScale(_scaleAxis.X, _scaleAxis.Y, 1);
                _scaleChanged = false;
            }

            // The XNA matrices multiply as row vectors, so scale applies first, then rotation,
            // then translation.
            Matrix.Multiply(ref _cachedScale, ref _cachedRotation, out _localMatrix);
            Matrix.Multiply(ref _localMatrix, ref _cachedTranslation, out _localMatrix);
        }

        protected override void RecalcWorldParameters()
        {
            if (!IsWorldMatrixNew)
                return;

            // Nesting under another AxisScaledFrameSprite throws as soon as world parameters are
            // needed.
            if (Parent is AxisScaledFrameSprite)
                throw new Exception("AxisScaledFrameSprite does not support children");

            RebuildLocalMatrix();
            base.RecalcWorldParameters();

            if (Parent == null)
            {
                _worldScaleAxis = _scaleAxis;
                return;
            }

            // For every mode except PositionOnly, the world axis scale is the parent's Scale times
            // the local axis. For example, a parent scale of 2 on both axes with an axis of (1,3)
            // gives (2,6). Any other inheritance value leaves the previous world axis untouched.
            if (_transformInheritance == TransformInheritance.All)
            {
                _worldScaleAxis = Parent.Scale * _scaleAxis;
                return;
            }

            if (_transformInheritance == TransformInheritance.PositionOnly)
            {
                _worldScaleAxis = _scaleAxis;
                return;
            }

            if (_transformInheritance == TransformInheritance.RotScaleOnly)
            {
                _worldScaleAxis = Parent.Scale * _scaleAxis;
                return;
            }

            if (_transformInheritance == TransformInheritance.PositionAndLocalRotScale)
            {
                _worldScaleAxis = Parent.Scale * _scaleAxis;
                return;
            }

        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (Texture == null)
                return;

            // The getter recalculates stale world parameters before the value is used.
            var worldScale = WorldScaleAxis;

            renderContext.SpriteBatch.Draw(
                Texture,
                WorldPosition,
                Image.Rectangle,
                Color * Alpha,
                WorldRotation,
                new Vector2(LocalBounds.Width / 2f, LocalBounds.Height / 2f),
                worldScale,
                _spriteEffects,
                0);
        }

        private static int _j;
    }
}
