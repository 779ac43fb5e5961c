using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Geometry
{
    /// <summary>
    /// Axis-aligned float rectangle in screen orientation: Top is the smaller Y and Bottom the larger.
    /// Empty has Left/Top above Right/Bottom, so it is the identity of Union, intersects nothing and
    /// reports zero Width, Height and Area.
    /// </summary>
    public struct BoundingBox2D
    {
        public static readonly BoundingBox2D Empty = new BoundingBox2D(float.MaxValue, float.MaxValue, float.MinValue, float.MinValue);

        /// <summary>
        /// Covers the whole plane; a node with these bounds is never culled.
        /// </summary>
        public static readonly BoundingBox2D MaxValue = new BoundingBox2D(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);

        private readonly float _left;
        private readonly float _top;
        private readonly float _right;
        private readonly float _bottom;

        public BoundingBox2D(float left, float top, float right, float bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        /// <summary>
        /// Box from a top-left corner and a size, e.g. (10, 20, 100, 50) spans 10..110 by 20..70.
        /// </summary>
        public static BoundingBox2D FromRect(float x, float y, float width, float height)
        {
            return new BoundingBox2D(x, y, x + width, y + height);
        }

        public float Left { get { return _left; } }

        public float Top { get { return _top; } }

        public float Right { get { return _right; } }

        public float Bottom { get { return _bottom; } }

        public float Width { get { return IsEmpty ? 0 : _right - _left; } }

        public float Height { get { return IsEmpty ? 0 : _bottom - _top; } }

        public float Area { get { return Width * Height; } }

        public Vector2 Size { get { return new Vector2(Width, Height); } }

        public Vector2 Center { get { return new Vector2((_left + _right) / 2, (_top + _bottom) / 2); } }

        private bool IsEmpty { get { return _left > _right || _top > _bottom; } }

        /// <summary>
        /// Edges count as inside, so boxes that only touch intersect.
        /// </summary>
        public bool IntersectsWith(BoundingBox2D other)
        {
            if (IsEmpty || other.IsEmpty)
                return false;
            return _left <= other._right && other._left <= _right &&
                   _top <= other._bottom && other._top <= _bottom;
        }

        public bool ContainsPoint(float x, float y)
        {
            return x >= _left && x <= _right && y >= _top && y <= _bottom;
        }

        /// <summary>
        /// Common part of both boxes, or Empty when they do not intersect.
        /// </summary>
        public BoundingBox2D Intersect(BoundingBox2D other)
        {
            if (!IntersectsWith(other))
                return Empty;
            return new BoundingBox2D(Math.Max(_left, other._left), Math.Max(_top, other._top),
                                     Math.Min(_right, other._right), Math.Min(_bottom, other._bottom));
        }

        public float IntersectionArea(BoundingBox2D other)
        {
            return Intersect(other).Area;
        }

        /// <summary>
        /// Smallest box holding both; a union with Empty gives the other box unchanged.
        /// </summary>
        public BoundingBox2D Union(BoundingBox2D other)
        {
            return new BoundingBox2D(Math.Min(_left, other._left), Math.Min(_top, other._top),
                                     Math.Max(_right, other._right), Math.Max(_bottom, other._bottom));
        }

        /// <summary>
        /// Union of every box in the sequence; an empty sequence gives Empty.
        /// </summary>
        public static BoundingBox2D Union(IEnumerable<BoundingBox2D> boxes)
        {
            var result = Empty;
            foreach (var box in boxes)
                result = result.Union(box);
            return result;
        }

        public BoundingBox2D Offset(float x, float y)
        {
            if (IsEmpty)
                return this;
            return new BoundingBox2D(_left + x, _top + y, _right + x, _bottom + y);
        }

        /// <summary>
        /// Box around the four transformed corners, so a rotation makes it grow, e.g. a 2x2 box
        /// turned by 45 degrees gives about 2.83x2.83. A box too large for the transform (MaxValue)
        /// stays MaxValue.
        /// </summary>
        public BoundingBox2D Transform(ref Matrix matrix)
        {
            if (IsEmpty)
                return Empty;

            var p1 = Vector2.Transform(new Vector2(_left, _top), matrix);
            var p2 = Vector2.Transform(new Vector2(_right, _top), matrix);
            var p3 = Vector2.Transform(new Vector2(_right, _bottom), matrix);
            var p4 = Vector2.Transform(new Vector2(_left, _bottom), matrix);

            var left = Math.Min(Math.Min(p1.X, p2.X), Math.Min(p3.X, p4.X));
            var top = Math.Min(Math.Min(p1.Y, p2.Y), Math.Min(p3.Y, p4.Y));
            var right = Math.Max(Math.Max(p1.X, p2.X), Math.Max(p3.X, p4.X));
            var bottom = Math.Max(Math.Max(p1.Y, p2.Y), Math.Max(p3.Y, p4.Y));

            if (float.IsNaN(left) || float.IsNaN(top) || float.IsNaN(right) || float.IsNaN(bottom))
                return MaxValue;

            return new BoundingBox2D(left, top, right, bottom);
        }

        public override string ToString()
        {
            if (IsEmpty)
                return "{Empty}";
            return String.Format(CultureInfo.InvariantCulture, "{{L:{0} T:{1} R:{2} B:{3}}}", _left, _top, _right, _bottom);
        }
    }
}
