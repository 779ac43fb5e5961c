namespace Ixrivan.Engine.Gui
{
	/// <summary>
	/// Horizontal placement of a window.
	/// </summary>
	public enum WindowHAlign
	{
		Left,
		Center,
		Right,

		/// <summary>
		/// Other spellings of the same three values. None places the left edge, as Left does.
		/// </summary>
		LEFT = Left,
		None = Left,
		CENTER = Center,
		Middle = Center,
		MIDDLE = Center,
		RIGHT = Right,
	}
}
