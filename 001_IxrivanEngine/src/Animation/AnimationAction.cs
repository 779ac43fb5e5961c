/*
 * Drives a GUI window over time from one float value that an animation player supplies. The base
 * class builds a float animation with one key frame that ends at 1. It hands that animation to a
 * player whose callback is the virtual _AnimFunc, so subclasses override _AnimFunc to move, scale
 * or fade the target, or callers pass an updater instead. StartWithTarget binds the window, lets
 * the subclass record its start state, and then queues the player with GE.AnimationManager.
 */
using System;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Animation
{
    public class AnimationAction
    {
        private InterpolationType _intrType;
        private AnimationPlayer<float> _player;
        private Action<float> _animAction;
        protected Window _target;
        
        /// <summary>
        /// The single key frame reaches 1 at 100% of the duration and carries the interpolation
        /// type. The subclasses treat each value they receive as a Lerp fraction from their start
        /// state toward their goal. The updater is used only when _AnimFunc is not overridden.
        /// </summary>
        public AnimationAction(
            TimeSpan duration,
            AnimationType animType = AnimationType.Forward,
            Action postPlaybackAction = null,
            InterpolationType type = InterpolationType.Linear,
            Action<float> updater = null)
        {
            _intrType = type;
            FloatLinearKeyFrame[] keyFrames = 
            {
                new FloatLinearKeyFrame(1, KeyTime.FromPercent(100), type)
            };

            var anim = new KeyFrameAnimation<float>(duration, keyFrames, animType);
            // _AnimFunc is virtual, so the delegate made here calls the most derived override,
            // even though it is created in the base constructor.
            _player = new AnimationPlayer<float>(anim, _AnimFunc, postPlaybackAction);
            _animAction = updater;
        }

        public void SetPostPlaybackAction(Action action)
        {
            _player.SetPostPlaybackAction(action);
        }

        /// <summary>
        /// Changes how playback continues after the duration, e.g. Looped for an endless spin. A
        /// running action picks the change up from its next step.
        /// </summary>
        public void SetAnimationType(AnimationType animType)
        {
            _player.Animation.Type = animType;
        }

        /// <summary>
        /// _Setup must run after _target is assigned because the overrides read the window. Start
        /// values are therefore taken when the action starts, not when it is constructed.
        /// </summary>
        public void StartWithTarget(Window target)
        {
            _target = target;
            _Setup();
            GE.AnimationManager.Play(_player);
        }

        /// <summary>
        /// Plays without rebinding the target or reading start state again, so it reuses the target
        /// and start values from the last StartWithTarget.
        /// </summary>
        public void Start()
        {
            GE.AnimationManager.Play(_player);
        }

        public void Stop()
        {
            _player.Stop();
        }

        protected virtual void _Setup()
        {
        }

        /// <summary>
        /// Throws when no updater was given and the subclass does not override this method.
        /// </summary>
        protected virtual void _AnimFunc(float val)
        {
            _animAction.Invoke(val);
        }
    }

    public class MoveTo : AnimationAction
    {
        private Vector2 _startPos;
        public Vector2 Destination;

        public MoveTo(
            TimeSpan duration,
            Vector2 dest,
            AnimationType animType = AnimationType.Forward,
            Action postPlaybackAction = null,
            InterpolationType type = InterpolationType.Linear) 
            : base(duration, animType, postPlaybackAction, type)
        {
            Destination = dest;
        }

        protected override void _Setup()
        {
            // Records the window's centre, which is X plus half of Width, because SetPosition
            // below places the window by its centre.
            _startPos = new Vector2(_target.X + _target.Width/2f, _target.Y + _target.Height/2f);
        }

        protected override void _AnimFunc(float val)
        {
            // Example: a start centre of (20, 20), a Destination of (100, 60) and val 0.5 give a
            // centre of (60, 40).
            _target.SetPosition(Vector2.Lerp(_startPos, Destination, val), WindowHAlign.Center, WindowVAlign.Center);
        }
    }

    public class MoveBy : AnimationAction
    {
        private Vector2 _startPos;
        public Vector2 Distance;

        /// <summary>
        /// animType is the last parameter here, after type, unlike in the other subclasses, so
        /// positional calls must follow this order.
        /// </summary>
        public MoveBy(
            TimeSpan duration,
            Vector2 dist,
            Action postPlaybackAction = null,
            InterpolationType type = InterpolationType.Linear,
            AnimationType animType = AnimationType.Forward) 
            : base(duration, animType, postPlaybackAction, type)
        {
            Distance = dist;
        }

        protected override void _Setup()
        {
            _startPos = new Vector2(_target.X + _target.Width / 2f, _target.Y + _target.Height / 2f);
        }

        protected override void _AnimFunc(float val)
        {
            // The offset grows from zero to Distance and is added to the centre recorded at start.
            // With Distance (40, 0) and val 0.25, the window sits 10 units right of where it
            // began.
            var dv = Vector2.Lerp(Vector2.Zero, Distance, val);
            _target.SetPosition(_startPos + dv, WindowHAlign.Center, WindowVAlign.Center);
        }
    }

    public class ScaleTo : AnimationAction
    {
        private float _startScale;
        private float _destScale;

        public ScaleTo(
            TimeSpan duration,
            float destScale,
            AnimationType animType = AnimationType.Forward,
            Action postPlaybackAction = null,
            InterpolationType type = InterpolationType.Linear) 
            : base(duration, animType, postPlaybackAction, type)
        {
            _destScale = destScale;
        }

        protected override void _Setup()
        {
            _startScale = _target.Scale;
        }

        protected override void _AnimFunc(float val)
        {
            _target.Scale = MathHelper.Lerp(_startScale, _destScale, val);
        }
    }

    public class FadeTo : AnimationAction
    {
        private float _startAlpha;
        private float _destAlpha;

        public FadeTo(
            TimeSpan duration,
            float destAlpha,
            AnimationType animType = AnimationType.Forward,
            Action postPlaybackAction = null,
            InterpolationType type = InterpolationType.Linear)
            : base(duration, animType, postPlaybackAction, type)
        {
            _destAlpha = destAlpha;
        }

        protected override void _Setup()
        {
            // As with ScaleTo, the start value is read at start time, so the fade continues from
            // the current alpha. Fading from 0.8 to 0 gives 0.4 at val 0.5.
            _startAlpha = _target.Alpha;
        }

        protected override void _AnimFunc(float val)
        {
            _target.Alpha = MathHelper.Lerp(_startAlpha, _destAlpha, val);
        }
    }
}
