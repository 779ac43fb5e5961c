/*
 * Holds what a node needs to draw itself: the camera frustum rectangle used for culling, the
 * sprite batch, the graphics device and the effect, all set from within this assembly.
 */
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Services.Render2D.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services.Render2D
{
    public class RenderContext
    {
        public BoundingBox2D CameraFrustum { get; internal set; }
        public SpriteBatch SpriteBatch { get; internal set; }
        public GraphicsDevice GraphicsDevice { get; internal set; }
        public BasicEffect RenderEffect { get; internal set; }
    }
}
