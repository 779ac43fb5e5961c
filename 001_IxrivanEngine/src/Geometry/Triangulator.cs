/*
 * Splits a polygon into triangles lazily, working on a clone, so the caller's polygon is unchanged
 * and the work happens only as the result is enumerated. Each pass returns a triangle or a convex
 * quad directly. Otherwise it picks a convex vertex and clips it as an ear if no other vertex lies
 * inside that ear. If a vertex does lie inside, it splits the polygon along a diagonal to the
 * deepest such vertex and triangulates both halves recursively.
 */
using Microsoft.Xna.Framework;
namespace Ixrivan.Engine.Geometry
{
    using System.Collections.Generic;
    using System.Linq;

    public class Triangulator
    {
        public static IEnumerable<Triangle> Triangulate(Polygon polygon)
        {
            polygon = polygon.Clone();
            while (true)
            {
                if (polygon.PointCount == 3)
                {
                    yield return new Triangle(polygon[0], polygon[1], polygon[2]);
                    yield break;
                }

                // Chooses the diagonal whose two triangles have the closer areas. Areas 6 and 6
                // across 0-2 against 9 and 3 across 1-3 give s1 = 0 and s2 = 6, so 0-2 is used.
                if (polygon.PointCount == 4 && polygon.IsConvex)
                {
                    var s1 = System.Math.Abs(Triangle.Square(polygon[0], polygon[1], polygon[2]) - Triangle.Square(polygon[0], polygon[2], polygon[3]));
                    var s2 = System.Math.Abs(Triangle.Square(polygon[0], polygon[1], polygon[3]) - Triangle.Square(polygon[1], polygon[2], polygon[3]));
                    if (s1 < s2)
                    {
                        yield return new Triangle(polygon[0], polygon[1], polygon[2]);
                        yield return new Triangle(polygon[0], polygon[2], polygon[3]);
                        yield break;
                    }

                    yield return new Triangle(polygon[0], polygon[1], polygon[3]);
                    yield return new Triangle(polygon[1], polygon[2], polygon[3]);
                    yield break;
                }

                var mostConvexVertex = Triangulator.FindMostConvexPoint(polygon);
                // With no convex vertex no ear can be found, so enumeration ends with the
                // triangles already produced.
                if (mostConvexVertex == -1)
                {
                    break;
                }

                var pA = (mostConvexVertex - 1 + polygon.PointCount) % polygon.PointCount;
                var pC = (mostConvexVertex + 1) % polygon.PointCount;
                var mostIntrudingVertex = Triangulator.FindMostIntrudingVertex(polygon, pA, mostConvexVertex, pC);
                // Nothing lies strictly inside the ear, so the ear is emitted and its tip is
                // removed. Points on the ear's edges do not block it, because only In counts.
                if (mostIntrudingVertex == -1)
                {
                    yield return new Triangle(polygon[pA], polygon[mostConvexVertex], polygon[pC]);
                    
                    polygon.RemovePointAt(mostConvexVertex);
                    continue;
                }
                // The pieces from splitting along the diagonal are triangulated by recursive calls
                // and streamed out in turn.
                var triangles = polygon.Split(mostConvexVertex, mostIntrudingVertex);
                foreach (var triangle in triangles.SelectMany(Triangulator.Triangulate))
                {
                    yield return triangle;
                }
                yield break;
            }
        }

        /// <summary>
        /// Picks the convex vertex whose edges are closest to perpendicular, meaning the smallest
        /// |cos|. The start value 2 exceeds any |cos|, so any convex vertex replaces -1.
        /// </summary>
        private static int FindMostConvexPoint(Polygon polygon)
        {
            var mostConvexVertex = -1;
            var minValue = 2.0f;
            for (var i = 0; i < polygon.PointCount; i++)
            {
                if (!polygon.IsVertexConvex(i))
                {
                    continue;
                }
                
                var value = System.Math.Abs(Triangulator.GetCosAngleAtConvexVertex(polygon, i));
                if (value >= minValue)
                {
                    continue;
                }
                
                mostConvexVertex = i;
                minValue = value;
            }

            return mostConvexVertex;
        }

        private static float GetCosAngleAtConvexVertex(Polygon polygon, int point)
        {
            var pA = (point - 1 + polygon.PointCount)%polygon.PointCount;
            var pB = (point + 1)%polygon.PointCount;

            var ax = polygon[point].X - polygon[pA].X;
            var ay = polygon[point].Y - polygon[pA].Y;
            var bx = polygon[pB].X - polygon[point].X;
            var by = polygon[pB].Y - polygon[point].Y;

            // Cosine of the turn from edge prev->point to edge point->next. Edges (1, 0) then (0,
            // 1) give 0, a right angle.
            return (ax*bx + ay*by)/(float)(System.Math.Sqrt(ax*ax + ay*ay)*System.Math.Sqrt(bx*bx + by*by));
        }

        /// <summary>
        /// Returns the vertex strictly inside triangle A-B-C that lies farthest from line A-C, or
        /// -1 if there is none.
        /// </summary>
        private static int FindMostIntrudingVertex(Polygon polygon, int pointA, int pointB, int pointC)
        {
            var max = -1.0f;
            var maxIdx = -1;

            for (var i = 0; i < polygon.PointCount; i++)
            {
                if (i == pointA || i == pointB || i == pointC)
                {
                    continue;
                }

                if (Triangle.ClassifyPoint(polygon[pointA], polygon[pointB], polygon[pointC], polygon[i]) != PointClassification.In)
                {
                    continue;
                }

                var d = AEPoint.DistanceToLine(polygon[pointA], polygon[pointC], polygon[i]);
                if (d <= max)
                {
                    continue;
                }

                max = d;
                maxIdx = i;
            }

            return maxIdx;
        }
    }
}
