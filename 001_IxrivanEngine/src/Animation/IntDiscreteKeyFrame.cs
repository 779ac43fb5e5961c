/*
 * Int key frame that holds the earlier value and jumps to its own only when amount reaches 1.
 */
namespace Ixrivan.Engine.Animation
{
    public class IntDiscreteKeyFrame : KeyFrame<int>
    {
        public IntDiscreteKeyFrame(int value, KeyTime time)
            : base(value, time) { }

        internal override int GetValueAt(int value1, int value2, float amount)
        {
            return amount >= 1f ? value2 : value1;
        }
    }
}
