namespace Ixrivan.Engine.Geometry
{
	using Microsoft.Xna.Framework;
    /// <summary>
    /// Triangle whose vertices are always stored in one winding order; the constructor swaps A and
    /// C when the signed area is negative.
    /// </summary>
    public class Triangle
    {
        public Vector2 A { get; private set; }
        public Vector2 B { get; private set; }
        public Vector2 C { get; private set; }

        public Triangle(Vector2 pointA, Vector2 pointB, Vector2 pointC)
        {
            this.A = pointA;
            this.B = pointB;
            this.C = pointC;
            this.MakeClockWise();
        }

        /// <summary>
        /// The sum is twice the signed area (shoelace formula). Swapping A and C reverses the
        /// winding while keeping the same three points, so B never moves.
        /// </summary>
        private void MakeClockWise()
        {
            // If the value is negative, we have a counter-clockwise triangle
            if ((this.A.X*this.B.Y - this.A.Y*this.B.X +
                 this.B.X*this.C.Y - this.B.Y*this.C.X +
                 this.C.X*this.A.Y - this.C.Y*this.A.X)*0.5f < 0)
            {
                var temp = this.A;
                this.A = this.C;
                this.C = temp;
            }
        }

        /// <summary>
        /// Unsigned area, so the result does not depend on winding. Example: (0,0),(2,0),(0,2)
        /// gives |(0-2)*(2-0) - (0-2)*(0-0)|/2 = 2.
        /// </summary>
        public float Square()
        {
            return System.Math.Abs((this.A.X - this.B.X)*(this.C.Y - this.B.Y) - 
                (this.C.X - this.B.X)*(this.A.Y - this.B.Y))/2.0f;
        }

        public static float Square(Vector2 pointA, Vector2 pointB, Vector2 pointC)
        {
            return (new Triangle(pointA, pointB, pointC)).Square();
        }

        public PointClassification ClassifyPoint(Vector2 point)
        {
            return this.ClassifyPoint(point, 0.0005f);
        }

        /// <summary>
        /// A point that is On any edge counts as On; one on the extension of an edge outside the
        /// triangle does not. In requires all three edge tests to agree, which depends on the
        /// fixed winding.
        /// </summary>
        public PointClassification ClassifyPoint(Vector2 point, float precision)
        {
            var ca = AEPoint.ClassifyAgainstLine(A, B, point, precision);
            var cb = AEPoint.ClassifyAgainstLine(B, C, point, precision);
            var cc = AEPoint.ClassifyAgainstLine(C, A, point, precision);

            // If either one is on, the point is on
            if (AEPoint.IsOnSegment(A, B, point, precision) || AEPoint.IsOnSegment(B, C, point, precision) || AEPoint.IsOnSegment(C, A, point, precision))
            {
                return PointClassification.On;
            }

            // If all three are in, the point is inside the triangle
            if (ca == PointClassification.In && cb == PointClassification.In && cc == PointClassification.In)
            {
                return PointClassification.In;
            }

            // Else the point is outside the triangle
            return PointClassification.Out;
        }

        public static PointClassification ClassifyPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 point)
        {
            return ClassifyPoint(a, b, c, point, 0.0005f);
        }

        public static PointClassification ClassifyPoint(Vector2 a, Vector2 b, Vector2 c, Vector2 point, float precision)
        {
            return (new Triangle(a, b, c)).ClassifyPoint(point, precision);
        }
    }
}
