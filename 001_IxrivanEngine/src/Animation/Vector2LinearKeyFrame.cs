/*
 * Vector2 key frame whose blend curve is picked once from an InterpolationType and kept as a
 * delegate, matching FloatLinearKeyFrame for two components.
 */
using Microsoft.Xna.Framework;


namespace Ixrivan.Engine.Animation
{
    public class Vector2LinearKeyFrame : KeyFrame<Vector2>
    {
        public delegate Vector2 Vector2InterpolationFunc(Vector2 value1, Vector2 value2, float amount);
        Vector2InterpolationFunc _interpFunc;

        public Vector2LinearKeyFrame(Vector2 value, KeyTime time, InterpolationType type = InterpolationType.Linear)
            : base(value, time)
        {
            // Linear and Smooth use MonoGame's Vector2.Lerp and Vector2.SmoothStep. The other
            // cases bind to the Vector2 overloads in Interpolation, which ease each axis
            // separately. Alias values such as Out and InOut reach the same cases.
            switch (type)
            {
                case InterpolationType.Linear:
                    _interpFunc = Vector2.Lerp; break;
                case InterpolationType.EaseIn:
                    _interpFunc = Interpolation.EaseIn; break;
                case InterpolationType.EaseOut:
                    _interpFunc = Interpolation.EaseOut; break;
                case InterpolationType.EaseInOut:
                    _interpFunc = Interpolation.EaseInOut; break;
                case InterpolationType.Smooth:
                    _interpFunc = Vector2.SmoothStep; break;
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

        internal override Vector2 GetValueAt(Vector2 value1, Vector2 value2, float amount)
        {
            // amount is the share of this key's segment already elapsed, as passed in by
            // KeyFrameAnimation.
            return _interpFunc(value1, value2, amount);
        }
    }
}
