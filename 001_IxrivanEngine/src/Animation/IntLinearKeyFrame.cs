/*
 * Int key frame that blends as a float and rounds the result; for example, from 0 to 10 at amount
 * 0.33 gives 3.3, stored as 3.
 */
using Microsoft.Xna.Framework;

using System;

namespace Ixrivan.Engine.Animation
{
    public class IntLinearKeyFrame : KeyFrame<int>
    {
        public IntLinearKeyFrame(int value, KeyTime time)
            : base(value, time) { }

        internal override int GetValueAt(int value1, int value2, float amount)
        {
            return (int)Math.Round(MathHelper.Lerp(value1, value2, amount));
        }
    }
}
