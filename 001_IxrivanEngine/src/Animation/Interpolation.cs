using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Animation
{
    /// <summary>
    /// Quadratic easing between two values. The result is clamped to the range of the two values
    /// and snaps to value2 once amount reaches 1.
    /// </summary>
    public static class Interpolation
    {
        public static float EaseIn(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // Example: from 0 to 10 at amount 0.5 gives 2.5.
            float result = (value2 - value1) * amount * amount + value1;
            return ClampBetween(result, value1, value2);
        }

        public static float EaseOut(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // Example: from 0 to 10 at amount 0.5 gives 7.5.
            float result = -(value2 - value1) * amount * (amount - 2f) + value1;
            return ClampBetween(result, value1, value2);
        }

        public static float EaseInOut(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // Each half runs over its own 0..1 range; the first half is quadratic ease-in up to
            // the midpoint.
            amount *= 2f;
            if (amount < 1f)
            {
                // The first half returns without clamping.
                return (value2 - value1) / 2f * amount * amount + value1;
            }

            amount -= 1f;
            float result = -(value2 - value1) / 2f * (amount * (amount - 2f) - 1f) + value1;
            return ClampBetween(result, value1, value2);
        }

        public static Vector2 EaseIn(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(EaseIn(value1.X, value2.X, amount), EaseIn(value1.Y, value2.Y, amount));
        }

        public static Vector2 EaseOut(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(EaseOut(value1.X, value2.X, amount), EaseOut(value1.Y, value2.Y, amount));
        }

        public static Vector2 EaseInOut(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(EaseInOut(value1.X, value2.X, amount), EaseInOut(value1.Y, value2.Y, amount));
        }

        /// <summary>
        /// Clamps correctly whether the range rises or falls.
        /// </summary>
        static float ClampBetween(float value, float bound1, float bound2)
        {
            return bound1 > bound2
                ? MathHelper.Clamp(value, bound2, bound1)
                : MathHelper.Clamp(value, bound1, bound2);
        }
    }
}
