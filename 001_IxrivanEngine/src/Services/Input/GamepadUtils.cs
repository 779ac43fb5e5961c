/*
 * Translates Android key codes for the face buttons, shoulder buttons, Select/Start and the D-pad
 * into the engine's GamepadButton values, with one fixed case per key.
 */
using Android.Views;

namespace Ixrivan.Engine.Services.Input {
    public class GamepadUtils {
        public static GamepadButton GetButtonFromAndroidKeycode(Keycode keycode) {
            switch (keycode) {
                case Keycode.ButtonA: return GamepadButton.A;
                case Keycode.ButtonB: return GamepadButton.B;
                case Keycode.ButtonX: return GamepadButton.X;
                case Keycode.ButtonY: return GamepadButton.Y;

                case Keycode.ButtonL1: return GamepadButton.L1;
                case Keycode.ButtonR1: return GamepadButton.R1;

                case Keycode.ButtonSelect: return GamepadButton.Select;
                case Keycode.ButtonStart: return GamepadButton.Start;

                case Keycode.DpadLeft: return GamepadButton.DpadLeft;
                case Keycode.DpadRight: return GamepadButton.DpadRight;
                case Keycode.DpadUp: return GamepadButton.DpadUp;
                case Keycode.DpadDown: return GamepadButton.DpadDown;

                // Any other key code, including L2/R2, thumbstick clicks and keyboard keys, maps
                // to None, so callers can treat None as "not a gamepad button".
                default: return GamepadButton.None;
            }
        }
    }
}
