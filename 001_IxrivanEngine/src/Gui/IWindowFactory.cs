/*
 * Builds a Window from a class name given as a string.
 */
namespace Ixrivan.Engine.Gui
{
	public interface IWindowFactory
	{
		Window CreateWindow(string className);
	}
}
