namespace Ixrivan.Engine.Animation
{
    /// <summary>
    /// How playback continues after Duration.
    /// </summary>
    public enum AnimationType
    {
        Forward,
        Looped,
        PingPong
    }
}
