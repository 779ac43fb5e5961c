/*
 * Draws an atlas image as a nine-slice panel of any Size. SliceOffset insets split the source
 * rectangle into four corners, four edges and a centre. Corners are not stretched, top and bottom
 * edges stretch horizontally, left and right edges stretch vertically, and the centre stretches
 * both ways. Setting Image, Size or Offset recomputes all source rectangles, stretch factors and
 * origins. Render issues nine SpriteBatch draws whose offsets are rotated about WorldPosition, so
 * the pieces stay joined and the panel is centred on that position. Width and Height report Size,
 * so bounds follow the target size rather than the image.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Geometry;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    /// <summary>
    /// Insets in source-image pixels from each edge, marking off the corner and edge slices.
    /// </summary>
    public struct SliceOffset
    {
        public int Top;
        public int Bottom;
        public int Left;
        public int Right;

        public SliceOffset(int top, int bottom, int left, int right)
        {
            Top = top;
            Bottom = bottom;
            Left = left;
            Right = right;
        }
    }

    public class SlicedSprite : FrameSprite
    {
        #region Fields & Properties

        private Rectangle _topLeft;
        private Rectangle _bottomLeft;
        private Rectangle _topRight;
        private Rectangle _bottomRight;
        private Rectangle _left;
        private Rectangle _right;
        private Rectangle _bottom;
        private Rectangle _top;
        private Rectangle _center;
        /// <summary>
        /// Stretch factors for the edges and centre, computed in _RecalculateRectangles and
        /// multiplied by WorldScale at draw time.
        /// </summary>
        private Vector2 _widthScale;
        private Vector2 _heightScale;
        private Vector2 _centerScale;
        /// <summary>
        /// Origins are the centres of each source piece in source pixels, so every piece is
        /// positioned, rotated and scaled about its own centre.
        /// </summary>
        private Vector2 _cornerTLOrigin;
        private Vector2 _cornerBLOrigin;
        private Vector2 _cornerTROrigin;
        private Vector2 _cornerBROrigin;
        private Vector2 _centerOrigin;
        private Vector2 _widthTopOrigin;
        private Vector2 _widthBottomOrigin;
        private Vector2 _heightLeftOrigin;
        private Vector2 _heightRightOrigin;
        private Vector2 _size;
        private SliceOffset _offset;

        public Vector2 Size
        {
            get
            {
                return _size;
            }
            set
            {
                // Every setter redoes all derived values, so the order in which Size, Offset and
                // Image are set does not change the final result.
                _size = value;
                _RecalculateRectangles();
                UpdateBounding();
            }
        }

        public SliceOffset Offset
        {
            get
            {
                return _offset;
            }
            set
            {
                _offset = value;
                _RecalculateRectangles();
                UpdateBounding();
            }
        }

        public override float Width
        {
            get { return _size.X; }
        }

        public override float Height
        {
            get { return _size.Y; }
        }
        
        #endregion

        #region Constructors

        public SlicedSprite()
        {
            IsRenderable = true;
        }

        public SlicedSprite(AtlasImage atlasImage, Vector2 size, SliceOffset offset)
        {
            IsRenderable = true;
            // Image is assigned first, so the recalculations triggered by Size and Offset already
            // use the real source rectangle.
            Image = atlasImage;
            Size = size;
            Offset = offset;
        }
        #endregion

        #region Methods

        protected internal override void Render(RenderContext renderContext)
        {
            if (Image == null)
                return;

            Vector2 position = WorldPosition;
            Matrix rotation = Matrix.CreateRotationZ(WorldRotation);
            // Half-distances from the centre to the middle of each border piece. With Size.X 100,
            // Left 8, Right 16 and scale 1, halfSizeX is 46 and halfSizeXRight is 42, so the left
            // pieces are centred at -46 (spanning -50 to -42) and the right ones at 42 (spanning
            // 34 to 50).
            float halfSizeY = (_size.Y - _offset.Top) / 2f * WorldScale.Y;
            float halfSizeYBottom = (_size.Y - _offset.Bottom) / 2f * WorldScale.Y;
            float halfSizeX = (_size.X - _offset.Left) / 2f * WorldScale.X;
            float halfSizeXRight = (_size.X - _offset.Right) / 2f * WorldScale.X;

            // Corners are drawn at WorldScale only, so Size never stretches them.
            renderContext.SpriteBatch.Draw(Texture,
                                    position + Vector2.Transform(new Vector2(-halfSizeX, -halfSizeY), rotation),
                                    _topLeft,
                                    _color * _alpha, WorldRotation, _cornerTLOrigin, WorldScale, _spriteEffects, 0); // TL

            renderContext.SpriteBatch.Draw(Texture,
                                   position + Vector2.Transform(new Vector2(-halfSizeX, halfSizeYBottom), rotation),
                                   _bottomLeft,
                                   _color * _alpha, WorldRotation, _cornerBLOrigin, WorldScale, _spriteEffects, 0); // BL

            renderContext.SpriteBatch.Draw(Texture,
                                   position + Vector2.Transform(new Vector2(halfSizeXRight, -halfSizeY), rotation),
                                   _topRight,
                                   _color * _alpha, WorldRotation, _cornerTROrigin, WorldScale, _spriteEffects, 0); // TR

            renderContext.SpriteBatch.Draw(Texture,
                                   position + Vector2.Transform(new Vector2(halfSizeXRight, halfSizeYBottom), rotation),
                                   _bottomRight,
                                   _color * _alpha, WorldRotation, _cornerBROrigin, WorldScale, _spriteEffects, 0); // BR

            
            // Left and right edges use the vertical stretch; the y offset -halfSizeY +
            // halfSizeYBottom centres them between the top and bottom insets.
            renderContext.SpriteBatch.Draw(Texture,
                                   position + Vector2.Transform(new Vector2(-halfSizeX, -halfSizeY + halfSizeYBottom), rotation),
                                   _left,
                                   _color* _alpha, WorldRotation, _heightLeftOrigin, _HeightScale, _spriteEffects, 0); // L

            renderContext.SpriteBatch.Draw(Texture,
                                   position + Vector2.Transform(new Vector2(halfSizeXRight, -halfSizeY + halfSizeYBottom), rotation),
                                   _right,
                                   _color * _alpha, WorldRotation, _heightRightOrigin, _HeightScale, _spriteEffects, 0); // R

            
            // Top and bottom edges use the horizontal stretch; with the numbers above, -46 + 42
            // puts their centre at -4, midway between -42 and 34.
            renderContext.SpriteBatch.Draw(Texture,
                                   position + Vector2.Transform(new Vector2(-halfSizeX + halfSizeXRight, -halfSizeY), rotation),
                                    _top,
                                    _color * _alpha, WorldRotation, _widthTopOrigin, _WidthScale, _spriteEffects, 0); // T

            renderContext.SpriteBatch.Draw(Texture,
                                   position + Vector2.Transform(new Vector2(-halfSizeX + halfSizeXRight, halfSizeYBottom), rotation),
                                   _bottom,
                                   _color * _alpha, WorldRotation, _widthBottomOrigin, _WidthScale, _spriteEffects, 0); // B


            // The centre combines both offsets and both stretch factors.
            renderContext.SpriteBatch.Draw(Texture,
                                   position + Vector2.Transform(new Vector2(-halfSizeX + halfSizeXRight, -halfSizeY + halfSizeYBottom), rotation),
                                   _center,
                                   _color * _alpha, WorldRotation, _centerOrigin, _CenterScale, _spriteEffects, 0); // C
        }

        public override AtlasImage Image
        {
            get
            {
                return _atlasImage;
            }
            set
            {
                // Replacing the image recalculates rectangles and bounds against its source
                // rectangle.
                _atlasImage = value;
                _RecalculateRectangles();
                UpdateBounding();
            }
        }

        private Vector2 _WidthScale
        {
            // Component-wise product, so only the X axis of WorldScale gets the stretch, since the
            // Y factor is 1.
            get { return WorldScale * _widthScale; }
        }

        private Vector2 _HeightScale
        {
            get { return WorldScale * _heightScale; }
        }

        private Vector2 _CenterScale
        {
            get { return WorldScale * _centerScale; }
        }

        private void _RecalculateRectangles()
        {
            // Without an image nothing is computed, and earlier derived values stay until an image
            // is assigned.
            if (Image != null)
            {
                var rect = Image.Rectangle;

                // For a 32x32 source at (0,0) with every inset 8, the corners are 8x8, _top is (8,
                // 0, 16, 8), _left is (0, 8, 8, 16) and _center is (8, 8, 16, 16).
                _topLeft = new Rectangle(rect.X, rect.Y, _offset.Left, _offset.Top);
                _bottomLeft = new Rectangle(rect.X, rect.Y + rect.Height - _offset.Bottom, _offset.Left, _offset.Bottom);
                _topRight = new Rectangle(rect.X + rect.Width - _offset.Right, rect.Y, _offset.Right, _offset.Top);
                _bottomRight = new Rectangle(rect.X + rect.Width - _offset.Right, rect.Y + rect.Height - _offset.Bottom, _offset.Right, _offset.Bottom);
                _left = new Rectangle(rect.X, rect.Y + _offset.Top, _offset.Left, rect.Height - _offset.Top - _offset.Bottom);
                // _right, _bottom and _center reuse _left.Height and _top.Width, so those two must
                // be computed first.
                _right = new Rectangle(rect.X + rect.Width - _offset.Right, rect.Y + _offset.Top, _offset.Right, _left.Height);
                _top = new Rectangle(rect.X + _offset.Left, rect.Y, rect.Width - _offset.Left - _offset.Right, _offset.Top);
                _bottom = new Rectangle(rect.X + _offset.Left, rect.Y + rect.Height - _offset.Bottom, _top.Width, _offset.Bottom);
                _center = new Rectangle(rect.X + _offset.Left, rect.Y + _offset.Top, _top.Width, _left.Height);

                // Target middle size over source middle size: with Size (100, 50) and the 32x32
                // example, widthScale.X is (100 - 16) / 16 = 5.25 and heightScale.Y is (50 - 16) /
                // 16 = 2.125. A zero source middle makes the float division yield infinity or NaN.
                _widthScale = new Vector2((_size.X - _offset.Left - _offset.Right) / (rect.Width - _offset.Left - _offset.Right), 1);
                _heightScale = new Vector2(1, (_size.Y - _offset.Top - _offset.Bottom) / (rect.Height - _offset.Top - _offset.Bottom));
                _centerScale = new Vector2(_widthScale.X, _heightScale.Y);

                // Each origin is half of its piece's width and height in source pixels.
                _cornerTLOrigin = new Vector2(_offset.Left / 2f, _offset.Top / 2f);
                _cornerBLOrigin = new Vector2(_offset.Left / 2f, _offset.Bottom / 2f);
                _cornerTROrigin = new Vector2(_offset.Right / 2f, _offset.Top / 2f);
                _cornerBROrigin = new Vector2(_offset.Right / 2f, _offset.Bottom / 2f);
                _heightLeftOrigin = new Vector2(_offset.Left / 2f, _left.Height / 2f);
                _heightRightOrigin = new Vector2(_offset.Right / 2f, _right.Height / 2f);
                _widthTopOrigin = new Vector2(_top.Width / 2f, _offset.Top / 2f);
                _widthBottomOrigin = new Vector2(_bottom.Width / 2f, _offset.Bottom / 2f);
                _centerOrigin = new Vector2(_top.Width / 2f, _left.Height / 2f);
            }
        }
        #endregion

        protected override void UpdateBounding()
        {
            // Without an image the base bounds get zero dimensions; otherwise they use Size
            // through Width and Height.
            if (Image == null)
            {
                UpdateBoundingBase(0.0f, 0.0f);
                return;
            }
            UpdateBoundingBase(Width, Height);
        }
    }
}
