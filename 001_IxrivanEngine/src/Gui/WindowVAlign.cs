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
	}
}
