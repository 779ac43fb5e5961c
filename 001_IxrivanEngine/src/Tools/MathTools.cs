/*
 * Rounds both Vector2 components to whole numbers; midpoints go to even, so 2.5 becomes 2.
 */
using System;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Tools
{
    public class MathTools
    {
        public static Vector2 RoundVector(Vector2 vector)
        {
            return new Vector2((float)Math.Round(vector.X, 0), (float)Math.Round(vector.Y, 0));
        }
    }
}
