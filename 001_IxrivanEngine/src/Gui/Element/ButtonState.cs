namespace Ixrivan.Engine.Gui.Element
{
    /// <summary>
    /// Visual state of a button.
    /// </summary>
    public enum ButtonState
    {
        Normal,

        Pressed
    }
}
