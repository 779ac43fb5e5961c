namespace Ixrivan.Engine.Animation
{
    /// <summary>
    /// Easing curve used between two values.
    /// </summary>
    public enum InterpolationType
    {
        Linear,
        EaseIn,
        EaseOut,
        EaseInOut
    }
}
