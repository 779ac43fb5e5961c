/*
 * String key frame that keeps the earlier text and switches to its own only when amount reaches 1.
 */
namespace Ixrivan.Engine.Animation
{
    public class StringDiscreteKeyFrame : KeyFrame<string>
    {
        public StringDiscreteKeyFrame(string value, KeyTime time)
            : base(value, time) { }

        internal override string GetValueAt(string value1, string value2, float amount)
        {
            return amount >= 1f ? value2 : value1;
        }
    }
}
