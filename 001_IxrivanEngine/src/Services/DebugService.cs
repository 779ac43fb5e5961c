/*
 * Collects on-screen debug figures. Render callbacks count runs of consecutive nodes that share a
 * texture, which gives batch and object counts. A stack of named timers sums elapsed time per
 * name, and Draw shows the average frame rate. Setting IsEnabled only stages a value; ProfileReset
 * applies it, so ProfileReset is expected once per frame, and the first enable creates the sprite
 * batch and font. While disabled, every entry point returns at once.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Services
{
    public class DebugService : DrawableGameComponent
    {
        SpriteBatch _spriteBatch;
        SpriteFont _videoFont;

        /// <summary>
        /// Blends as source times one minus destination plus destination times one minus source
        /// alpha. Opaque white text therefore inverts what lies beneath it: a background of 0.2
        /// becomes 0.8, which keeps the text readable on any colour.
        /// </summary>
        Lazy<BlendState> _debugTextBlendState = new Lazy<BlendState>(() => new BlendState
        {
            ColorBlendFunction = BlendFunction.Add,
            AlphaBlendFunction = BlendFunction.Add,
            ColorSourceBlend = Blend.InverseDestinationColor,
            AlphaSourceBlend = Blend.InverseDestinationColor,
            ColorDestinationBlend = Blend.InverseSourceAlpha,
            AlphaDestinationBlend = Blend.InverseSourceAlpha,
        });

        Texture2D _lastTexture;
        int _numBatches;
        int _numObjects;

        string _fontName = "fonts/font16";
        FrameCounter _frameCounter = new FrameCounter();

        bool _isEnabled;
        bool _isEnabledNew;
        bool _isInitialized;

        public BlendState DebugTextBlendState { get { return _debugTextBlendState.Value; } }

        /// <summary>
        /// Length of each run of consecutively rendered nodes sharing one texture; for example,
        /// textures A, A, B, A give [2, 1, 1].
        /// </summary>
        List<int> _sequences = new List<int>();

        class ProfileData
        {
            public TimeSpan TotalDuration;

            public void Clear()
            {
                TotalDuration = TimeSpan.Zero;
            }
        }

        Dictionary<string, ProfileData> _profileTimings = new Dictionary<string, ProfileData>();
        Stack<Tuple<string, DateTime>> _callstack = new Stack<Tuple<string, DateTime>>();
        StringBuilder _profileSummary = new StringBuilder();

        public DebugService(Game game)
            : base(game)
        {
        }

        public void OnRenderNodeRendered(RenderNode2D node)
        {
            if (!_isEnabled)
                return;

            var texture = GetTexture(node);
            if (texture == null)
                return;

            // _lastTexture is set only together with an Add and is cleared together with the list,
            // so a match means _sequences has a last entry to extend.
            if (texture == _lastTexture)
            {
                _sequences[_sequences.Count - 1]++;
                return;
            }

            _lastTexture = texture;
            _sequences.Add(1);
        }

        public bool IsEnabled
        {
            get { return _isEnabledNew; }
            set { _isEnabledNew = value; }
        }

        /// <summary>
        /// Turns the runs into totals and starts a new count: [2, 1, 1] gives 3 batches and 4
        /// objects.
        /// </summary>
        public void ResetBatches()
        {
            _numBatches = _sequences.Count;

            int cnt = 0;
            foreach (var val in _sequences)
            {
                cnt += val;
            }
            _numObjects = cnt;

            _sequences.Clear();
            _lastTexture = null;
        }

        /// <summary>
        /// Nodes without a texture sort first. The rest are ordered by the texture's hash code, so
        /// nodes with the same texture end up next to each other.
        /// </summary>
        public int CompareByTexture(RenderNode2D x, RenderNode2D y)
        {
            var texppc = GetTexture(x);
            var textppc = GetTexture(y);

            if (texppc == null && textppc == null)
                return 0;
            if (texppc == null)
                return -1;
            if (textppc == null)
                return 1;

            int ntexppc = texppc.GetHashCode();
            int ntextppc = textppc.GetHashCode();
            if (ntexppc > ntextppc)
                return 1;
            if (ntexppc < ntextppc)
                return -1;

            return 0;
        }

        Texture2D GetTexture(RenderNode2D node)
        {
            var framed = node as FrameSprite;
            if (framed != null)
                return framed.Texture;
            var ncolor = node as ColorSprite;
            if (ncolor != null)
                return ncolor.Texture;
            var fill = node as FillSprite;
            if (fill != null)
                return fill.Texture;
            return null;
        }

        public void ProfileReset()
        {
            // Closes the main span opened at the end of the previous call, before the pending
            // enable state is applied.
            ProfileEnd("main");

            if (_isEnabled != _isEnabledNew)
            {
                _isEnabled = _isEnabledNew;
                if (_isEnabled)
                {
                    InitGraphics();
                    _callstack.Clear();
                }
            }
            if (!_isEnabled)
                return;

            foreach (var timing in _profileTimings)
            {
                // Each name's summed time is written in milliseconds with at least two digits (7.4
                // ms becomes 07), then reset for the next frame.
                _profileSummary.AppendFormat("{0}: {1:00}\n", timing.Key, timing.Value.TotalDuration.TotalMilliseconds);
                timing.Value.Clear();
            }
            ProfileBegin("main");
        }

        public void ProfileBegin(string funcName)
        {
            if (!_isEnabled)
                return;

            _callstack.Push(Tuple.Create(funcName, DateTime.Now));
        }

        public void ProfileEnd(string funcName)
        {
            if (!_isEnabled)
                return;

            // Pops the newest open timer whatever funcName is, so Begin and End calls must nest.
            // The duration is credited to funcName, whose entry is created on first use.
            var func = _callstack.Pop();
            ProfileData data;
            if (!_profileTimings.TryGetValue(funcName, out data))
            {
                data = new ProfileData();
                _profileTimings.Add(funcName, data);
            }

            var duration = DateTime.Now - func.Item2;
            data.TotalDuration += duration;
        }

        void InitGraphics()
        {
            if (_isInitialized)
                return;

            _isInitialized = true;
            // The base initialization runs only here, on the first enable, not at component
            // startup.
            base.Initialize();

            _spriteBatch = new SpriteBatch(GraphicsDevice);
            _videoFont = GE.FontManager[_fontName];
        }

        public override void Draw(GameTime gameTime)
        {
            if (!_isEnabled)
                return;

            // Frame times are fed only while enabled and drawing, so the average covers only those
            // frames.
            _frameCounter.Update(((float)gameTime.ElapsedGameTime.TotalSeconds));

            _spriteBatch.Begin(SpriteSortMode.Deferred, DebugTextBlendState, null, null, null, null, null);
            _spriteBatch.DrawString(_videoFont, string.Format("FPS: {0:0.0}", _frameCounter.AverageFPS), new Vector2(1.0f, 1.0f), Color.White);

            _profileSummary.Clear();

            _spriteBatch.End();
        }
    }
}
