/*
 * Translates gamepad button presses and releases into car input actions. The button handler
 * interface is implemented explicitly, so it is reached only through that interface. Each
 * recognised button maps to one action, which is raised through InputActionReceived with the
 * pressed state, and the return value reports whether the button was consumed.
 */
namespace ParkingMania.Services.Controls
{
    using Ixrivan.Engine.Gui;
    using Ixrivan.Engine.Services.Input;

    public class GamepadInputWindow : Window, IGamepadButtonHandler
    {
        public delegate void InputActionDelegate(CarInputController.InputAction action, bool isPressed);
        public event InputActionDelegate InputActionReceived = delegate {};

        public GamepadInputWindow() : base("GamepadInputWindow")
        {
        }

        #region IGamepadButtonHandler

        bool IGamepadButtonHandler.OnGamepadButton(GamepadButton button, bool isPressed)
        {
            CarInputController.InputAction inputAction;
            // Throttle and brake each have two buttons, a trigger and a D-pad direction. Holding
            // both buttons of a pair raises two presses for the same action, and releasing one
            // raises a release while the other is still held.
            switch (button)
            {
            case GamepadButton.LeftTrigger:
            case GamepadButton.DPadUp:
                inputAction = CarInputController.InputAction.Throttle;
                break;
            case GamepadButton.RightTrigger:
            case GamepadButton.DPadDown:
                inputAction = CarInputController.InputAction.Brake;
                break;
            case GamepadButton.Booster:
                inputAction = CarInputController.InputAction.Booster;
                break;
            case GamepadButton.Beep:
                inputAction = CarInputController.InputAction.Beep;
                break;
            case GamepadButton.DPadLeft:
                inputAction = CarInputController.InputAction.WheelLeft;
                break;
            case GamepadButton.DPadRight:
                inputAction = CarInputController.InputAction.WheelRight;
                break;
            case GamepadButton.Start:
                inputAction = CarInputController.InputAction.MagGlass;
                break;
            // Any other button raises no event and is reported as not consumed.
            default:
                return false; // wasn't handled
            }

            InputActionReceived(inputAction, isPressed);
            return true; // was handled
        }

        #endregion
    }
}
