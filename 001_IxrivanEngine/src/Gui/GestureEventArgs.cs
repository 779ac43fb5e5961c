/*
 * Carries a gesture and the window it came from to handlers, plus a settable Handled flag that
 * handlers can set.
 */
using Ixrivan.Engine.Services.Input;

namespace Ixrivan.Engine.Gui
{
	public class GestureEventArgs
	{
		private readonly Gesture _gesture;
		private readonly Window _source;
		internal GestureEventArgs(Gesture gesture, Window source)
		{
			_gesture = gesture;
			_source = source;
		}
		public Gesture Gesture
		{
			get { return _gesture; }
		}
		public Window Source
		{
			get { return _source; }
		}
		public bool Handled { get; set; }
	}
}
