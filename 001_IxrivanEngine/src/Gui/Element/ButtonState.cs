namespace Ixrivan.Engine.Gui.Element
{
    /// <summary>
    /// Visual state of a button.
    /// </summary>
    public enum ButtonState
    {
        Normal,

        Pressed,

        /// <summary>
        /// Same value as Normal: the state a button returns to when the touch is released.
        /// </summary>
        Released = Normal
    }
}
