/*
 * Keeps a 2D scene made of a node hierarchy under RootNode plus an R*-tree of loosely placed
 * nodes, and draws both through one SpriteBatch and BasicEffect. Render builds a screen-sized
 * frustum, moves it by the camera and collects visible nodes from both sources. It then sorts the
 * nodes by world depth and either draws them all or, in slideshow mode, draws one of them at a
 * time. While drawing, sprite batches are opened and closed as nodes switch between SpriteBatch
 * drawing and custom rendering, or change blend state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services.Render2D.Scenes
{
    public class BasicRenderScene2D : IRenderScene2D
    {
        /// <summary>
        /// Static, so switching slideshow mode affects every scene. The interval is in seconds of
        /// wall-clock time.
        /// </summary>
        public static bool IsSlideshow = false;
        public static float SlideshowInterval = 0.1f;

        private readonly GraphicsDevice _graphicsDevice;
        private BasicEffect _renderEffect;
        private SpriteBatch _spriteBatch;
        private readonly RenderContext _renderContext = new RenderContext();
        private readonly List<RenderNode2D> _nodesToRender = new List<RenderNode2D>();

        public BasicRenderScene2D(string name, GraphicsDevice graphicsDevice)
        {
            Name = name;
            IsEnabled = true;
            _graphicsDevice = graphicsDevice;
            _spriteBatch = new SpriteBatch(_graphicsDevice);
            _renderEffect = new BasicEffect(_graphicsDevice)
            {
                TextureEnabled = true, 
                VertexColorEnabled = true
            };
            _renderContext.GraphicsDevice = _graphicsDevice;
            _renderContext.RenderEffect = _renderEffect;
            Camera = new RenderNode2D();
            // The root gets maximal bounds so its own clip test never rejects the hierarchy.
            RootNode = new RenderNode2D()
            {
                LocalBounds = BoundingBox2D.MaxValue
            };
            RTree = new RStarTree<RenderNode2D>(16, n => n.NodeBounds, "BasicRenderScene2D_" + name);
        }

        public void Dispose()
        {
            _spriteBatch.Dispose();
            _spriteBatch = null;
            _renderEffect.Dispose();
            _renderEffect = null;
        }

        public string Name { get; private set; }
        public bool IsEnabled { get; set; }
        public RenderNode2D Camera { get; private set; }
        public int Order { get; set; }

        public static void GetProjection(GraphicsDevice graphicsDevice, out Matrix matrix)
        {
            float width = graphicsDevice.PresentationParameters.BackBufferWidth;
            float height = graphicsDevice.PresentationParameters.BackBufferHeight;

            GetProjection(width, height, out matrix);
        }

        public static void GetProjection(float width, float height, out Matrix matrix)
        {
            // The order is: shift by half a pixel, build an orthographic projection centred on the
            // origin with the back-buffer size, then flip Y so that larger world Y goes down the
            // screen.
            matrix = Matrix.CreateTranslation(-0.5f,-0.5f, 0) * Matrix.CreateOrthographic(width, height, 0, 1) * Matrix.CreateScale(1, -1, 1);
        }

        public RenderNode2D RootNode { get; private set; }
        public RStarTree<RenderNode2D> RTree { get; private set; }

        public static BlendState GetBlendStateForNode(RenderNode2D node)
        {
            var result = BlendState.AlphaBlend;

            var frameSprite = node as FrameSprite;
            if (frameSprite != null)
            {
                // A null BlendState on the sprite falls back to alpha blending, as does any other
                // node type.
                result = frameSprite.BlendState ?? BlendState.AlphaBlend;
            }
            else
            {
                var colorSprite = node as ColorSprite;
                if (colorSprite != null)
                {
                    result = colorSprite.BlendState ?? BlendState.AlphaBlend;
                }
            }
            return result;
        }

        private void _CollectNodesToRender(BoundingBox2D frustum, List<RenderNode2D> nodes)
        {
            _CollectNodesToRender(RootNode, frustum, nodes);
            _CollectTreeNodesToRender(frustum, nodes);
        }

        private void _CollectNodesToRender(RenderNode2D node, BoundingBox2D frustum, List<RenderNode2D> collectedNodes)
        {
            // A clipped node prunes its whole subtree. IsRenderable only decides whether the node
            // itself is added, so non-renderable groups still pass their children through.
            if (node.IsClipped(frustum))
                return;

            if (node.IsRenderable)
            {
                collectedNodes.Add(node);
            }
            foreach (var childNode in node.Children)
            {
                _CollectNodesToRender(childNode, frustum, collectedNodes);
            }
        }

        private void _CollectTreeNodesToRender(BoundingBox2D frustum, List<RenderNode2D> collectedNodes)
        {
            // Tree items are filtered by IsVisible within the frustum query rather than by
            // IsClipped.
            RTree.GetItems(frustum, n => n.IsVisible, ref collectedNodes);
        }

        public void Render()
        {
            // Nothing is drawn while the scene is disabled; root children and R-tree items are
            // both collected below.
            if (!IsEnabled)
                return;

            Matrix proj;
            GetProjection(_graphicsDevice, out proj);
            _renderEffect.Projection = proj;

            // Example: a 1280x720 back buffer gives a frustum of (-640,-360) to (640,360) before
            // the camera transform moves it.
            float hw = _graphicsDevice.PresentationParameters.BackBufferWidth / 2.0f;
            float hh = _graphicsDevice.PresentationParameters.BackBufferHeight / 2.0f;
            var projBounds = new BoundingBox2D(-hw, -hh, hw, hh);
            _renderContext.SpriteBatch = _spriteBatch;

            var cameraMatrix = Camera.LocalMatrix;
            _renderContext.CameraFrustum = projBounds.Transform(ref cameraMatrix);
            _CollectNodesToRender(_renderContext.CameraFrustum, _nodesToRender);

            // The view is the camera's inverse world matrix, so moving the camera shifts
            // everything drawn the other way.
            _renderEffect.View = Camera.InverseWorldMatrix;
            // Ascending depth means lower WorldDepth draws first and ends up underneath. List.Sort
            // is not stable, so nodes with equal depth have no fixed order.
            _nodesToRender.Sort((a, b) => a.WorldDepth.CompareTo(b.WorldDepth));

            if (!IsSlideshow)
            {
                _RenderNodes(_nodesToRender);
            }
            else
            {
                _RenderSlideShow(_nodesToRender);
            }

            _renderContext.SpriteBatch = null;
            // The list is a field reused each frame, so it must be emptied after drawing.
            _nodesToRender.Clear();
        }

        private void _RenderNodes(List<RenderNode2D> sortedNodes)
        {
            // Starting in the Custom phase means the first sprite node opens a batch and the first
            // custom node opens none.
            RenderPhase renderPhase = RenderPhase.Custom;
            BlendState currentBlendState = BlendState.AlphaBlend;
            foreach (var node in sortedNodes)
            {
                var newBlendState = GetBlendStateForNode(node);

                bool needToEnd = false, needToBegin = false;
                // While a batch is open, a custom node only ends it. A blend-state change ends it
                // and opens a new one. A sprite node after custom rendering opens a fresh batch.
                if (renderPhase == RenderPhase.Sprite)
                {
                    if (node.IsCustomRendered)
                    {
                        needToEnd = true;
                    }
                    else if (newBlendState != currentBlendState)
                    {
                        needToEnd = needToBegin = true;
                    }
                }
                else if (!node.IsCustomRendered)
                {
                    needToBegin = true;
                }

                renderPhase = node.IsCustomRendered ? RenderPhase.Custom : RenderPhase.Sprite;
                currentBlendState = newBlendState;

                if (needToEnd)
                {
                    _spriteBatch.End();
                }
                if (needToBegin)
                {
                    // The scene effect is passed to Begin, so sprites go through the camera view
                    // and projection set above.
                    _spriteBatch.Begin(SpriteSortMode.Deferred,
                        currentBlendState,
                        SamplerState.LinearWrap,
                        null, null, _renderEffect);
                }
                node.Render(_renderContext);
                GE.DebugService.OnRenderNodeRendered(node);
            }

            // Closes the batch left open when the last node was a sprite node.
            if (renderPhase == RenderPhase.Sprite)
                _spriteBatch.End();
        }

        private int _slideshowNodeIndexToRender = 0;
        private DateTime _lastSlideshowNodeIndexChangeTime = DateTime.Now;
        /// <summary>
        /// Draws a single node per call, chosen by an index that advances at most once per call
        /// when SlideshowInterval has passed.
        /// </summary>
        private void _RenderSlideShow(List<RenderNode2D> sortedNodes)
        {
            if (sortedNodes.Count == 0)
                return;

            // The index wraps because the number of collected nodes can change between frames.
            _slideshowNodeIndexToRender %= sortedNodes.Count;
            var node = sortedNodes.ElementAt(_slideshowNodeIndexToRender);
            var tempBlack = false;
            var tempColor = Color.White;
            // Black bitmap text is drawn white for this call and its color is restored afterwards.
            if (node is BitmapFontTextSprite && ((BitmapFontTextSprite) node).Color == Color.Black)
            {
                tempBlack = true;
                tempColor = ((BitmapFontTextSprite) node).Color;
                ((BitmapFontTextSprite) node).Color = Color.White;
            }

            if (!node.IsCustomRendered)
                _spriteBatch.Begin(SpriteSortMode.Deferred, 
                    GetBlendStateForNode(node), 
                    SamplerState.AnisotropicWrap,
                    null, null, _renderEffect);

            node.Render(_renderContext);
            if (!node.IsCustomRendered)
                _spriteBatch.End();

            if (tempBlack)
            {
                ((BitmapFontTextSprite)node).Color = tempColor;
            }


            var now = DateTime.Now;
            if (now >= _lastSlideshowNodeIndexChangeTime + TimeSpan.FromSeconds(SlideshowInterval))
            {
                _lastSlideshowNodeIndexChangeTime = now;
                _slideshowNodeIndexToRender++;
            }

        }
    }
}
