namespace Ixrivan.Engine.Gui
{
    /// <summary>
    /// Describes the horizontal alignment
    /// </summary>
    public enum HorizontalAlignment
    {
        /// <summary>
        /// The horizontal alignment is left
        /// </summary>
        Left,
        /// <summary>
        /// The horizontal alignment is center
        /// </summary>
        Center,
        /// <summary>
        /// The horizontal alignment is right
        /// </summary>
        Right,

        /// <summary>
        /// Other spellings of the same three values.
        /// </summary>
        LEFT = Left,
        CENTER = Center,
        Centered = Center,
        Centre = Center,
        Middle = Center,
        MIDDLE = Center,
        RIGHT = Right
    }
}
