/*
 * Holds an open chain of at least two Vector2 vertices in the given order. The chain is never
 * reordered, and no segment joins the last vertex back to the first. It offers bounds-checked
 * indexing, insertion and removal, a vertex-average center and an axis-aligned box. Its point test
 * only separates On from Out, using AEPoint.IsOnSegment over consecutive pairs.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Geometry
{
    public class Polyline
    {
        private readonly List<Vector2> _vertices = new List<Vector2>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Polyline"/> class.
        /// </summary>
        /// <param name="vertices">The vertices.</param>
        public Polyline(IEnumerable<Vector2> vertices)
        {
            // Counts by enumerating the input, then enumerates again to copy it, so the stored
            // list is independent of the caller's sequence.
            var pointCount = vertices.Count();
            if (pointCount < 2)
            {
                throw new GeometryException(string.Format("Polyline should be constructed with at least 2 vertices. But only {0} provided.", pointCount));
            }

            _vertices = new List<Vector2>(vertices);
        }

        public static Polyline FromPoints(params Vector2[] points)
        {
            return new Polyline(points);
        }

        public Vector2 this[int idx]
        {
            get
            {
                // Indexes do not wrap: idx must lie in 0..PointCount-1, or the call throws.
                if (InBounds(idx) == false)
                {
                    throw new GeometryException("Index out of bounds.");
                }
                return _vertices[idx];
            }

            set
            {
                if (InBounds(idx) == false)
                {
                    throw new GeometryException("Index out of bounds.");
                }
                _vertices[idx] = value;
            }
        }

        public int PointCount
        {
            get { return _vertices.Count; }
        }

        public Vector4 BoundingBox
        {
            get { return GetBoundingBox(); }
        }

        public Vector2 Center
        {
            get
            {
                // This is the average of the vertices, not the midpoint by length:
                // (0,0),(1,0),(10,0) gives (11/3, 0). PointCount never drops below 2, so the
                // divisor is nonzero.
                var center = Vector2.Zero;

                foreach (Vector2 v in _vertices)
                {
                    center.X += v.X;
                    center.Y += v.Y;
                }

                center /= PointCount;

                return center;
            }
        }

        public IEnumerable<Vector2> Points
        {
            get { return _vertices; }
        }

        public int GetPointIndex(Vector2 point)
        {
            int i = 0;
            foreach (var v in _vertices)
            {
                // Uses exact equality and returns the first match, or -1 when the point is absent.
                if (v == point) return i;
                ++i;
            }

            return -1;
        }

        private Vector4 GetBoundingBox()
        {
            if (_vertices.Count == 0)
            {
                return Vector4.Zero;
            }

            float minX, maxX, minY, maxY;

            minX = _vertices[0].X;
            maxX = _vertices[0].X;
            minY = _vertices[0].Y;
            maxY = _vertices[0].Y;

            foreach (Vector2 v in _vertices)
            {
                if (minX > v.X) minX = v.X;
                if (maxX < v.X) maxX = v.X;
                if (minY > v.Y) minY = v.Y;
                if (maxY < v.Y) maxY = v.Y;
            }

            // The order is (minX, minY, maxX, maxY).
            return new Vector4(minX, minY, maxX, maxY);
        }

        public void AddPointAt(Vector2 point, int idx)
        {
            // idx == PointCount appends. Otherwise the point goes before the current vertex at
            // idx, and later indices move up by one.
            if (!InBounds(idx) && idx != PointCount)
            {
                throw new GeometryException("Index out of bounds.");
            }

            _vertices.Insert(idx, point);
        }

        public void RemovePointAt(int idx)
        {
            // Stops the chain shrinking below two vertices, matching the constructor's minimum.
            if (PointCount == 2)
            {
                throw new GeometryException("Cannot remove a point from line.");
            }

            if (!InBounds(idx))
            {
                throw new GeometryException("Index out of bounds.");
            }

            _vertices.RemoveAt(idx);
        }

        private bool InBounds(int idx)
        {
            return _vertices.Count != 0 && idx >= 0 && idx < _vertices.Count;
        }

        public PointClassification ClassifyPoint(Vector2 point)
        {
            return ClassifyPoint(point, 0.0005f);
        }

        /// <summary>
        /// Only segments between neighbours are tested and the last point does not join the first;
        /// a point on a segment's line beyond its ends is not On.
        /// </summary>
        public PointClassification ClassifyPoint(Vector2 point, float epsilon)
        {
            // The loop stops at PointCount - 2 so that j stays in range. For (0,0),(2,0),(2,2),
            // the point (1,0) is On for the first segment. The point (3,0) lies on that segment's
            // line but past its end, and is Out.
            for (int i = 0; i < PointCount - 1; ++i)
            {
                var j = i + 1;
                if (AEPoint.IsOnSegment(_vertices[i], _vertices[j], point, epsilon))
                {
                    return PointClassification.On;
                }
            }

            return PointClassification.Out;
        }

        public Polyline Clone()
        {
            // Copies the vertices into a new chain, so later edits to either chain leave the other
            // unchanged.
            return new Polyline(_vertices);
        }
    }
}
