/*
 * Runs as a drawable game component that clears the screen to opaque black each frame and then
 * renders the registered 2D scenes in ascending Order. It owns a 1x1 white texture that is created
 * in LoadContent, released in UnloadContent, and recreated whenever the graphics device resets.
 * During initialization it also prepares polygon and mesh sprites against the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Ixrivan.Engine.Services.Render2D.Scenes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services.Render2D
{
    public class RenderService2D : DrawableGameComponent
    {
        internal Texture2D Texture1X1 { get; private set; }

        private readonly List<IRenderScene2D> _renderScenes = new List<IRenderScene2D>();

        public bool IsEnabled { get; set; } = true;

        internal RenderService2D(Game game) : base(game) { }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the texture and detaches the reset handler so the device no longer
                // calls back into this component.
                UnloadContent();
                GraphicsDevice.DeviceReset -= _OnGraphicsDeviceReset;
            }
            base.Dispose(disposing);
        }

        public void AddScene(IRenderScene2D renderScene)
        {
            if (renderScene == null)
                throw new ArgumentNullException(nameof(renderScene), "renderScene cannot be null");

            // Duplicates are detected by reference; the same scene instance cannot be added twice.
            if (_renderScenes.FirstOrDefault(scene => scene == renderScene) != null)
                throw new ArgumentException("RenderScene already exist in RenderService.");

            _renderScenes.Add(renderScene);
            _SortScenes();
        }

        public void RemoveScene(IRenderScene2D renderScene)
        {
            // Removing a scene that is not registered leaves the list unchanged.
            _renderScenes.Remove(renderScene);
            _SortScenes();
        }

        private void _SortScenes()
        {
            // List.Sort is not stable, so scenes with equal Order may end up in either relative
            // order after a re-sort.
            _renderScenes.Sort((a, b) => a.Order.CompareTo(b.Order));
        }

        public IRenderScene2D GetScene(string name)
        {
            return _renderScenes.FirstOrDefault(scene => scene.Name == name);
        }

        public override void Initialize()
        {
            // The base Initialize of a drawable component calls LoadContent, so the texture exists
            // before the reset handler is attached.
            base.Initialize();

            PolygonSprite.Init(GraphicsDevice);
            MeshSprite.Init(GraphicsDevice);

            GraphicsDevice.DeviceReset += _OnGraphicsDeviceReset;
        }

        private void _OnGraphicsDeviceReset(object sender, EventArgs e)
        {
            // Unloading first clears Texture1X1, so the guard in LoadContent lets a fresh texture
            // be created for the reset device.
            UnloadContent();
            LoadContent();
        }

        protected override void LoadContent()
        {
            if (Texture1X1 != null) return;

            Texture1X1 = new Texture2D(GraphicsDevice, 1, 1) { Name = "ColorSprite" };
            Texture1X1.SetData(new[] { Color.White });
        }

        protected override void UnloadContent()
        {
            if (Texture1X1 != null)
            {
                Texture1X1.Dispose();
                Texture1X1 = null;
            }
        }

        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);

            // The clear happens before the enabled check, so a disabled service still blanks the
            // screen to black.
            GraphicsDevice.Clear(new Color(0, 0, 0, 255));
            if (!IsEnabled)
                return;
            
            foreach (IRenderScene2D scene in _renderScenes)
                scene.Render();
        }
    }
}
