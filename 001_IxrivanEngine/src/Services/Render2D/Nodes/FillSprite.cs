/*
 * Tiles a texture over the whole camera view, ignoring the node's own position, rotation and
 * scale. The source offset comes from the camera's top-left, so the pattern stays anchored to
 * world coordinates as the view moves.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class FillSprite : RenderNode2D
    {
        private Texture2D _texture = null;
        private Color _color = Color.White;
        private float _alpha = 1f;

        public FillSprite()
        {
            IsRenderable = true;
        }

        public Texture2D Texture
        {
            get { return _texture; }
            set
            {
                _texture = value;
                UpdateBounding();
            }
        }

        public float Alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        public Color Color
        {
            get { return _color; }
            set { _color = value; }
        }

        protected override void UpdateBounding()
        {
            if(_texture == null) {
                UpdateBoundingBase(0f, 0f);
                return;
            }

            // With a texture, the bounds are int.MaxValue on both axes instead of the texture
            // size, because the fill covers whatever the camera shows.
            UpdateBoundingBase(int.MaxValue, int.MaxValue);
        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (_texture == null) return;

            // Starting one pixel up-left and sizing the source two pixels larger covers the
            // fractions lost to the int casts.
            var pos = new Vector2((int)renderContext.CameraFrustum.Left - 1, (int)renderContext.CameraFrustum.Top - 1);
            // Left=530 with a 256-wide texture gives offset 18; the C# remainder keeps the sign,
            // so Left=-10 gives -10.
            var xOffset = (int)renderContext.CameraFrustum.Left % _texture.Width;
            var yOffset = (int)renderContext.CameraFrustum.Top % _texture.Height;

            var rect = new Rectangle(xOffset, yOffset, (int)(renderContext.CameraFrustum.Width + 2), (int)(renderContext.CameraFrustum.Height + 2));

            renderContext.SpriteBatch.Draw(_texture, pos, rect, _color * _alpha);
        }
    }
}
