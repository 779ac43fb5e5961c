/*
 * Shows a ticket icon that rises and fades above the level, then gives one ticket and raises
 * FlightFinished. Calls go in order: construct, Init to attach the node hidden to the top level
 * layer, Setup with a start point, then StartFlying. The animation player drives _Animate on each
 * step and _AnimationFinished at the end. Dispose detaches the sprite and node and stops the
 * animation.
 */
using System;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;


namespace ParkingMania.Services.Particles
{
    public class FlyingTicket : IDisposable
    {
        public event Action FlightFinished = () => {};

        private FrameSprite _ticketSprite;
        private static readonly TimeSpan TIME_TO_FLY = TimeSpan.FromSeconds(0.3);
        private AnimationPlayer<float> _ticketAnim;

        /// <summary>
        /// The full rise and fade lasts two seconds.
        /// </summary>
        private const int ANIM_TIME_MS = 2000;
        
        private float _startY;

        private RewardTicket _reward = new RewardTicket(1);
        private RenderNode2D _node = new RenderNode2D(BoundingBox2D.MaxValue);

        public FlyingTicket()
        {
            _ticketSprite = new FrameSprite(GE.AtlasManager["common/icon_ticket"]);
            _ticketSprite.Parent = _node;

            _ticketSprite.Scale = 0.7f;

            // A single linear key frame reaches 1 at the end of the run, and _Animate reads that
            // value as progress.
            var keyFrames = new[]
            {
                new FloatLinearKeyFrame(1f, KeyTime.FromPercent(100), InterpolationType.Linear)
            };

            var keyFrameAnimation = new KeyFrameAnimation<float>(
                TimeSpan.FromMilliseconds(ANIM_TIME_MS), keyFrames);

            _ticketAnim = new AnimationPlayer<float>(
                keyFrameAnimation, val => _Animate(val), _AnimationFinished);
        }
        
        public void Init()
        {
            DataService.Instance.LevelContent.LevelLayers.AddDynamic(_node, LevelLayer.Top);

            _ticketSprite.IsVisible = false;
        }

        public void Setup(Vector2 pos)
        {
            _ticketSprite.Position = pos;
            // Y offsets in _Animate are measured from this captured start, and alpha is reset so a
            // reused instance starts opaque.
            _startY = pos.Y;
            _ticketSprite.Alpha = 1f;
        }

        public void StartFlying()
        {
            _ticketSprite.IsVisible = true;
            GE.AnimationManager.Play(_ticketAnim);
        }

        private void _Animate(float val)
        {
            // Fading covers only the last 40% of progress: at 0.8, (0.8 - 0.6) / 0.4 = 0.5, so
            // alpha is 0.5.
            if(val >= 0.6f)
                _ticketSprite.Alpha = MathHelper.Lerp(1f, 0f, (val - 0.6f) / 0.4f);
            
            // At progress 0.5 the sprite sits 50 units toward smaller Y from its start, and 100 at
            // the end.
            _ticketSprite.Y = _startY - MathHelper.Lerp(0f, 100f, val);
        }

        private void _AnimationFinished()
        {
            // The sprite is hidden before the reward is given and before listeners hear
            // FlightFinished.
            _ticketSprite.IsVisible = false;
            _reward.Give();
            FlightFinished();
        }

        public void Dispose()
        {
            _ticketSprite.Parent = null;
            _node.Parent = null;
            _ticketAnim.Stop();
        }
    }
}
