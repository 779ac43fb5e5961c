/*
 * Vector2 key frame that jumps from the earlier value to its own only when amount reaches 1; both
 * axes switch together.
 */
using Microsoft.Xna.Framework;


namespace Ixrivan.Engine.Animation
{
    public class Vector2DiscreteKeyFrame : KeyFrame<Vector2>
    {
        public Vector2DiscreteKeyFrame(Vector2 value, KeyTime time)
            : base(value, time) { }

        internal override Vector2 GetValueAt(Vector2 value1, Vector2 value2, float amount)
        {
            return amount >= 1f ? value2 : value1;
        }
    }
}
