/*
 * Draws a polygon as an indexed mesh through one BasicEffect shared by all instances, so Init must
 * run with a GraphicsDevice before any Render. Setting Texture, TextureScale, TextureOffset, Color
 * or Polygon regenerates the mesh through PolygonMeshGenerator. Setting Polygon also refreshes the
 * local bounds. Render copies view and projection from the render context and draws the cached
 * mesh once per effect pass.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Geometry.Generators;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class PolygonSprite : RenderNode2D
    {
        #region Static properties

        private Mesh _polygonMesh;
        /// <summary>
        /// Static and shared across every PolygonSprite, so Render sets its per-node state before
        /// each draw.
        /// </summary>
        private static BasicEffect _effect;

        internal static void Init(GraphicsDevice device)
        {
            _effect = new BasicEffect(device)
            {
                TextureEnabled = true,
                VertexColorEnabled = true
            };
        }

        private Texture2D _texture;
        private float _textureScale;
        private Vector2 _textureOffset;
        private Polygon _polygon;

        #endregion
        private float _alpha = 1.0f;
        private Color _color = Color.White;

        #region Constructors

        public PolygonSprite()
        {
            IsRenderable = true;
            IsCustomRendered = true;
            // Goes through the property, so UpdateMesh runs but returns early because no polygon
            // is set yet.
            TextureScale = 1f;
        }

        public Texture2D Texture
        {
            get
            {
                return _texture;
            }
            set
            {
                _texture = value;
                UpdateMesh();
            }
        }

        public float TextureScale
        {
            get
            {
                return _textureScale;
            }
            set
            {
                _textureScale = value;
                UpdateMesh();
            }
        }

        public Vector2 TextureOffset
        {
            get
            {
                return _textureOffset;
            }
            set
            {
                _textureOffset = value;
                UpdateMesh();
            }
        }

        public float Alpha
        {
            get
            {
                return _alpha;
            }
            set
            {
                _alpha = value;
            }
        }

        public Color Color
        {
            get
            {
                return _color;
            }
            set
            {
                _color = value;
                UpdateMesh();
            }
        }

        public Polygon Polygon
        {
            get
            {
                return _polygon;
            }
            set
            {
                _polygon = value;
                UpdateMesh();
                UpdateBounding();
            }
        }

        private void UpdateMesh()
        {
            // Nothing is built until a polygon is assigned; setters called earlier only store
            // their values.
            if (_polygon == null)
                return;

            // The scale is applied equally on both axes, so 1.5 becomes (1.5, 1.5). The current
            // mesh is handed back to the generator, and whatever it returns is kept.
            _polygonMesh = PolygonMeshGenerator.Generate(
                _polygon, _texture, _color, new Vector2(_textureScale), _textureOffset, _polygonMesh);
        }

        protected override void UpdateBounding()
        {
            if (_polygon == null)
            {
                // Without a polygon, zero dimensions are passed to the base bounds update.
                UpdateBoundingBase(0.0f, 0.0f);
                return;
            }

            var bb = _polygon.BoundingBox;
            // The polygon's bounding box components are passed to BoundingBox2D in the same order.
            LocalBounds = new BoundingBox2D(bb.X, bb.Y, bb.Z, bb.W);
        }
        #endregion
        // render
        #region Methods
        protected internal override void Render(RenderContext renderContext)
        {
            // Skips drawing when there is no polygon, no mesh yet, or a mesh with no primitives.
            if (_polygon == null || _polygonMesh == null || _polygonMesh.PrimitiveCount == 0)
                return;

            // View and projection come from the render context so the polygon lines up with the
            // rest of the scene; World places this node.
            _effect.World = WorldMatrix;
            _effect.View = renderContext.RenderEffect.View;
            _effect.Projection = renderContext.RenderEffect.Projection;

            // The effect is shared, so texturing must be set on every draw or the previous node's
            // setting would carry over.
            if (Texture != null)
            {
                _effect.TextureEnabled = true;
                _effect.Texture = Texture;
            }
            else
            {
                _effect.TextureEnabled = false;
            }

            foreach (var pass in _effect.CurrentTechnique.Passes)
            {
                // Each pass is applied before the mesh is drawn with it.
                pass.Apply();
                renderContext.GraphicsDevice.DrawUserIndexedPrimitives(
                    _polygonMesh.PrimitiveType, 
                    _polygonMesh.Vertices, 0, _polygonMesh.VertexCount, 
                    _polygonMesh.Indices, 0, _polygonMesh.PrimitiveCount);
            }

        }
        #endregion
    }
}
