/*
 * Keeps a closed ring of at least three Vector2 vertices, where edge i joins vertex i to i+1 and
 * the last vertex joins back to the first. The constructor copies the input and reverses it when
 * its shoelace area is negative. IsVertexConvex and IsConvex read their In and Out results against
 * that winding. The indexer, AddPointAt and RemovePointAt do not re-run the reordering, so edits
 * through them can change what those results mean. ClassifyPoint reports On through
 * AEPoint.IsOnSegment before it counts crossings, and Split cuts the ring along a chord into two
 * new polygons.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Geometry
{
    /// <summary>
    ///     Represents a polygon ordered in CW direction.
    /// </summary>
    public class Polygon
    {
        private readonly List<Vector2> _vertices = new List<Vector2>();

        /// <summary>
        /// Initializes a new instance of the <see cref="Polygon"/> class.
        /// </summary>
        /// <param name="vertices">The vertices.</param>
        public Polygon(IEnumerable<Vector2> vertices)
        {
            // The input is enumerated twice: once here for the count and again for the copy. The
            // stored list is therefore independent of the caller's sequence.
            var pointCount = vertices.Count();
            if (pointCount < 3)
            {
                throw new GeometryException(string.Format("Polygon should be constructed with at least 3 vertices. But only {0} provided.", pointCount));
            }

            _vertices = new List<Vector2>(vertices);

            MakeClockWise();
        }

        public static Polygon FromPoints(params Vector2[] points)
        {
            return new Polygon(points);
        }

        public Vector2 this[int idx]
        {
            get
            {
                // Indexes do not wrap: -1 or PointCount throws instead of reaching the other end.
                // Setting a vertex does not re-check the winding.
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

        public bool IsConvex
        {
            get
            {
                // Every vertex is checked. A collinear vertex (On) still counts as convex, and a
                // single reflex vertex makes the whole polygon non-convex.
                for (int i = 0; i < PointCount; ++i)
                {
                    if (IsVertexConvex(i) == false) return false;
                }

                return true;
            }
        }

        public Vector4 BoundingBox
        {
            get { return GetBoundingBox(); }
        }

        public Vector2 Center
        {
            get
            {
                // This is the plain average of the vertices, not the area centroid:
                // (0,0),(2,0),(2,2),(1,1),(0,2) gives (1,1). PointCount is at least 3 here,
                // because the constructor and RemovePointAt keep it there.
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
                // Uses exact float equality and returns the first match, or -1 when no vertex
                // matches.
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

            // Packed as (minX, minY, maxX, maxY) in X, Y, Z and W.
            return new Vector4(minX, minY, maxX, maxY);
        }

        public void AddPointAt(Vector2 point, int idx)
        {
            // idx may equal PointCount, which appends. Otherwise the new point lands before the
            // old vertex at idx, which shifts that vertex and every later index up by one.
            if (!InBounds(idx) && idx != PointCount)
            {
                throw new GeometryException("Index out of bounds.");
            }

            _vertices.Insert(idx, point);
        }

        public void RemovePointAt(int idx)
        {
            // Keeps the ring at three or more vertices, which is the minimum the constructor
            // demands.
            if (PointCount == 3)
            {
                throw new GeometryException("Cannot remove a point from triangle.");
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

        public bool IsVertexConvex(int idx)
        {
            if (!InBounds(idx))
            {
                throw new GeometryException("Index out of bounds.");
            }

            // Neighbours wrap around the ring, so vertex 0 uses the last vertex as prev.
            var prev = idx == 0 ? PointCount - 1 : idx - 1;
            var next = idx == PointCount - 1 ? 0 : idx + 1;

            // The vertex is tested against the chord prev->next and is reflex only when it falls
            // on the In side. In the ring (0,0),(2,0),(2,2),(1,1),(0,2), vertex (1,1) against the
            // chord (2,2)->(0,2) gives v = 1, which is In, so it is not convex. Vertex (2,0)
            // against (0,0)->(2,2) gives a negative v and is convex.
            return AEPoint.ClassifyAgainstLine(_vertices[prev], _vertices[next], _vertices[idx]) != PointClassification.In;
        }

        private void MakeClockWise()
        {
            // The sign of the area of the polygon indicates clockwise or counterclockwise ordering.

            float area = 0;

            for (int i = 0; i < PointCount; ++i)
            {
                var j = i == PointCount - 1 ? 0 : i + 1;

                // Applies the shoelace formula over every edge, including the wrap edge from the
                // last vertex to the first.
                area += 0.5f * (_vertices[i].X * _vertices[j].Y - _vertices[j].X * _vertices[i].Y);
            }

            // Example: (0,0),(0,1),(1,1),(1,0) sums to -2, so the area is -1 and the ring is
            // stored as (1,0),(1,1),(0,1),(0,0). A zero area keeps the input order.
            if (area < 0)
            {
                _vertices.Reverse();
            }
        }

        public PointClassification ClassifyPoint(Vector2 point)
        {
            return ClassifyPoint(point, 0.0005f);
        }


        /// <summary>
        /// Points within epsilon of any edge's infinite line return On before the crossing counts,
        /// provided they lie within epsilon of the edge's extent.
        /// </summary>
        public PointClassification ClassifyPoint(Vector2 point, float epsilon)
        {
            // The boundary test runs first, so points within epsilon of an edge never reach the
            // parity counts.
            for (int i = 0; i < PointCount; ++i)
            {
                var j = (i + 1) % PointCount;
                if (AEPoint.IsOnSegment(_vertices[i], _vertices[j], point, epsilon))
                {
                    return PointClassification.On;
                }
            }

            // There are two parity counts: edges crossing the point's vertical line below it, and
            // edges crossing its horizontal line to its left. In is returned only when both counts
            // are odd.
            var crossingsUpward = 0;
            var crossingsDownward = 0;

            for (int j = 0; j < PointCount; ++j)
            {
                var k = j == PointCount - 1 ? 0 : j + 1;

                // Ignore horizontal lines
                if (System.Math.Abs(_vertices[j].X - _vertices[k].X) > epsilon)
                {
                    // Edges whose X extent is within epsilon were skipped just above, so this
                    // division never uses a near-zero span.
                    float t = (point.X - _vertices[j].X) / (_vertices[k].X - _vertices[j].X);

                    // Edge semi-divides the test point horizontally
                    if ((_vertices[j].X <= point.X) != (_vertices[k].X <= point.X) && _vertices[j].Y + (_vertices[k].Y - _vertices[j].Y) * t < point.Y)
                    {
                        ++crossingsUpward;
                    }
                }

                // Ignore vertical lines
                if (System.Math.Abs(_vertices[j].Y - _vertices[k].Y) > epsilon)
                {
                    float t = (point.Y - _vertices[j].Y) / (_vertices[k].Y - _vertices[j].Y);

                    // Edge semi-divides the test point vertically
                    if ((_vertices[j].Y <= point.Y) != (_vertices[k].Y <= point.Y) && _vertices[j].X + (_vertices[k].X - _vertices[j].X) * t < point.X)
                    {
                        ++crossingsDownward;
                    }
                }
            }

            if ((crossingsDownward % 2 == 1) && (crossingsUpward % 2 == 1))
            {
                return PointClassification.In;
            }
            else
            {
                return PointClassification.Out;
            }
        }

        public Polygon Clone()
        {
            // Copies the list. The constructor's winding check leaves an already reordered ring
            // unchanged.
            return new Polygon(_vertices);
        }

        /// <summary>
        ///     Splits the polygon into two polygons at pointA and pointB.
        ///     Yields null if the polygon cannot be split at these points.
        /// </summary>
        /// <param name="pointA"></param>
        /// <param name="pointB"></param>
        /// <returns></returns>
        public IEnumerable<Polygon> Split(int pointA, int pointB)
        {
            // Adjacent indices fail the check, including first and last vertex; indices at or
            // past PointCount are not checked and throw from the list.
            if (PointCount == 3 || System.Math.Abs(pointA - pointB) == 1 || System.Math.Abs(pointA - pointB) == PointCount - 1 || pointA < 0 || pointB < 0)
            {
                // A rejected split yields one null element, not an empty sequence, so callers need
                // to check the first item.
                yield return null;
                yield break;
            }

            // collect points for seg from vertA to vertB
            var vertices1 = new List<Vector2>();
            // This is an iterator, so index errors appear only when the result is enumerated.
            vertices1.Add(_vertices[pointA]);
            var i = (pointA + 1) % PointCount;
            // Walks forward with wrap-around from pointA to pointB, and both chord ends go into
            // each half. With 5 vertices, Split(0,2) gives v0,v1,v2 and v2,v3,v4,v0.
            while (i != pointB)
            {
                vertices1.Add(_vertices[i]);
                i = (i + 1) % PointCount;
            }

            vertices1.Add(_vertices[pointB]);

            // collect points for seg from vertB to vertA
            var vertices2 = new List<Vector2>();
            vertices2.Add(_vertices[pointB]);
            i = (pointB + 1) % PointCount;
            while (i != pointA)
            {
                vertices2.Add(_vertices[i]);
                i = (i + 1) % PointCount;
            }

            vertices2.Add(_vertices[pointA]);

            // set new polys
            yield return new Polygon(vertices1);
            // Each half goes through the constructor, so it is stored reversed if its own shoelace
            // area is negative.
            yield return new Polygon(vertices2);
        }
    }
}
