/*
 * Builds a flat ribbon mesh along a polyline, as wide as the texture height after scaling, with
 * the texture repeating every texture width of length. The public overloads only work out that
 * width and height, using 1 when there is no texture, and attach the texture after the private
 * Generate builds the geometry. The private method emits a pair of edge vertices at the start and
 * at the end. At each interior point it emits either a plain pair where the path runs straight, or
 * a mitre point on one side plus a three-triangle fan on the other. U accumulates with distance
 * along the ribbon, while V is 1 on one edge and 0 on the other.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Geometry.Generators
{
    using Gfx;
    using Microsoft.Xna.Framework;

    public sealed class PolylineMeshGenerator
    {
        /// <param name="texture">
        /// Tiling texture
        /// </param>
        public static Mesh Generate(Polyline polyline, Texture2D texture)
        {
            var textureWidth = (texture != null ? texture.Width : 1);
            var textureHeight = (texture != null ? texture.Height : 1);
            var mesh = Generate(polyline, textureWidth, textureHeight, 0, Color.White);
            mesh.Texture = texture;
            return mesh;
        }

        public static Mesh Generate(Polyline polyline, Texture2D texture, Color color)
        {
            var textureWidth = (texture != null ? texture.Width : 1);
            var textureHeight = (texture != null ? texture.Height : 1);
            var mesh = Generate(polyline, textureWidth, textureHeight, 0, color);
            mesh.Texture = texture;
            return mesh;
        }

        public static Mesh Generate(Polyline polyline, Texture2D texture, float textureOffsetPercent)
        {
            var textureWidth = (texture != null ? texture.Width : 1);
            var textureHeight = (texture != null ? texture.Height : 1);
            var mesh = Generate(polyline, textureWidth, textureHeight, textureOffsetPercent, Color.White);
            mesh.Texture = texture;
            return mesh;
        }

        public static Mesh Generate(Polyline polyline, Texture2D texture, float textureOffsetPercent, Color color)
        {
            var textureWidth = (texture != null ? texture.Width : 1);
            var textureHeight = (texture != null ? texture.Height : 1);
            var mesh = Generate(polyline, textureWidth, textureHeight, textureOffsetPercent, color);
            mesh.Texture = texture;
            return mesh;
        }

        public static Mesh Generate(Polyline polyline, Texture2D texture, float textureOffsetPercent, Vector2 textureScale)
        {
            var textureWidth = (texture != null ? texture.Width : 1);
            var textureHeight = (texture != null ? texture.Height : 1);
            // textureScale multiplies the size used for tiling. A 64x32 texture with scale (2, 1)
            // gives a ribbon 32 units wide whose texture repeats every 128 units of length.
            var mesh = Generate(polyline, textureWidth * textureScale.X, textureHeight * textureScale.Y, textureOffsetPercent, Color.White);
            mesh.Texture = texture;
            return mesh;
        }

        public static Mesh Generate(Polyline polyline, Texture2D texture, float textureOffsetPercent, Vector2 textureScale, Color color)
        {
            var textureWidth = (texture != null ? texture.Width : 1);
            var textureHeight = (texture != null ? texture.Height : 1);
            var mesh = Generate(polyline, textureWidth * textureScale.X, textureHeight * textureScale.Y, textureOffsetPercent, color);
            mesh.Texture = texture;
            return mesh;
        }

        /// <summary>
        /// Without a texture the ribbon is 1 unit wide, and U rises by 1 per unit of length.
        /// </summary>
        public static Mesh Generate(Polyline polyline, Color color)
        {
            var mesh = Generate(polyline, 1, 1, 0, color);
            mesh.Texture = null;
            return mesh;
        }

        /// <summary>
        /// Expects a polyline with at least two points.
        /// </summary>
        private static Mesh Generate(Polyline polyline , float textureWidth, float textureHeight, float textureOffsetPercent, Color color)
        {
            var mesh = new Mesh();

            // Sized for the worst case: two vertices at each end plus up to five per interior
            // point. Two points need 4 vertices and three points need 9.
            mesh.VertexCount = (polyline.PointCount - 2)*5 + 4;
            mesh.Vertices = new VertexPositionColorTexture[mesh.VertexCount];

            // Allows six indices per segment quad plus nine for the three fan triangles each join
            // may add. Three points need 12 + 9 = 21 indices, exactly what an In or Out join uses.
            mesh.IndexCount = (polyline.PointCount - 1)*6 + (polyline.PointCount - 2)*9;
            mesh.Indices = new int[mesh.IndexCount];

            // The texture's height sets the ribbon's width, so each edge lies half of that height
            // from the centre line.
            var textureLength = textureHeight;
            var halfTextureLength = textureLength/2;

            Vector2 normal, normalPrev;

            var texCoordX = textureOffsetPercent;

            // A single segment is one quad with corners offset by half the width to either side. U
            // runs from 0 at the first point to length / textureWidth at the second, so a 100-unit
            // segment with a 50-wide texture ends at U = 2 and tiles twice.
            if (polyline.PointCount == 2)
            {
                normal = polyline[1] - polyline[0];
                var d = normal.Length();
                normal.Normalize();
                // (-y, x) rotates the unit direction by 90 degrees. Positive offsets along it form
                // the V = 1 edge, and negative offsets form the V = 0 edge.
                normalPrev = new Vector2(-normal.Y, normal.X);
                mesh.Vertices[0].Position = new Vector3(polyline[0] + normalPrev * halfTextureLength, 0);
                mesh.Vertices[0].Color = color;
                mesh.Vertices[0].TextureCoordinate = new Vector2(0, 1);

                mesh.Vertices[1].Position = new Vector3(polyline[0] - normalPrev * halfTextureLength, 0);
                mesh.Vertices[1].Color = color;
                mesh.Vertices[1].TextureCoordinate = new Vector2(0, 0);

                mesh.Vertices[2].Position = new Vector3(polyline[1] - normalPrev * halfTextureLength, 0);
                mesh.Vertices[2].Color = color;
                mesh.Vertices[2].TextureCoordinate = new Vector2(d / textureWidth, 0);

                mesh.Vertices[3].Position = new Vector3(polyline[1] + normalPrev * halfTextureLength, 0);
                mesh.Vertices[3].Color = color;
                mesh.Vertices[3].TextureCoordinate = new Vector2(d / textureWidth, 1);

                // The triangles 0-1-2 and 0-2-3 cover the quad.
                mesh.Indices[0] = 0;
                mesh.Indices[1] = 1;
                mesh.Indices[2] = 2;
                
                mesh.Indices[3] = 0;
                mesh.Indices[4] = 2;
                mesh.Indices[5] = 3;
                return mesh;
            }

            //  First line
            var n = 0;
            var v = 0;
            normal = polyline[1] - polyline[0];
            normal.Normalize();
            normalPrev = new Vector2(-normal.Y, normal.X);

            // These two start vertices form the trailing edge of the first segment's quad. That
            // quad is closed only when the next join, or the end, emits its vertices.
            var startAx = polyline[0] + normalPrev * halfTextureLength;
            var startBx = polyline[0] - normalPrev * halfTextureLength;

            mesh.Vertices[v].Position = new Vector3(startAx, 0);
            mesh.Vertices[v].Color = color;
            mesh.Vertices[v].TextureCoordinate = new Vector2(texCoordX, 1);

            mesh.Vertices[v + 1].Position = new Vector3(startBx, 0);
            mesh.Vertices[v + 1].Color = color;
            mesh.Vertices[v + 1].TextureCoordinate = new Vector2(texCoordX, 0);
            v += 2;

            //  Joins
            var prevStartA = 0;
            // prevStartA and prevStartB index the V = 1 and V = 0 vertices that end the previous
            // segment. startAx and startBx hold the positions of those vertices for measuring U.
            var prevStartB = 1;
            for (var i = 1; i < polyline.PointCount - 1; i++)
            {
                var prev = i - 1;
                var next = i + 1;

                var line1 = new Line(polyline[prev], polyline[i]);
                var line2 = new Line(polyline[i], polyline[next]);

                // Each segment is shifted by half the width in both directions, giving the two
                // edges of its stretch of ribbon. Which pair of edges meets at a single point
                // depends on the way the path bends.
                var line1A = line1.Offset(-halfTextureLength);
                var line1B = line1.Offset(halfTextureLength);
                var line2A = line2.Offset(-halfTextureLength);
                var line2B = line2.Offset(halfTextureLength);

                var line1Direction = new Vector2(line1.A, line1.B);
                var line2Direction = new Vector2(line2.A, line2.B);

                // The middle point is tested against the line through its neighbours. In and Out
                // are the two bend directions, and On means the three points lie on one line.
                var classificationLine = AEPoint.ClassifyAgainstLine(polyline[prev], polyline[next], polyline[i]);
                if (classificationLine == PointClassification.In)
                {
                    // Join
                    var centrLine = new Line(line1.A + line2.A, line1.B + line2.B, polyline[i]).Offset(-halfTextureLength);

                    // The B-side edges meet at centrB, the mitre point. On the A side, p1 and p2
                    // step out from centrB by the full width along each line's A, B vector. p3 and
                    // p4 are where the A edges cross a line built from the sums of both lines' A
                    // and B and the joint point. Together p1, p3, p4 and p2 outline the far side
                    // of the corner.
                    var centrB = Line.Intersect(line1B, line2B);
                    
                    var p1 = centrB + line1Direction*textureLength;
                    var p2 = centrB + line2Direction*textureLength;

                    var p3 = Line.Intersect(line1A, centrLine);
                    var p4 = Line.Intersect(centrLine, line2A);

                    // U advances by the distance along the B edge from the last B vertex to the
                    // mitre point. All five new vertices share that U.
                    var prevDistance = AEPoint.Distance(startBx, centrB);
                    texCoordX += prevDistance/textureWidth;

                    mesh.Vertices[v].Position = new Vector3(centrB, 0);
                    mesh.Vertices[v].Color = color;
                    mesh.Vertices[v].TextureCoordinate = new Vector2(texCoordX, 0);

                    mesh.Vertices[v + 1].Position = new Vector3(p1, 0);
                    mesh.Vertices[v + 1].Color = color;
                    mesh.Vertices[v + 1].TextureCoordinate = new Vector2(texCoordX, 1);

                    mesh.Vertices[v + 2].Position = new Vector3(p3, 0);
                    mesh.Vertices[v + 2].Color = color;
                    mesh.Vertices[v + 2].TextureCoordinate = new Vector2(texCoordX, 1);

                    mesh.Vertices[v + 3].Position = new Vector3(p4, 0);
                    mesh.Vertices[v + 3].Color = color;
                    mesh.Vertices[v + 3].TextureCoordinate = new Vector2(texCoordX, 1);

                    mesh.Vertices[v + 4].Position = new Vector3(p2, 0);
                    mesh.Vertices[v + 4].Color = color;
                    mesh.Vertices[v + 4].TextureCoordinate = new Vector2(texCoordX, 1);

                    // The first two triangles close the previous segment's quad onto the mitre
                    // point and p1. The next three triangles fan around the mitre point through
                    // p1, p3, p4 and p2.
                    mesh.Indices[n] = prevStartA;
                    mesh.Indices[n + 1] = prevStartB;
                    mesh.Indices[n + 2] = v;
                    n += 3;

                    mesh.Indices[n] = prevStartA;
                    mesh.Indices[n + 1] = v;
                    mesh.Indices[n + 2] = v + 1;
                    n += 3;

                    mesh.Indices[n] = v;
                    mesh.Indices[n + 1] = v + 2;
                    mesh.Indices[n + 2] = v + 1;
                    n += 3;

                    mesh.Indices[n] = v;
                    mesh.Indices[n + 1] = v + 3;
                    mesh.Indices[n + 2] = v + 2;
                    n += 3;

                    mesh.Indices[n] = v;
                    mesh.Indices[n + 1] = v + 4;
                    mesh.Indices[n + 2] = v + 3;
                    n += 3;

                    // The next segment starts from p2 on the A edge and from the mitre point on
                    // the B edge.
                    prevStartA = v + 4;
                    prevStartB = v;

                    startAx = p2;
                    startBx = centrB;

                    v += 5;
                }
                // Mirrors the In case: the A edges meet at centrA and the fan is built on the B
                // side. The V values are swapped, and the triangles are listed in the opposite
                // order to match.
                if (classificationLine == PointClassification.Out)
                {
                    // Join
                    var centrALine = new Line(line1.A + line2.A, line1.B + line2.B, polyline[i]).Offset(halfTextureLength);

                    var centrA = Line.Intersect(line1A, line2A);

                    var p1 = centrA - line1Direction*textureLength;
                    var p2 = centrA - line2Direction*textureLength;

                    var p3 = Line.Intersect(line1B, centrALine);
                    var p4 = Line.Intersect(centrALine, line2B);

                    // Here U is measured along the A edge, from the last A vertex to centrA.
                    var prevDistance = AEPoint.Distance(startAx, centrA);
                    texCoordX += prevDistance/textureWidth;

                    mesh.Vertices[v].Position = new Vector3(centrA, 0);
                    mesh.Vertices[v].Color = color;
                    mesh.Vertices[v].TextureCoordinate = new Vector2(texCoordX, 1);

                    mesh.Vertices[v + 1].Position = new Vector3(p1, 0);
                    mesh.Vertices[v + 1].Color = color;
                    mesh.Vertices[v + 1].TextureCoordinate = new Vector2(texCoordX, 0);

                    mesh.Vertices[v + 2].Position = new Vector3(p3, 0);
                    mesh.Vertices[v + 2].Color = color;
                    mesh.Vertices[v + 2].TextureCoordinate = new Vector2(texCoordX, 0);

                    mesh.Vertices[v + 3].Position = new Vector3(p4, 0);
                    mesh.Vertices[v + 3].Color = color;
                    mesh.Vertices[v + 3].TextureCoordinate = new Vector2(texCoordX, 0);

                    mesh.Vertices[v + 4].Position = new Vector3(p2, 0);
                    mesh.Vertices[v + 4].Color = color;
                    mesh.Vertices[v + 4].TextureCoordinate = new Vector2(texCoordX, 0);

                    mesh.Indices[n] = prevStartA;
                    mesh.Indices[n + 1] = prevStartB;
                    mesh.Indices[n + 2] = v + 1;
                    n += 3;

                    mesh.Indices[n] = prevStartA;
                    mesh.Indices[n + 1] = v + 1;
                    mesh.Indices[n + 2] = v;
                    n += 3;

                    mesh.Indices[n] = v;
                    mesh.Indices[n + 1] = v + 1;
                    mesh.Indices[n + 2] = v + 2;
                    n += 3;

                    mesh.Indices[n] = v;
                    mesh.Indices[n + 1] = v + 2;
                    mesh.Indices[n + 2] = v + 3;
                    n += 3;

                    mesh.Indices[n] = v;
                    mesh.Indices[n + 1] = v + 3;
                    mesh.Indices[n + 2] = v + 4;
                    n += 3;

                    // The next segment starts from centrA on the A edge and from p2 on the B edge.
                    prevStartA = v;
                    prevStartB = v + 4;

                    startAx = centrA;
                    startBx = p2;

                    v += 5;
                }
                // On a straight run no mitre is needed. One vertex pair across the incoming
                // direction continues the strip, using two vertices and six indices instead of
                // five and fifteen.
                if (classificationLine == PointClassification.On)
                {
                    normal = polyline[i] - polyline[prev];
                    normal.Normalize();
                    normalPrev = new Vector2(-normal.Y, normal.X);

                    var centrA = polyline[i] + normalPrev*halfTextureLength;
                    var centrB = polyline[i] - normalPrev*halfTextureLength;

                    var prevDistance = AEPoint.Distance(startAx, centrA);
                    texCoordX += prevDistance/textureWidth;

                    mesh.Vertices[v].Position = new Vector3(centrA, 0);
                    mesh.Vertices[v].Color = color;
                    mesh.Vertices[v].TextureCoordinate = new Vector2(texCoordX, 1);

                    mesh.Vertices[v + 1].Position = new Vector3(centrB, 0);
                    mesh.Vertices[v + 1].Color = color;
                    mesh.Vertices[v + 1].TextureCoordinate = new Vector2(texCoordX, 0);

                    mesh.Indices[n] = prevStartA;
                    mesh.Indices[n + 1] = prevStartB;
                    mesh.Indices[n + 2] = v + 1;
                    n += 3;

                    mesh.Indices[n] = prevStartA;
                    mesh.Indices[n + 1] = v + 1;
                    mesh.Indices[n + 2] = v;
                    n += 3;

                    prevStartA = v;
                    prevStartB = v+1;

                    startAx = centrA;
                    startBx = centrB;

                    v += 2;
                }
            }

            // Last Line
            normal = polyline[polyline.PointCount - 1] - polyline[polyline.PointCount - 2];
            // The end pair sits across the last segment's direction. U grows by that segment's
            // centre-line length, so a 30-unit segment with a 60-wide texture adds 0.5.
            normal.Normalize();
            normalPrev = new Vector2(-normal.Y, normal.X);

            var len = AEPoint.Distance(polyline[polyline.PointCount - 1], polyline[polyline.PointCount - 2]);
            texCoordX += len/textureWidth;

            mesh.Vertices[v].Position = new Vector3(polyline[polyline.PointCount - 1] + normalPrev * halfTextureLength, 0);
            mesh.Vertices[v].Color = color;
            mesh.Vertices[v].TextureCoordinate = new Vector2(texCoordX, 1);

            mesh.Vertices[v + 1].Position = new Vector3(polyline[polyline.PointCount - 1] - normalPrev * halfTextureLength, 0);
            mesh.Vertices[v + 1].Color = color;
            mesh.Vertices[v + 1].TextureCoordinate = new Vector2(texCoordX, 0);

            // Closes the last quad, from the previous end pair to the final pair.
            mesh.Indices[n] = prevStartA;
            mesh.Indices[n + 1] = prevStartB;
            mesh.Indices[n + 2] = v + 1;
            n += 3;

            mesh.Indices[n] = prevStartA;
            mesh.Indices[n + 1] = v + 1;
            mesh.Indices[n + 2] = v;
            n += 3;
            v += 2;

            // Shrinks the counts to what was written, since straight joins leave the tail of both
            // arrays unused.
            mesh.IndexCount = n;
            mesh.VertexCount = v;

            return mesh;
        }
    }
}
