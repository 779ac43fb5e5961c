/*
 * Draws an atlas image at the screen's top-left corner in its own SpriteBatch pass with no
 * transform matrix, so the camera does not move it. Rotation, scale, flips, tint and the blend
 * state still apply.
 */
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class FrameSpriteIgnoredCamera : FrameSprite
    {
        public FrameSpriteIgnoredCamera(AtlasImage atlasImage) : base(atlasImage)
        {
            // Flagged as custom-rendered because Render opens and closes its own batch.
            IsCustomRendered = true;
            SetAlignment(HorizontalAlignment.Left, VerticalAlignment.Top);
        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (Image == null)
                return;
            renderContext.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState);
            renderContext.SpriteBatch.Draw(Texture, Vector2.Zero, Image.Rectangle, _color * _alpha, WorldRotation, GetRenderOrigin(Image, FlipHorizontally, FlipVertically), WorldScale, _spriteEffects, 0);
            renderContext.SpriteBatch.End();
        }
    }
}
