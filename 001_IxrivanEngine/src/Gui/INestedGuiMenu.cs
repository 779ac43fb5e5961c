/*
 * Menu that can move in a Point direction with a repeat count, returning a bool.
 */
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Gui
{
	public interface INestedGuiMenu : IGuiMenuBase
	{
		bool MoveToDirection(Point direction, int repeatCount);
	}
}
