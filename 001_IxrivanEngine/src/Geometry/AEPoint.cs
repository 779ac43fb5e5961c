/*
 * Static 2D point tests on Vector2. ClassifyAgainstLine sorts a point by its signed perpendicular
 * distance to a line, and IsOnSegment adds a range check to its On result. DistanceToLine gives
 * the unsigned distance to an infinite line, and Distance builds on DistanceSqr. Polygon and
 * Polyline use ClassifyAgainstLine and IsOnSegment for their point and vertex tests.
 */
using System;
using Microsoft.Xna.Framework;
using Mth = System.Math;

namespace Ixrivan.Engine.Geometry
{
    public class AEPoint
    {
        public static PointClassification ClassifyAgainstLine(Vector2 linePoint1, Vector2 linePoint2, Vector2 testPoint)
        {
            // Uses a fixed tolerance of 0.0005 units for the On band.
            return ClassifyAgainstLine(linePoint1, linePoint2, testPoint, 0.0005f);
        }

        public static PointClassification ClassifyAgainstLine(Vector2 linePoint1, Vector2 linePoint2, Vector2 testPoint, float epsilon)
        {
            // a, b and c describe the line a*x + b*y + c = 0 through both points, so v is a signed
            // distance. For the line (0,0)->(1,0): a = 0, b = 1 and c = 0, which gives v = y. The
            // point (0,1) is In and (0,-1) is Out.
            float a = linePoint1.Y - linePoint2.Y;
            float b = linePoint2.X - linePoint1.X;
            float c = (linePoint1.X * linePoint2.Y) - (linePoint1.Y * linePoint2.X);

            double v = (a * testPoint.X + b * testPoint.Y + c) / Mth.Sqrt(a * a + b * b);

            // v is normalised, so epsilon is a distance in world units on either side of the line.
            if (Mth.Abs(v) < epsilon)
            {
                return PointClassification.On;
            }
            else if (v > 0)
            {
                return PointClassification.In;
            }
            else
            {
                return PointClassification.Out;
            }
        }

        /// <summary>
        /// On against the segment's line and within epsilon of its extent, so a point on the line
        /// beyond either end is not on the segment.
        /// </summary>
        public static bool IsOnSegment(Vector2 segmentPoint1, Vector2 segmentPoint2, Vector2 testPoint, float epsilon)
        {
            return ClassifyAgainstLine(segmentPoint1, segmentPoint2, testPoint, epsilon) == PointClassification.On
                && testPoint.X >= Mth.Min(segmentPoint1.X, segmentPoint2.X) - epsilon
                && testPoint.X <= Mth.Max(segmentPoint1.X, segmentPoint2.X) + epsilon
                && testPoint.Y >= Mth.Min(segmentPoint1.Y, segmentPoint2.Y) - epsilon
                && testPoint.Y <= Mth.Max(segmentPoint1.Y, segmentPoint2.Y) + epsilon;
        }

        public static float DistanceToLine(Vector2 linePointA, Vector2 linePointB, Vector2 point)
        {
            // Uses the same line form with the roles of the coefficients swapped, and the absolute
            // value drops the side. For A(0,0) and B(2,0): a = -2, b = 0 and c = 0, so the result
            // is |-2y| / 2 = |y|.
            var a = -(linePointB.X - linePointA.X);
            var b = linePointB.Y - linePointA.Y;
            var c = -b * linePointA.X - a * linePointA.Y;

            return Mth.Abs(b * point.X + a * point.Y + c) / (float)Mth.Sqrt(b * b + a * a);
        }

        public static float Distance(Vector2 point1, Vector2 point2)
        {
            return (float)Mth.Sqrt(DistanceSqr(point1, point2));
        }

        public static float DistanceSqr(Vector2 point1, Vector2 point2)
        {
            return (point1.X - point2.X) * (point1.X - point2.X) + (point1.Y - point2.Y) * (point1.Y - point2.Y);
        }
    }
}
