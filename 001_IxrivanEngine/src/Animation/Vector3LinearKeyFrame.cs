/*
 * Vector3 key frame that always blends linearly with Vector3.Lerp and, unlike the float and
 * Vector2 key frames, takes no InterpolationType.
 */
using Microsoft.Xna.Framework;


namespace Ixrivan.Engine.Animation
{
    public class Vector3LinearKeyFrame : KeyFrame<Vector3>
    {
        public Vector3LinearKeyFrame(Vector3 value, KeyTime time)
            : base(value, time)
        { }

        internal override Vector3 GetValueAt(Vector3 value1, Vector3 value2, float amount)
        {
            return Vector3.Lerp(value1, value2, amount);
        }
    }
}
