namespace Ixrivan.Engine.Gui.Element
{
    /// <summary>
    /// Side of the cursor.
    /// </summary>
    public enum CursorPosition
    {
        Left,

        Right
    }
}
