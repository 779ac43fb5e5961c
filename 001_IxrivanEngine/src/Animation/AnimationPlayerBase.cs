/*
 * Untyped face of a player, which lets AnimationManager keep players of any value type in one
 * list.
 */
using System;

namespace Ixrivan.Engine.Animation
{
    public abstract class AnimationPlayerBase
    {

        protected internal abstract bool Update(TimeSpan elapsedTime);
        public abstract void Reset();
        public abstract void Stop();
    }
}
