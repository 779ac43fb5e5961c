/*
 * Color key frame that blends each channel linearly from the earlier value to its own with
 * Color.Lerp.
 */
using Microsoft.Xna.Framework;


namespace Ixrivan.Engine.Animation
{
    public class ColorLinearKeyFrame : KeyFrame<Color>
    {
        public ColorLinearKeyFrame(Color value, KeyTime time)
            : base(value, time)
        { }

        internal override Color GetValueAt(Color value1, Color value2, float amount)
        {
            return Color.Lerp(value1, value2, amount);
        }
    }
}
