/*
 * Vector3 key frame that jumps from the earlier value to its own only when amount reaches 1, with
 * all axes switching together.
 */
using Microsoft.Xna.Framework;


namespace Ixrivan.Engine.Animation
{
    public class Vector3DiscreteKeyFrame : KeyFrame<Vector3>
    {
        public Vector3DiscreteKeyFrame(Vector3 value, KeyTime time)
            : base(value, time) { }

        internal override Vector3 GetValueAt(Vector3 value1, Vector3 value2, float amount)
        {
            return amount >= 1f ? value2 : value1;
        }
    }
}
