/*
 * Turns gamepad axes into wheel and throttle values. The constructor subscribes to the input
 * service's axis event and Dispose unsubscribes. Each axis update raises WheelValueChanged and
 * then ThrottleValueChanged, and both values go through the same response curve first.
 */
namespace ParkingMania.Services.Controls
{
	using System;
	using Microsoft.Xna.Framework;
	using Ixrivan.Engine;
	using Ixrivan.Engine.Services.Input;

	public sealed class GamepadInput : CarInputController.IWheelControl, CarInputController.IThrottleControl, IDisposable
    {
		public event Action<float> WheelValueChanged = delegate {};
		public event Action<float> ThrottleValueChanged = delegate {};

		public bool IsPressed { get { return true; } }

        public GamepadInput()
        {
            GE.InputService.GamepadAxisChanged += _OnGamepadAxisChanged;
        }

        public void Dispose()
        {
            GE.InputService.GamepadAxisChanged -= _OnGamepadAxisChanged;
        }

        public void Update(TimeSpan elapsed)
        {
        }

        internal void RaiseValuesChanged()
        {
            GE.InputService.RaiseGamepadAxesChanged();
        }

        #region Gamepad data and logic

		// Adapt (scale) given value based on given factor.
		// f : [-1;1] -> [-1;1]
		// f(-1) = -1, f(0) = 0, f(1) = 1;
		private static float _Adapt(float value, float a)
		{
			// With a = 0.85 the curve is mostly quadratic, so small inputs are softened while the
			// ends stay fixed: 0.5 gives 0.2125 + 0.075 = 0.2875, and 1 gives 1. Abs keeps the sum
			// non-negative, and the sign is restored afterwards, so -0.5 gives -0.2875.
			float result = a*value*value + (1-a)*Math.Abs(value);
			if (value < 0f) result = -result;
			return result;
		}

        private void _OnGamepadAxisChanged(float leftX, float leftY, float rightX, float rightY, float gas, float brake)
        {
            // Wheel
            // we can't use both sticks for wheel because both doesn't have the same axis on ouya controller
            float wheelInputValue = leftX;
            float wheelValue = _Adapt(wheelInputValue, 0.85f);
            WheelValueChanged(wheelValue);

            // Gas and brake
            float throttleValue;
            // The triggers and the right stick compete, and the one with the larger magnitude
            // wins, with ties going to the triggers. For example, gas 0.3, brake 0 and rightY -0.6
            // give 0.6 from the stick.
            float gasBrakeValue = gas - brake;
            float gasBrakeInputValue = - rightY;
            if (Math.Abs(gasBrakeValue) >= Math.Abs(gasBrakeInputValue))
            {
                throttleValue = gasBrakeValue;
            }
            else
            {
                throttleValue = gasBrakeInputValue;
            }

            throttleValue = _Adapt(throttleValue, 0.85f);
            ThrottleValueChanged(throttleValue);
        }

        #endregion Gamepad data and logic
    }
}
