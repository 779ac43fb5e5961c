/*
 * Bundles the vertex and index arrays, primitive type and texture for one drawable batch, with a
 * primitive count and a 2D bounding box derived from them. The full constructor fixes VertexCount
 * and IndexCount from the array lengths, and they are not updated when the arrays are reassigned.
 * BoundingBox stays a default box until CalculateBounding is called, and changing Vertices does
 * not refresh it.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Geometry
{
    public class Mesh
    {
        public VertexPositionColorTexture[] Vertices { get; internal set; }
        public Int32[] Indices { get; internal set; }
        public Int32 VertexCount { get; internal set; }
        public Int32 IndexCount { get; internal set; }
        public PrimitiveType PrimitiveType { get; internal set; }

        public BoundingBox2D BoundingBox { get; internal set; }

        public Texture2D Texture { get; internal set; }

        public Mesh()
        {
            BoundingBox = new BoundingBox2D();
        }

        public Mesh(VertexPositionColorTexture[] vertices, Int32[] indices, PrimitiveType primitiveType, Texture2D texture)
            : this()
        {
            Vertices = vertices;
            Indices = indices;
            PrimitiveType = primitiveType;
            Texture = texture;
            VertexCount = vertices.Length;
            IndexCount = Indices.Length;
        }

        public Int32 PrimitiveCount
        {
            get
            {
                // Counts come from IndexCount using integer division, so leftover indices are
                // dropped. As a TriangleList, 7 indices give 2 triangles. As a TriangleStrip, 6
                // give 4. As a LineStrip, 5 give 4. Any other primitive type reports 0.
                switch (PrimitiveType)
                {
                    case PrimitiveType.LineList:
                        return IndexCount / 2;
                    case PrimitiveType.LineStrip:
                        return IndexCount - 1;
                    case PrimitiveType.TriangleList:
                        return IndexCount / 3;
                    case PrimitiveType.TriangleStrip:
                        return IndexCount - 2;
                    default:
                        return 0;
                }
            }
        }

        public void CalculateBounding()
        {
            // Only Position X and Y are read, so Z does not affect the box, and each Min or Max
            // makes its own pass over the array. An empty array gets BoundingBox2D.Empty, since
            // Min would throw on an empty sequence.
            if (Vertices.Length > 0)
            {
                var minX = Vertices.Min((v) => v.Position.X);
                var minY = Vertices.Min((v) => v.Position.Y);
                var maxX = Vertices.Max((v) => v.Position.X);
                var maxY = Vertices.Max((v) => v.Position.Y);
                BoundingBox = new BoundingBox2D(minX, minY, maxX, maxY);
            }
            else
            {
                BoundingBox = BoundingBox2D.Empty;
            }
        }
    }
}
