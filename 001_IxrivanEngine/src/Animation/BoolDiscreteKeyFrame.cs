/*
 * Bool key frame that keeps the earlier value and switches to its own only when amount reaches 1.
 */
namespace Ixrivan.Engine.Animation
{
    public class BoolDiscreteKeyFrame : KeyFrame<bool>
    {
        public BoolDiscreteKeyFrame(bool value, KeyTime time)
            : base(value, time) { }

        internal override bool GetValueAt(bool value1, bool value2, float amount)
        {
            return amount >= 1f ? value2 : value1;
        }
    }
}
