namespace Gfx
{
    using Microsoft.Xna.Framework;

    /// <summary>
    /// Infinite 2D line A*x + B*y + C = 0 whose normal (A, B) has unit length. For a line built
    /// from two points the normal is the direction d turned to (-d.Y, d.X), e.g. (0,0)-(1,0) gives
    /// (0, 1).
    /// </summary>
    public struct Line
    {
        public float A { get; private set; }
        public float B { get; private set; }
        public float C { get; private set; }

        /// <summary>
        /// The two points must differ.
        /// </summary>
        public Line(Vector2 point1, Vector2 point2)
            : this()
        {
            var direction = point2 - point1;
            direction.Normalize();
            A = -direction.Y;
            B = direction.X;
            C = -(A * point1.X + B * point1.Y);
        }

        /// <summary>
        /// Line through a point with the given normal, which is scaled to unit length, e.g. the
        /// sum of two lines' normals gives the line halfway between their directions.
        /// </summary>
        public Line(float a, float b, Vector2 point)
            : this()
        {
            var normal = new Vector2(a, b);
            normal.Normalize();
            A = normal.X;
            B = normal.Y;
            C = -(A * point.X + B * point.Y);
        }

        private Line(float a, float b, float c)
            : this()
        {
            A = a;
            B = b;
            C = c;
        }

        /// <summary>
        /// Parallel line moved by the distance against the normal: Offset(-d) lies on the normal's
        /// side, Offset(d) on the other.
        /// </summary>
        public Line Offset(float distance)
        {
            return new Line(A, B, C + distance);
        }

        /// <summary>
        /// Crossing point of two lines; parallel lines give infinite or NaN coordinates.
        /// </summary>
        public static Vector2 Intersect(Line line1, Line line2)
        {
            var det = line1.A * line2.B - line2.A * line1.B;
            var x = (line1.B * line2.C - line2.B * line1.C) / det;
            var y = (line2.A * line1.C - line1.A * line2.C) / det;
            return new Vector2(x, y);
        }
    }
}
