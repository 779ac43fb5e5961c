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
	}
}
