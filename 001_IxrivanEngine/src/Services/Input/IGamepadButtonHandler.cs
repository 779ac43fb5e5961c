/*
 * Receives a gamepad button with its pressed state and answers with a bool.
 */
namespace Ixrivan.Engine.Services.Input
{
	public interface IGamepadButtonHandler
	{
		bool OnGamepadButton(GamepadButton button, bool isPressed);
	}
}
