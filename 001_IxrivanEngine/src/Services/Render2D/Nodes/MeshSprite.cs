/*
 * Draws an indexed mesh straight through the graphics device using one BasicEffect shared by every
 * instance. Init must run once with the device before any Render; until then the shared effect is
 * null. Each draw loads the node's world matrix and the context's view and projection into that
 * effect, then issues the mesh's primitives once per effect pass.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
using Newtonsoft.Json;

using Ixrivan.Engine.Geometry;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class MeshSprite : RenderNode2D
    {
        static BasicEffect _effect;
        internal static void Init(GraphicsDevice device)
		{
			_effect = new BasicEffect(device);
			_effect.TextureEnabled = true;
			_effect.VertexColorEnabled = true;
		}

        private float _alpha = 1f;
        public MeshSprite()
        {
            IsRenderable = true;
            IsCustomRendered = true;
        }

        public float Alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        Mesh _mesh;
        public Mesh Mesh
        {
            get { return _mesh; }
            set
            {
                _mesh = value;
                UpdateBounding();
            }
        }

        protected override void UpdateBounding()
        {
            if (_mesh == null) {
                UpdateBoundingBase(0f, 0f);
                return;
            }

            // The mesh's own bounding box replaces the bounds directly rather than going through
            // UpdateBoundingBase.
            LocalBounds = _mesh.BoundingBox;
        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (_mesh == null || _mesh.PrimitiveCount == 0) return;

            _effect.World = WorldMatrix;
            _effect.View = renderContext.RenderEffect.View;
            _effect.Projection = renderContext.RenderEffect.Projection;

            // Texturing is switched on or off for every draw, because the effect is shared and
            // would otherwise keep the previous mesh's setting.
            if (_mesh.Texture != null) {
                _effect.TextureEnabled = true;
                _effect.Texture = _mesh.Texture;
            } else {
                _effect.TextureEnabled = false;
            }

            foreach (EffectPass pass in _effect.CurrentTechnique.Passes) {
                pass.Apply();
				renderContext.GraphicsDevice.DrawUserIndexedPrimitives(_mesh.PrimitiveType, _mesh.Vertices, 0, _mesh.VertexCount,
					_mesh.Indices, 0, _mesh.PrimitiveCount);
            }
        }
    }
}
