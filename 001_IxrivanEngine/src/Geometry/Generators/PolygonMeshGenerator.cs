/*
 * Turns a simple 2D polygon into an indexed, single-colour, textured mesh at z = 0. Vertices map
 * one-to-one to the polygon's points, and texture coordinates come from each point's position.
 * Triangles from Triangulator are turned back into point indices with GetPointIndex. The shorter
 * overloads fill in a scale of One, an offset of Zero and no reusable mesh.
 */
using System.Linq;

namespace Ixrivan.Engine.Geometry.Generators
{
    using Gfx;
    using Microsoft.Xna.Framework;
    using Microsoft.Xna.Framework.Graphics;

    public sealed class PolygonMeshGenerator
    {
        /// <summary>
        /// Generates an indexed mesh from polygon. Only 2D version (because we don't set any z coords)
        /// </summary>
        /// <returns>null если не сгенерен полигон</returns>
        public static Mesh Generate(Polygon polygon, Texture2D texture, Color color)
        {
            return PolygonMeshGenerator.Generate(polygon, texture, color, Vector2.One, Vector2.Zero, null);
        }

        public static Mesh Generate(Polygon polygon, Texture2D texture, Color color, Vector2 textureScale)
        {
            return PolygonMeshGenerator.Generate(polygon, texture, color, textureScale, Vector2.Zero, null);
        }

        public static Mesh Generate(Polygon polygon, Texture2D texture, Color color, Mesh reusableMesh)
        {
            return PolygonMeshGenerator.Generate(polygon, texture, color, Vector2.One, Vector2.Zero, reusableMesh);
        }

        public static Mesh Generate(Polygon polygon, Texture2D texture, Color color, Vector2 textureScale, Mesh reusableMesh)
        {
            return PolygonMeshGenerator.Generate(polygon, texture, color, textureScale, Vector2.Zero, reusableMesh);
        }

        public static Mesh Generate(Polygon polygon, Texture2D texture, Color color, Vector2 textureScale, Vector2 textureOffset, Mesh reusableMesh)
        {
            if (polygon == null || polygon.PointCount < 3) return null;

            // A reused mesh keeps its arrays when they are big enough. VertexCount and IndexCount,
            // not the array lengths, say how much of each array is in use.
            var mesh = reusableMesh ?? new Mesh();

            // Without a texture the divisor is 1, so texture coordinates equal the scaled
            // positions.
            var textureWidth = (texture != null ? texture.Width : 1);
            var textureHeight = (texture != null ? texture.Height : 1);

            mesh.VertexCount = polygon.PointCount;
            if (mesh.Vertices == null || mesh.Vertices.Length < mesh.VertexCount)
            {
                mesh.Vertices = new VertexPositionColorTexture[mesh.VertexCount];
            }

            var j = 0;
            foreach (var p in polygon.Points)
            {
                mesh.Vertices[j].Color = color;
                mesh.Vertices[j].Position = new Vector3(p, 0);
                // Example: point (64, 32), with zero offset and a scale of one, on a 128x64
                // texture gives (0.5, 0.5). The texture repeats every texture-size units of
                // position.
                mesh.Vertices[j].TextureCoordinate = new Vector2(
                    ((p.X + textureOffset.X)/textureWidth)*textureScale.X,
                    ((p.Y + textureOffset.Y)/textureHeight)*textureScale.Y);
                j++;
            }

            mesh.CalculateBounding();

            var triangles = Triangulator.Triangulate(polygon).ToArray();
            var trC = triangles.Length;
            mesh.IndexCount = trC*3;

            if (mesh.Indices == null || mesh.Indices.Length < mesh.IndexCount)
            {
                mesh.Indices = new int[mesh.IndexCount];
            }

            var i = 0;
            foreach (var t in triangles)
            {
                // Triangles hold positions rather than indices, so each corner is looked up in the
                // polygon. The corner order follows the winding that Triangle sets in its
                // constructor.
                mesh.Indices[i] = polygon.GetPointIndex(t.A);
                mesh.Indices[i + 1] = polygon.GetPointIndex(t.B);
                mesh.Indices[i + 2] = polygon.GetPointIndex(t.C);
                i += 3;
            }

            // Assigned even when null, so a reused mesh drops its previous texture.
            mesh.Texture = texture;

            return mesh;
        }
    }
}
