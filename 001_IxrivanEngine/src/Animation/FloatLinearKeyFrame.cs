/*
 * Float key frame whose blend curve is chosen once, in the constructor, from an InterpolationType
 * and kept as a delegate.
 */
using Microsoft.Xna.Framework;


namespace Ixrivan.Engine.Animation
{
    public class FloatLinearKeyFrame : KeyFrame<float>
    {
        public delegate float FloatInterpolationFunc(float value1, float value2, float amount);
        FloatInterpolationFunc _interpFunc;

        public FloatLinearKeyFrame(float value, KeyTime time, InterpolationType type = InterpolationType.Linear)
            : base(value, time)
        {
            // Aliases such as InOut, Out and EaseOutQuad share the values of EaseInOut and
            // EaseOut, so they land in those cases.
            switch (type)
            {
                case InterpolationType.Linear:
                    // Linear and Smooth use MonoGame's MathHelper functions; the other cases bind
                    // to the curves in Interpolation.
                    _interpFunc = MathHelper.Lerp; break;
                case InterpolationType.EaseIn:
                    _interpFunc = Interpolation.EaseIn; break;
                case InterpolationType.EaseOut:
                    _interpFunc = Interpolation.EaseOut; break;
                case InterpolationType.EaseInOut:
                    _interpFunc = Interpolation.EaseInOut; break;
                case InterpolationType.Smooth:
                    _interpFunc = MathHelper.SmoothStep; break;
                case InterpolationType.Cubic:
                    _interpFunc = Interpolation.Cubic; break;
                case InterpolationType.Sinusoidal:
                    _interpFunc = Interpolation.Sinusoidal; break;
                case InterpolationType.Exponential:
                    _interpFunc = Interpolation.Exponential; break;
                case InterpolationType.Logarithmic:
                    _interpFunc = Interpolation.Logarithmic; break;
                case InterpolationType.EaseInOutBack:
                    _interpFunc = Interpolation.EaseInOutBack; break;
            }
        }

        /// <summary>
        /// amount is the share of this key's segment already elapsed, as computed by
        /// KeyFrameAnimation.
        /// </summary>
        internal override float GetValueAt(float value1, float value2, float amount)
        {
            return _interpFunc(value1, value2, amount);
        }
    }
}
