/*
 * Triangulates simple polygons with PolygonMeshGenerator and checks that the triangles tile each
 * polygon exactly. There must be n − 2 triangles that index only the original points, none of them
 * degenerate, each with its centroid inside the polygon, and their areas must sum to the shoelace
 * area. The four shapes take the generator down the different paths named beside them.
 */
using System;
using System.Linq;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Geometry.Generators;
using Microsoft.Xna.Framework;
using Xunit;

namespace ParkingMania.Tests.Engine
{
    public class PolygonMeshTests
    {
        public static TheoryData<float[]> Shapes => new TheoryData<float[]>
        {
            new float[] { 0, 0, 10, 0, 12, 8, 1, 6 },                       // convex quad (two-triangle shortcut)
            new float[] { 0, 0, 0, 10, 4, 10, 4, 4, 10, 4, 10, 0 },         // L, other winding (ear clipping)
            new float[] { 0, 0, 10, 0, 10, 10, 5, 2, 0, 10 },               // notch inside the best ear (split)
            new float[] { 0, 0, 9, 0, 9, 9, 6, 9, 6, 3, 3, 3, 3, 9, 0, 9 }, // U shape
        };

        [Theory]
        [MemberData(nameof(Shapes))]
        public void Generate_TrianglesTileThePolygonExactly(float[] xy)
        {
            var points = Enumerable.Range(0, xy.Length / 2).Select(i => new Vector2(xy[2 * i], xy[2 * i + 1])).ToArray();
            var polygon = new Polygon(points);
            var n = polygon.PointCount;

            var mesh = PolygonMeshGenerator.Generate(polygon, null, Color.White);

            // Triangulating an n-gon without added points yields n − 2 triangles. For the 5-point
            // notch shape that is 3 triangles, or 9 indices.
            Assert.Equal(3 * (n - 2), mesh.IndexCount);
            Assert.All(mesh.Indices.Take(mesh.IndexCount), idx => Assert.InRange(idx, 0, n - 1));

            float total = 0;
            for (int i = 0; i < mesh.IndexCount; i += 3)
            {
                var a = Pos(mesh, i); var b = Pos(mesh, i + 1); var c = Pos(mesh, i + 2);
                // Half the absolute cross product of two edges; the 1e-4 floor rejects collinear
                // triples.
                float area = Math.Abs((b.X - a.X) * (c.Y - a.Y) - (c.X - a.X) * (b.Y - a.Y)) / 2;
                Assert.True(area > 1e-4f, "degenerate triangle");
                // A triangle lying outside the polygon has its centroid outside too, so that case
                // fails here.
                Assert.True(Inside(points, (a + b + c) / 3), $"triangle {a} {b} {c} lies outside the polygon");
                total += area;
            }
            // Matching the shoelace area catches gaps and regions covered twice.
            Assert.Equal(ShoelaceArea(points), total, 3);
        }

        static Vector2 Pos(Mesh mesh, int i)
        {
            var p = mesh.Vertices[mesh.Indices[i]].Position;
            return new Vector2(p.X, p.Y);
        }

        /// <summary>
        /// Shoelace formula: half the absolute sum of the cross products of consecutive points.
        /// Taking the absolute value makes it independent of winding.
        /// </summary>
        static float ShoelaceArea(Vector2[] p) =>
            Math.Abs(Enumerable.Range(0, p.Length).Sum(i =>
                p[i].X * p[(i + 1) % p.Length].Y - p[(i + 1) % p.Length].X * p[i].Y)) / 2;

        // Even-odd ray cast with half-open edges.
        static bool Inside(Vector2[] p, Vector2 q)
        {
            bool inside = false;
            // Edge j→i counts when it straddles q's horizontal line and crosses it to the right of
            // q. The strict > on both ends puts each vertex on one side only, so a vertex lying on
            // the line is not counted twice.
            for (int i = 0, j = p.Length - 1; i < p.Length; j = i++)
                if ((p[i].Y > q.Y) != (p[j].Y > q.Y) &&
                    q.X < (p[j].X - p[i].X) * (q.Y - p[i].Y) / (p[j].Y - p[i].Y) + p[i].X)
                    inside = !inside;
            return inside;
        }
    }
}
