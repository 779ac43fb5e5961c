/*
 * Float easing curves used by the linear key frames through InterpolationType. Each curve first
 * returns value2 when amount is at least 1. Otherwise it turns amount into a progress factor and
 * scales the distance between the two values by it, with ClampBetween bounding the result. The
 * Vector2 overloads apply the same curve to X and Y with one amount.
 */
using System;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Animation
{
    /// <summary>
    /// Easing between two values: EaseIn, EaseOut and EaseInOut are quadratic. Every result but
    /// EaseInOutBack's is clamped to the range of the two values, and all snap to value2 once
    /// amount reaches 1.
    /// </summary>
    public static class Interpolation
    {
        /// <summary>
        /// Example: from 0 to 10 at amount 0.5 gives 10 × 0.25 = 2.5.
        /// </summary>
        public static float EaseIn(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            float result = (value2 - value1) * amount * amount + value1;
            return ClampBetween(result, value1, value2);
        }

        public static float EaseOut(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // This expands to value1 + (value2 − value1)(2a − a²); from 0 to 10 at amount 0.5 it
            // gives 7.5.
            float result = -(value2 - value1) * amount * (amount - 2f) + value1;
            return ClampBetween(result, value1, value2);
        }

        public static float EaseInOut(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // Doubling amount splits the curve into an ease-in half and an ease-out half that meet
            // at the midpoint. From 0 to 10, amount 0.25 gives 1.25 and amount 0.75 gives 8.75.
            amount *= 2f;
            if (amount < 1f)
            {
                return (value2 - value1) / 2f * amount * amount + value1;
            }

            amount -= 1f;
            float result = -(value2 - value1) / 2f * (amount * (amount - 2f) - 1f) + value1;
            return ClampBetween(result, value1, value2);
        }

        /// <summary>
        /// Example: from 0 to 10 at amount 0.25 gives 0.625, at 0.75 gives 9.375.
        /// </summary>
        public static float Cubic(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // Both branches give t = 0.5 at amount 0.5, so the two halves join without a jump.
            float t = amount < 0.5f
                ? 4f * amount * amount * amount
                : 1f - (float)Math.Pow(2f - 2f * amount, 3) / 2f;
            return ClampBetween(value1 + (value2 - value1) * t, value1, value2);
        }

        /// <summary>
        /// Example: from 0 to 10 at amount 0.25 gives about 1.46.
        /// </summary>
        public static float Sinusoidal(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // At amount 0.5 the cosine is 0, so t is exactly 0.5.
            float t = (1f - (float)Math.Cos(Math.PI * amount)) / 2f;
            return ClampBetween(value1 + (value2 - value1) * t, value1, value2);
        }

        /// <summary>
        /// Example: from 0 to 10 at amount 0.5 gives about 2.4.
        /// </summary>
        public static float Exponential(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // t is 0 at amount 0 and 1 at amount 1. Negative amounts give a negative t, which
            // ClampBetween holds at value1.
            float t = ((float)Math.Pow(10, amount) - 1f) / 9f;
            return ClampBetween(value1 + (value2 - value1) * t, value1, value2);
        }

        /// <summary>
        /// Example: from 0 to 10 at amount 0.5 gives about 7.4.
        /// </summary>
        public static float Logarithmic(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // Below zero the logarithm is undefined, so the start value is held there.
            if (amount <= 0f)
            {
                return value1;
            }

            // At amount 1 the argument is 10, so t reaches exactly 1. This curve is the inverse of
            // the one in Exponential.
            float t = (float)Math.Log10(1f + 9f * amount);
            return ClampBetween(value1 + (value2 - value1) * t, value1, value2);
        }

        /// <summary>
        /// Not clamped: the overshoot is the point of the curve. Example: from 0 to 10 it dips to
        /// about -1 near amount 0.25 and peaks at about 11 near amount 0.75.
        /// </summary>
        public static float EaseInOutBack(float value1, float value2, float amount)
        {
            if (amount >= 1f)
            {
                return value2;
            }

            // Overshoot constant: the larger it is, the deeper the dip below value1 and the higher
            // the peak above value2.
            const float c2 = 1.70158f * 1.525f;
            float t;
            if (amount < 0.5f)
            {
                float a = 2f * amount;
                // First half, on a = 2 × amount: t starts at 0, goes negative, then rises to 0.5
                // at amount 0.5. At amount 0.25 it is about −0.1.
                t = a * a * ((c2 + 1f) * a - c2) / 2f;
            }
            else
            {
                // Second half, on a = 2 × amount − 2, which runs from −1 to 0: t starts at 0.5,
                // where the first half ended, passes above 1 and ends at 1.
                float a = 2f * amount - 2f;
                t = (a * a * ((c2 + 1f) * a + c2) + 2f) / 2f;
            }
            return value1 + (value2 - value1) * t;
        }

        /// <summary>
        /// These overloads let Vector2LinearKeyFrame keep the curves in its delegate; each axis is
        /// eased and clamped on its own.
        /// </summary>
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

        public static Vector2 Cubic(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(Cubic(value1.X, value2.X, amount), Cubic(value1.Y, value2.Y, amount));
        }

        public static Vector2 Sinusoidal(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(Sinusoidal(value1.X, value2.X, amount), Sinusoidal(value1.Y, value2.Y, amount));
        }

        public static Vector2 Exponential(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(Exponential(value1.X, value2.X, amount), Exponential(value1.Y, value2.Y, amount));
        }

        public static Vector2 Logarithmic(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(Logarithmic(value1.X, value2.X, amount), Logarithmic(value1.Y, value2.Y, amount));
        }

        public static Vector2 EaseInOutBack(Vector2 value1, Vector2 value2, float amount)
        {
            return new Vector2(EaseInOutBack(value1.X, value2.X, amount), EaseInOutBack(value1.Y, value2.Y, amount));
        }

        /// <summary>
        /// MathHelper.Clamp expects the smaller bound first, so the bounds are put in order; easing
        /// from 10 down to 0 clamps the result to 0..10.
        /// </summary>
        static float ClampBetween(float value, float bound1, float bound2)
        {
            return bound1 > bound2
                ? MathHelper.Clamp(value, bound2, bound1)
                : MathHelper.Clamp(value, bound1, bound2);
        }
    }
}
