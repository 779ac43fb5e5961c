namespace Ixrivan.Engine.Animation
{
    /// <summary>
    /// How playback continues after Duration.
    /// </summary>
    public enum AnimationType
    {
        Forward,
        Looped,
        PingPong,

        /// <summary>
        /// Runs back and forth like PingPong, but each pass follows a sine curve in time, so the
        /// motion slows down at both turning points instead of reversing abruptly.
        /// </summary>
        SinusPingPong,

        /// <summary>
        /// Same value as Forward: plays once and stops.
        /// </summary>
        Once = Forward,
        Normal = Forward,
        Single = Forward,
        OneTimeForward = Forward,
        ONE_SHOT = Forward,
        Exec = Forward,

        /// <summary>
        /// Same value as Looped: starts over after each pass and never runs out.
        /// </summary>
        Repeat = Looped,
        Infinite = Looped
    }
}
