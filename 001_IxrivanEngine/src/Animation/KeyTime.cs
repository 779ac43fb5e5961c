/*
 * A key's position, given either as a percent of the animation's Duration or as an absolute time.
 * Type says which field holds it, and KeyFrameAnimation turns both forms into AnimTime.
 */
using System;

namespace Ixrivan.Engine.Animation
{
    public struct KeyTime
    {
        public KeyTimeType Type { get; private set; }
        public int Percent { get; private set; }
        public TimeSpan Time { get; private set; }

        private KeyTime(int percent) : this()
        {
            // Percent is clamped to 0..100, so 150 becomes 100 and −5 becomes 0.
            percent = percent < 0 ? 0 : percent;
            percent = percent > 100 ? 100 : percent;
            Percent = percent;
            Type = KeyTimeType.Percent;
        }

        private KeyTime(TimeSpan time) : this()
        {
            Time = time;
            Type = KeyTimeType.Time;
        }

        public static KeyTime FromTime(TimeSpan time)
        {
            return new KeyTime(time);
        }

        public static KeyTime FromPercent(int percent)
        {
            return new KeyTime(percent);
        }

        /// <summary>
        /// The int overload reads its argument as milliseconds.
        /// </summary>
        public static KeyTime FromTime(int milliseconds)
        {
            return new KeyTime(TimeSpan.FromMilliseconds(milliseconds));
        }

        /// <summary>
        /// "50%" gives 50 percent; any other text goes to TimeSpan.Parse, so "00:00:01.5" gives 1.5
        /// s. Malformed text makes the parse throw.
        /// </summary>
        public static KeyTime FromString(string keyTime)
        {
            if (keyTime.EndsWith("%"))
            {
                string percent = keyTime.Substring(0, keyTime.Length - 1);
                return new KeyTime(int.Parse(percent));
            }
            return new KeyTime(TimeSpan.Parse(keyTime));
        }
    }
}
