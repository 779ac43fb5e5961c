namespace Ixrivan.Engine.Gui
{
    /// <summary>
    /// Descibes the vertical alignment
    /// </summary>
    public enum VerticalAlignment
    {
        /// <summary>
        /// The vertical alignment is top
        /// </summary>
        Top,
        /// <summary>
        /// The vertical alignment is center
        /// </summary>
        Center,
        /// <summary>
        /// The vertical alignment is bottom
        /// </summary>
        Bottom,

        /// <summary>
        /// Other spellings of the same three values.
        /// </summary>
        Up = Top,
        CENTER = Center,
        Centered = Center,
        Centre = Center,
        Middle = Center,
        MIDDLE = Center
    }
}
