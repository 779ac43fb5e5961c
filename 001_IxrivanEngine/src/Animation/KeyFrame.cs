/*
 * One key of a KeyFrameAnimation. The caller sets Value and KeyTime; the animation fills in
 * AnimTime (offset from the start) and Duration (gap from the previous key); subclasses blend in
 * GetValueAt.
 */
using System;

namespace Ixrivan.Engine.Animation
{
    public abstract class KeyFrame<T>
    {
        public T Value { get; set; }
        public KeyTime KeyTime { get; private set; }
        public TimeSpan AnimTime { get; 
            protected internal set; }
        public TimeSpan Duration { get; 
            protected internal set; }

        protected KeyFrame(T value, KeyTime time)
        {
            Value = value;
            KeyTime = time;
        }

        internal abstract T GetValueAt(T value1, T value2, float amount);
    }
}
