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
        EaseInOut,

        /// <summary>
        /// Hermite smooth step: starts and ends with zero speed, like MathHelper.SmoothStep.
        /// </summary>
        Smooth,
        /// <summary>
        /// Cubic ease-in-out: slower at both ends and faster in the middle than EaseInOut.
        /// </summary>
        Cubic,
        /// <summary>
        /// Sine ease-in-out: half a cosine wave from value1 to value2.
        /// </summary>
        Sinusoidal,
        /// <summary>
        /// Slow start and fast finish: (10^amount - 1) / 9, the inverse of Logarithmic.
        /// </summary>
        Exponential,
        /// <summary>
        /// Fast start and slow finish: log10(1 + 9 * amount).
        /// </summary>
        Logarithmic,
        /// <summary>
        /// Ease-in-out that first pulls back below value1 and overshoots value2 before settling;
        /// the result is not clamped.
        /// </summary>
        EaseInOutBack,

        /// <summary>
        /// Same value as EaseInOut.
        /// </summary>
        InOut = EaseInOut,
        /// <summary>
        /// Same value as EaseOut, which is quadratic.
        /// </summary>
        Out = EaseOut,
        EaseOutQuad = EaseOut
    }
}
