namespace Ixrivan.Engine.Gui.Element
{
    /// <summary>
    /// Side of the cursor.
    /// </summary>
    public enum CursorPosition
    {
        Left,

        Right,

        /// <summary>
        /// Same value as Left: the cursor strip is placed before the list instead of after it.
        /// </summary>
        Top = Left
    }
}
