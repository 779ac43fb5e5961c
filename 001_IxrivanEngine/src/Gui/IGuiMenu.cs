/*
 * Menu that exposes its windows as a jagged array and handles the back key.
 */
namespace Ixrivan.Engine.Gui
{
	public interface IGuiMenu : IGuiMenuBase, IBackKeyHandler
	{
		Window[][] GuiMenuItems { get; }
	}
}
