/*
 * Cycles a FrameSprite through a fixed array of atlas images at a set frame rate. Update works out
 * the frame index from the time since a start point, which is captured on the first Update after
 * construction or Restart. Render draws nothing until that first Update has run. After that it
 * swaps the chosen image into the base sprite and lets the base class draw it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Services.Render2D.Nodes
{
    public class AnimatedFrameSprite : FrameSprite
    {
        private readonly AtlasImage[] _frames;
        private int _currentFrameIndex;
        private long _ticksPerFrame;
        private TimeSpan _startTime;

        public AnimatedFrameSprite(IEnumerable<AtlasImage> frames, int fps)
        {
            _frames = frames.ToArray();
            _currentFrameIndex = -1; // First update will set start time
            _ticksPerFrame = TimeSpan.TicksPerSecond / fps;
            Image = _frames[0];
        }

        public void Restart()
        {
            _currentFrameIndex = -1;
        }

        public void Update(GameTime gameTime)
        {
            if (_currentFrameIndex == -1)
            {
                // Backdating the start by this frame's elapsed time makes the first delta equal
                // ElapsedGameTime, so playback starts at frame 0.
                _startTime = gameTime.TotalGameTime - gameTime.ElapsedGameTime;
            }
            var deltaTime = (gameTime.TotalGameTime - _startTime);
            // Example at 10 fps: ticksPerFrame is 1,000,000, so 2.35 s (23,500,000 ticks) gives
            // 23, and with 4 frames 23 % 4 = 3.
            _currentFrameIndex = (int)(((deltaTime.Ticks / _ticksPerFrame)) % _frames.Length);
        }

        protected internal override void Render(RenderContext renderContext)
        {
            if (_currentFrameIndex == -1)
                return;
            var img = _frames[_currentFrameIndex];
            _atlasImage = img;
            base.Render(renderContext);
        }
    }
    
}
