/*
 * Animates a value through an ordered list of key frames. The constructors copy the keys and
 * compute each key's absolute time and its gap from the key before. They then drop keys outside
 * the animation's Duration and keys that come earlier than a key before them. GetValueAt folds the
 * requested time into one pass according to Type, finds the last key reached and the next one, and
 * lets the next key blend between their values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Ixrivan.Engine.Animation
{
    public class KeyFrameAnimation<T> : AnimationBase<T>
    {
        /// <summary>
        /// Holds the caller's KeyFrame objects, not copies. FormatKeys writes AnimTime and Duration
        /// onto them, so a key shared by two animations carries the times of the one built last.
        /// </summary>
        private KeyFrame<T>[] _keys;

        public KeyFrameAnimation(string name, TimeSpan duration, IEnumerable<KeyFrame<T>> keys, AnimationType type)
            : base(name, duration, type)
        {
            Keys = keys;
            FormatKeys();
        }

        /// <summary>
        /// An unnamed animation gets an empty name, which AnimationStorage.Add refuses.
        /// </summary>
        public KeyFrameAnimation(TimeSpan duration, IEnumerable<KeyFrame<T>> keys, AnimationType type)
            : base(string.Empty, duration, type)
        {
            Keys = keys;
            FormatKeys();
        }

        public KeyFrameAnimation(string name, TimeSpan duration, IEnumerable<KeyFrame<T>> keys)
            : base(name, duration, AnimationType.Forward)
        {
            Keys = keys;
            FormatKeys();
        }

        public KeyFrameAnimation(TimeSpan duration, IEnumerable<KeyFrame<T>> keys)
            : base(string.Empty, duration, AnimationType.Forward)
        {
            Keys = keys;
            FormatKeys();
        }

        /// <summary>
        /// Key frames listed one by one, e.g. a single frame that animates from the start value.
        /// </summary>
        public KeyFrameAnimation(TimeSpan duration, params KeyFrame<T>[] keys)
            : this(duration, (IEnumerable<KeyFrame<T>>)keys)
        {
        }

        public IEnumerable<KeyFrame<T>> Keys
        {
            get { return _keys; }
            private set { _keys = value.ToArray(); }
        }

        void FormatKeys()
        {
            // Times are computed first, because the filter judges keys by AnimTime.
            CalculateKeyAnimationTimes();
            RemoveInvalidKeys();
        }

        void CalculateKeyAnimationTimes()
        {
            TimeSpan previousKeyTime = TimeSpan.Zero;

            foreach (var key in _keys)
            {
                switch (key.KeyTime.Type)
                {
                    case KeyTimeType.Time:
                        key.AnimTime = key.KeyTime.Time;
                        break;

                    case KeyTimeType.Percent:
                        // Example: 25% of a 2 s Duration gives 500 ms.
                        key.AnimTime = TimeSpan.FromMilliseconds(Duration.TotalMilliseconds * key.KeyTime.Percent / 100D);
                        break;
                }
                // The first key's gap is measured from zero; keys at 0.2 s and 0.5 s get gaps of
                // 0.2 s and 0.3 s.
                key.Duration = key.AnimTime - previousKeyTime;

                previousKeyTime = key.AnimTime;
            }
        }

        void RemoveInvalidKeys()
        {
            // Where passes each key's index in the unfiltered array, because _keys is replaced
            // only after ToArray has finished.
            _keys = _keys.Where(IsKeyTimeValid).ToArray();
        }

        /// <summary>
        /// Example: key times of 100, 300 and 200 ms keep the first two and drop 200, since an
        /// earlier key lies after it. Equal times pass.
        /// </summary>
        bool IsKeyTimeValid(KeyFrame<T> key, int keyPos)
        {
            if (key.AnimTime < TimeSpan.Zero)
            {
                return false;
            }

            if (key.AnimTime > Duration)
            {
                return false;
            }

            while (keyPos > 0)
            {
                if (_keys[keyPos - 1].AnimTime > key.AnimTime)
                {
                    return false;
                }
                keyPos--;
            }
            return true;
        }

        public override T GetValueAt(TimeSpan time, T initialValue)
        {
            if (_keys.Length == 0)
            {
                return initialValue;
            }

            if (time < TimeSpan.Zero)
            {
                return initialValue;
            }

            switch (Type)
            {
                case AnimationType.Looped:
                    // Example: Duration 1 s and time 2.5 s fold to 0.5 s. An exact multiple such
                    // as 2 s folds to Duration rather than 0, because only times above Duration
                    // are reduced.
                    while (time > Duration)
                    {
                        time -= Duration;
                    }
                    break;

                case AnimationType.PingPong:
                case AnimationType.SinusPingPong:
                    int pingPongStep = 0;
                    while (time > Duration)
                    {
                        time -= Duration;
                        pingPongStep++;
                    }
                    // Odd passes run backwards: Duration 1 s and time 1.3 s give one step and a
                    // time of 0.7 s.
                    if (pingPongStep % 2 == 1)
                    {
                        time = Duration - time;
                    }
                    // SinusPingPong remaps each pass through half a cosine wave, so the value
                    // slows down and turns smoothly at both ends. Example: a quarter of the way
                    // through a pass gives about 15% of the way through the keys.
                    if (Type == AnimationType.SinusPingPong)
                    {
                        double fraction = (1 - Math.Cos(Math.PI * time.Ticks / Duration.Ticks)) / 2;
                        time = TimeSpan.FromTicks((long)(Duration.Ticks * fraction));
                    }
                    break;
                default:
                    break;
            }

            // Only types that skip the folding, such as Forward, can reach this point past
            // Duration; they end on the last key's value.
            if (time > Duration)
            {
                return _keys[_keys.Length - 1].Value;
            }

            T value = initialValue;
            TimeSpan keyTime = TimeSpan.Zero;
            KeyFrame<T> frameToInterpolate = null;

            // value and keyTime track the last key reached so far, starting from the initial value
            // at time zero. The first key not yet reached becomes the one to blend toward.
            foreach (var key in _keys)
            {
                if (time >= key.AnimTime)
                {
                    value = key.Value;
                    keyTime = key.AnimTime;
                }
                else
                {
                    frameToInterpolate = key;
                    if (time < key.AnimTime)
                    {
                        break;
                    }
                }
            }

            // With no later key, the time is at or past the last key, so that key's value is held.
            if (frameToInterpolate == null)
            {
                return value;
            }

            // Example: keys at 0.2 s and 0.5 s with time 0.35 s give t = 0.15 s and amount 0.15 /
            // 0.3 = 0.5. Before the first key, keyTime is zero, so the first key blends from the
            // initial value. A key with a zero gap is never chosen here, because the key before it
            // at the same time is met first.
            TimeSpan t = time - keyTime;
            float amount = (float)(t.TotalMilliseconds / frameToInterpolate.Duration.TotalMilliseconds);

            return frameToInterpolate.GetValueAt(value, frameToInterpolate.Value, amount);
        }
    }
}
