namespace Ixrivan.Engine.Gui
{
	/// <summary>
	/// Vertical placement of a window.
	/// </summary>
	public enum WindowVAlign
	{
		Top,
		Center,
		Bottom,

		/// <summary>
		/// Other spellings of the same three values.
		/// </summary>
		TOP = Top,
		Up = Top,
		CENTER = Center,
		Centered = Center,
		Middle = Center,
		MIDDLE = Center,
		BOTTOM = Bottom,
	}
}
