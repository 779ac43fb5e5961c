using System;

namespace Ixrivan.Engine.Animation
{
    /// <summary>
    /// Named, timed animation description with no value type; AnimationBase&lt;T&gt; adds value
    /// sampling.
    /// </summary>
    public abstract class AnimationBase
    {
        public string Name { get; private set; }
        public TimeSpan Duration { get; private set; }
        /// <summary>
        /// Set again by AnimationAction.SetAnimationType; a change applies from the next sample.
        /// </summary>
        public AnimationType Type { get; internal set; }

        protected AnimationBase(string name, TimeSpan duration, AnimationType type)
        {
            Name = name;
            Duration = duration;
            Type = type;
        }

        protected AnimationBase(string name, TimeSpan duration)
        {
            Name = name;
            Duration = duration;
            Type = AnimationType.Forward;
        }

        /// <summary>
        /// Tells whether playback at elapsedTime is still running. Negative time is invalid.
        /// Forward becomes invalid once elapsedTime passes Duration, while Looped, PingPong and
        /// SinusPingPong never run out.
        /// </summary>
        public bool IsTimeValid(TimeSpan elapsedTime)
        {
            if (elapsedTime < TimeSpan.Zero)
            {
                return false;
            }
            switch (Type)
            {
                case AnimationType.Forward:
                    if (elapsedTime > Duration)
                    {
                        return false;
                    }
                    break;

                case AnimationType.Looped:
                case AnimationType.PingPong:
                case AnimationType.SinusPingPong:
                    break;
            }
            return true;
        }
    }

    public abstract class AnimationBase<T> : AnimationBase
    {
        protected AnimationBase(string name, TimeSpan duration, AnimationType type) : base(name, duration, type) { }

        protected AnimationBase(string name, TimeSpan duration) : base(name, duration) { }


        /// <summary>
        /// Returns the animated value at time; initialValue is used where the animation gives no
        /// value of its own.
        /// </summary>
        public abstract T GetValueAt(TimeSpan time, T initialValue);
    }
}
