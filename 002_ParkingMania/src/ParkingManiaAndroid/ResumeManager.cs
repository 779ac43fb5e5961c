/*
 * Draws a single atlas image spinning at the center of the screen. LoadContent must run before
 * Draw, because Draw reads _image, which LoadContent sets.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using ParkingMania;

namespace ParkingManiaAndroid
{
    public class ResumeManager : IResumeManager
    {
        private GraphicsDevice _graphicsDevice;
        private SpriteBatch _spriteBatch;
        private bool _isAtlasLoaded;
        private AtlasImage _image;
        private float _rotation;

        public ResumeManager(Game game)
        {
            _graphicsDevice = game.GraphicsDevice;
            _spriteBatch = new SpriteBatch(_graphicsDevice);
        }

        public virtual void LoadContent()
        {
            var atlasName = "content/atlases/resumer_atlas.xml";
            // If the atlas is already loaded, it is unloaded first, so repeated calls load it
            // again without stacking loads.
            if (_isAtlasLoaded)
            {
                GE.AtlasManager.UnloadAtlas(atlasName);
            }

            GE.AtlasManager.LoadAtlas(atlasName);
            _isAtlasLoaded = true;

            _image = GE.AtlasManager["resumer/resumer"];
        }

        public virtual void Draw()
        {
            // Integer division gives the center, e.g. a 1080x1920 back buffer gives (540, 960).
            var position = new Vector2(_graphicsDevice.PresentationParameters.BackBufferWidth / 2, _graphicsDevice.PresentationParameters.BackBufferHeight / 2);
            // Rotation is in radians and grows by 0.04 on each Draw call, so the spin speed
            // follows the frame rate: at 60 calls a second it is 2.4 radians a second.
            _rotation += 0.04f;

            _spriteBatch.Begin();
            // Setting the origin to the image's center makes it rotate in place around the screen
            // center.
            _spriteBatch.Draw(_image.Texture, position, _image.Rectangle, Color.White, _rotation, new Vector2(_image.Width / 2, _image.Height / 2), PlatformPreferences.MenuScale, SpriteEffects.None, 0.0f);
            _spriteBatch.End();
        }
    }
}
