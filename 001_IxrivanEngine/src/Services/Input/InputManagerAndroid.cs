/*
 * Tracks which connected Android input device is the current gamepad, and turns its joystick
 * motion events into normalized axis values for InputService. Initialize gets a platform input
 * manager through InputManagerCompat, registers this object as its device listener and picks a
 * starting device. The listener callbacks then add, refresh or replace that device as controllers
 * come and go. The public DispatchGenericMotionEvent takes motion events from its caller, reads
 * the stick and trigger axes and pushes them through InputService.UpdateGamepadAxes. Activation
 * state, set by the Game events and read by the callbacks, decides whether connection toasts are
 * shown.
 */
using Android.Content;
using Android.Hardware.Input;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Microsoft.Xna.Framework;
using System;

using IInputDeviceListener = Android.Hardware.Input.InputManager.IInputDeviceListener;

namespace Ixrivan.Engine.Services.Input {
    public class InputManagerAndroid : GameComponent, InputManagerCompat.IListener {
        private bool _isGameActive;

        private InputManagerCompat.IInputManager _inputManagerCompat;

        private InputDevice _currentGamepad;

        private InputService _inputService;
        private ILogger _logger;

        internal InputManagerAndroid(Game game) : base(game) {
            // Disabled, so the game loop never calls Update on it; all of its work is driven by
            // device callbacks and motion events.
            Enabled = false;
            _logger = LoggingService.GetLogger<InputManagerAndroid>();
        }

        public override void Initialize() {
            base.Initialize();
            // GE.InputService must already be set, and must be an InputService, before Initialize
            // runs, since _SetCurrentInputDevice below writes to it.
            _inputService = (InputService)GE.InputService;
            _inputManagerCompat = InputManagerCompat.GetInputManager(Game.Activity.ApplicationContext);
            // A null handler makes the platform deliver the device callbacks on the calling
            // thread's looper.
            _inputManagerCompat.RegisterInputDeviceListener(this, null);
            _SetCurrentInputDevice(_FindInputDevice());

            Game.Activated += _OnGameActivated;
            Game.Deactivated += _OnGameDeactivated;
            // Marks the game active right away instead of waiting for the first Activated event.
            _OnGameActivated(null, null);
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                Game.Activated -= _OnGameActivated;
                Game.Deactivated -= _OnGameDeactivated;
                // Unregistering stops the platform from calling back into this component after
                // disposal.
                _inputManagerCompat.UnregisterInputDeviceListener(this);
            }

            base.Dispose(disposing);
        }
        private void _OnGameActivated(object sender, EventArgs e) {
            _isGameActive = true;
            _inputManagerCompat.OnResume();
        }
        private void _OnGameDeactivated(object sender, EventArgs e) {
            _isGameActive = false;
            _inputManagerCompat.OnPause();
        }

        /// <summary>
        /// Returns the first device with full gamepad sources, or failing that the first joystick
        /// device, or null when neither is connected.
        /// </summary>
        private InputDevice _FindInputDevice() {
            var deviceIds = _inputManagerCompat.GetInputDeviceIds();

            // Check for a device with gamepad buttons first
            var result = _FindInputDevice(InputSourceType.Gamepad, deviceIds)
                // Then for a device with joystick axes
                ?? _FindInputDevice(InputSourceType.Joystick, deviceIds);

            return result;
        }
        private InputDevice _FindInputDevice(InputSourceType type, int[] deviceIds) {
            foreach (var id in deviceIds) {
                var device = _inputManagerCompat.GetInputDevice(id);
                // Every bit of the requested source type must be present, not just one of them.
                if ((device.Sources & type) == type)
                    return device;
            }
            return null;
        }

        private void _SetCurrentInputDevice(InputDevice device) {
            _currentGamepad = device;
            _inputService.IsGamepadConnected = _currentGamepad != null;
        }

        /// <summary>
        /// Accepts a device that has either gamepad buttons or joystick axes, the same two kinds
        /// _FindInputDevice searches for.
        /// </summary>
        private bool _IsGamepad(InputDevice device) {
            var source = device.Sources;

            // Verify that the device has gamepad buttons
            if ((source & InputSourceType.Gamepad) == InputSourceType.Gamepad)
                return true;

            // Verify that the device has joystick axes
            if ((source & InputSourceType.Joystick) == InputSourceType.Joystick)
                return true;

            return false;
        }

        #region InputManagerCompat.InputDeviceListener
        public void OnInputDeviceAdded(int deviceId) {
            var device = _inputManagerCompat.GetInputDevice(deviceId);
            // Devices without gamepad or joystick sources are ignored; an added gamepad becomes
            // current even if another one was already current.
            if (!_IsGamepad(device))
                return;

            // Show notification only if the game is running.
            // And don't show it when the app is starting
            if (_isGameActive) {
                _logger.Log("OnInputDeviceAdded id:" + deviceId);
                Toast.MakeText(Game.Activity, "Game controller connected", ToastLength.Short).Show();
            }

            _SetCurrentInputDevice(device);
        }
        public void OnInputDeviceChanged(int deviceId) {
            // Only the current gamepad is refreshed, by fetching a new InputDevice for its id;
            // changes to other devices are ignored.
            if (_currentGamepad != null && _currentGamepad.Id == deviceId) {
                _SetCurrentInputDevice(_inputManagerCompat.GetInputDevice(deviceId));
            }
        }
        public void OnInputDeviceRemoved(int deviceId) {
            if (_currentGamepad != null && _currentGamepad.Id == deviceId) {
                _currentGamepad = null;

                // Show notification only if the game is running.
                // And don't show it when the app is starting
                if (_isGameActive) {
                    _logger.Log("OnInputDeviceRemoved id:" + deviceId);
                    Toast.MakeText(Game.Activity, "Game controller disconnected", ToastLength.Short).Show();
                }

                // Falls back to any other connected gamepad or joystick, or to null if none
                // remain.
                _SetCurrentInputDevice(_FindInputDevice());
            }
        }
        #endregion

        #region MotionEvent
        public bool DispatchGenericMotionEvent(MotionEvent e) {
            // Check that the event came from a joystick since a generic motion event
            // could be almost anything.
            _inputManagerCompat.OnGenericMotionEvent(e);

            // Only Move actions carry axis positions. Every path returns false, so the caller
            // never sees the event as consumed here.
            if (e.Action != MotionEventActions.Move)
                return false;

            if ((e.Source & InputSourceType.Joystick) != InputSourceType.Joystick)
                return false;

            _ProcessJoystickInput(e);
            return false;
        }

        private void _ProcessJoystickInput(MotionEvent e) {
            var device = e.Device;

            float leftX = _GetCenteredAxis(e, device, Axis.X);
            float leftY = _GetCenteredAxis(e, device, Axis.Y);

            float rightX = _GetCenteredAxis(e, device, Axis.Rx);
            float rightY = _GetCenteredAxis(e, device, Axis.Ry);
            // A zero on Rx or Ry, whether the axis is missing or simply centered, makes the code
            // fall back to Z or Rz, the other axis pair some controllers use for the right stick.
            if (rightX == 0)
                rightX = _GetCenteredAxis(e, device, Axis.Z);
            if (rightY == 0)
                rightY = _GetCenteredAxis(e, device, Axis.Rz);

            float gas = _GetCenteredAxis(e, device, Axis.Gas);
            float brake = _GetCenteredAxis(e, device, Axis.Brake);
            // Triggers fall back the same way, from Gas/Brake to Rtrigger/Ltrigger.
            if (gas == 0)
                gas = _GetCenteredAxis(e, device, Axis.Rtrigger);
            if (brake == 0)
                brake = _GetCenteredAxis(e, device, Axis.Ltrigger);

            // All six values are sent together, even when only one axis moved.
            _inputService.UpdateGamepadAxes(leftX, leftY, rightX, rightY, gas, brake);
        }

        private static float _GetCenteredAxis(MotionEvent e, InputDevice device, Axis axis) {
            var range = device.GetMotionRange(axis, e.Source);
            // A device without this axis for the event's source reports it as 0.
            if (range == null)
                return 0;

            // A joystick at rest does not always report an absolute position of (0,0).
            // Use the getFlat() method to determine the range of values bounding the "center" position.
            var flat = range.Flat;
            var value = e.GetAxisValue(axis);

            if (Math.Abs(value) <= flat)
                return 0;

            // Normalize the value to -1..1
            if (value > 0) {
                var max = range.Max;
                // Rescales so that the dead-zone edge maps to 0 and the range end maps to 1: with
                // flat 0.1 and Max 1, a value of 0.55 gives (0.55-0.1)/(1-0.1) = 0.5.
                return (value - flat) / (max - flat);
            }

            var min = range.Min;
            // Mirror of the positive case: with flat 0.1 and Min -1, a value of -0.55 gives
            // (-0.55+0.1)/(1-0.1) = -0.5.
            return (value + flat) / (-min - flat);
        }
        #endregion
    }
}
