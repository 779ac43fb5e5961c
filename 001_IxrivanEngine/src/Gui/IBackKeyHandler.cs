/*
 * Lets an object react to the back key, answering with a bool.
 */
namespace Ixrivan.Engine.Gui
{
	public interface IBackKeyHandler
	{
		bool OnBackKeyPressed();
	}
}
