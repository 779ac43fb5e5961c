/*
 * Lists gesture kinds such as taps, drags, pinches and flicks, plus None.
 */
namespace Ixrivan.Engine.Services.Input
{
	public enum GestureType
	{
		None,

		Tap,

		DoubleTap,

		Hold,

		HorizontalDrag,

		VerticalDrag,

		FreeDrag,

		Pinch,

		Flick,

		DragComplete,

		PinchComplete
	}
}
