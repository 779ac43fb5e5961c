/*
 * Plays one AnimationBase<T> over time. Each Update adds the frame's elapsed time, samples the
 * animation at the running total and passes the value to the set function. Stop and Pause only set
 * flags that the next Update reads. When the animation runs out, the post-playback action runs
 * first and the Finished event second; a stop fires only Stopped.
 */
using System;

namespace Ixrivan.Engine.Animation
{
    public class AnimationPlayer<T> : AnimationPlayerBase
    {
        private readonly AnimationBase<T> _animation;

        public AnimationBase<T> Animation => _animation;

        private readonly Action<T> _setFunction;
        private Action _postPlaybackAction;

        /// <summary>
        /// Passed to every GetValueAt call. The two constructors without it use default(T), which
        /// KeyFrameAnimation blends from toward its first key and returns when it has no keys.
        /// </summary>
        private readonly T _initialValue;
        private TimeSpan _elapsedTime;

        private bool _shouldStop;

        public delegate void AnimationPlayerEventHandler(AnimationPlayer<T> anim);
        /// <summary>
        /// The events start as empty lambdas, so they can be invoked without a null check; handlers
        /// are added with +=.
        /// </summary>
        public AnimationPlayerEventHandler Finished = (AnimationPlayer<T> a) => { };
        public AnimationPlayerEventHandler Stopped = (AnimationPlayer<T> a) => { };

        public delegate void AnimationPlayerPauseEventHandler(AnimationPlayer<T> anim, bool isPaused);
        public AnimationPlayerPauseEventHandler Paused = (AnimationPlayer<T> a, bool b) => { };

        public AnimationPlayer(AnimationBase<T> animation, Action<T> setFunction)
        {
            _shouldStop = false;

            _animation = animation;
            _setFunction = setFunction;
            _initialValue = default(T);
        }

        public AnimationPlayer(AnimationBase<T> animation, Action<T> setFunction, Action postPlaybackAction)
        {
            _shouldStop = false;

            _animation = animation;
            _setFunction = setFunction;
            _initialValue = default(T);

            _postPlaybackAction = postPlaybackAction;
        }

        public AnimationPlayer(AnimationBase<T> animation, Action<T> setFunction, T initialValue)
        {
            _shouldStop = false;

            _animation = animation;
            _setFunction = setFunction;
            _initialValue = initialValue;
        }

        public AnimationPlayer(AnimationBase<T> animation, Action<T> setFunction, T initialValue, Action postPlaybackAction)
        {
            _shouldStop = false;

            _animation = animation;
            _setFunction = setFunction;
            _initialValue = initialValue;

            _postPlaybackAction = postPlaybackAction;
        }

        public void SetPostPlaybackAction(Action postPlaybackAction)
        {
            _postPlaybackAction = postPlaybackAction;
        }

        public override void Stop()
        {
            _shouldStop = true;
        }

        public bool IsPaused => _isPaused;
        private bool _isPaused = false;

        public void Pause()
        {
            if (_isPaused)
                return;

            _isPaused = true;
            OnPaused(_isPaused);
        }

        public void Resume()
        {
            if (!_isPaused)
                return;

            _isPaused = false;
            OnPaused(_isPaused);
        }

        protected internal override bool Update(TimeSpan elapsedTime)
        {
            if (_animation == null)
            {
                OnStopped();
                OnFinished();
                return true;
            }

            // The stop flag is checked before the pause flag, so a paused player can still be
            // stopped. The post-playback action and Finished do not run for a stop.
            if (_shouldStop)
            {
                OnStopped();
                return true;
            }

            // While paused, no time accumulates and the player stays in the manager's list.
            if (_isPaused)
                return false;

            _elapsedTime += elapsedTime;

            // The value is set before the validity check, so the final step still writes a value.
            // For example, with a Forward animation of 1 s and steps of 0.4 s, the third step
            // samples 1.2 s, sets the last key's value and then reports finished.
            _setFunction(_animation.GetValueAt(_elapsedTime, _initialValue));

            bool isFinished = !_animation.IsTimeValid(_elapsedTime);

            if (isFinished)
            {
                OnFinished();
            }
            return isFinished;
        }

        /// <summary>
        /// Clears the pause without raising Paused.
        /// </summary>
        public override void Reset()
        {
            _elapsedTime = TimeSpan.Zero;
            _shouldStop = false;
            _isPaused = false;
        }

        protected void OnFinished()
        {
            _postPlaybackAction?.Invoke();
            Finished(this);
        }

        protected void OnStopped()
        {
            Stopped(this);
        }

        protected void OnPaused(bool isPaused)
        {
            Paused(this, isPaused);
        }
    }
}
