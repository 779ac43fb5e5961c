/*
 * Shared base of the menu interfaces: exposes one Window through GuiMenuItem.
 */
namespace Ixrivan.Engine.Gui
{
	public interface IGuiMenuBase
	{
		Window GuiMenuItem {get;}
	}
}
