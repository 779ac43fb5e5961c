/*
 * Float key frame that holds the earlier value and jumps to its own only when amount reaches 1.
 */
namespace Ixrivan.Engine.Animation
{
    public class FloatDiscreteKeyFrame : KeyFrame<float>
    {
        public FloatDiscreteKeyFrame(float value, KeyTime time)
            : base(value, time) { }

        internal override float GetValueAt(float value1, float value2, float amount)
        {
            return amount >= 1f ? value2 : value1;
        }
    }
}
