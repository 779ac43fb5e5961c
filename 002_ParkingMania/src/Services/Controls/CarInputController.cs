/*
 * Merges steering and throttle input from the accelerometer, the touch wheels, the on-screen
 * throttles, a gamepad, the keyboard and on-screen buttons into one wheel angle and one throttle
 * value for the player's car. The constructor builds the widgets under the parent window and ends
 * by calling ApplyPreferences. ApplyPreferences picks the active wheel and throttle from saved
 * preferences (a connected gamepad forces the dragging wheel and drag throttle), lays out the horn
 * and magnifier buttons, and rewires the analog event handlers. Analog sources write desired
 * values through event handlers, while keys and buttons pass through _OnInputActionReceived into
 * digital desired values. Update smooths and combines these values and writes them to the car only
 * while IsActive is set.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ParkingMania.Menu.MenuWindows;
using ParkingMania.Model;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.Controls
{
    public class CarInputController
    {
        /// <summary>
        /// A steering source reports its new desired angle through WheelValueChanged. Update
        /// advances only the control currently selected as _touchWheelControl.
        /// </summary>
        public interface IWheelControl
        {
            event Action<float> WheelValueChanged;
            bool IsPressed { get; }
            void Update(TimeSpan elapsed);
        }

        /// <summary>
        /// A throttle source reports its new desired throttle through ThrottleValueChanged.
        /// </summary>
        public interface IThrottleControl
        {
            event Action<float> ThrottleValueChanged;
            bool IsPressed { get; }
        }

        /// <summary>
        /// Abstract actions shared by the keyboard handler, the horn button, the magnifier click
        /// and the gamepad input window. None matches no branch in _OnInputActionReceived, so it
        /// changes nothing.
        /// </summary>
        public enum InputAction
        {
            None,
            Throttle,
            Brake,
            WheelRight,
            WheelLeft,
            Booster,
            Beep,
            MagGlass
        }

        /// <summary>
        /// Magnitudes for keyboard forward and reverse throttle. Unless the booster is held, they
        /// are scaled by _keyboardThrottleLimiter.
        /// </summary>
        private const float MaxFwdThrottle = 1.0f;
        private const float MaxBkwdThrottle = 1.0f;

        /// <summary>
        /// Starts with an empty handler so it can be raised without a null check.
        /// </summary>
        public event Action ThrottleChanged = () => { };
        public MagGlassButton MagGlassBtn { get; private set; }
        public event Action<Window> MagGlassButtonClicked = wnd => { };

        private readonly LevelModel _levelModel;
        /// <summary>
        /// Holds the last flip state that was applied. FlipWindow mirrors a window on every call,
        /// so it must run only when the preference really changes, or a second run would put the
        /// window back.
        /// </summary>
        private bool _allControlsFlipped;
        private bool _isActive;

        /// <summary>
        /// Each current value is what the car receives. The analog desired values come from control
        /// events, and the digital ones come from keys and gamepad actions.
        /// </summary>
        private float _currentThrottle;
        private float _desiredThrottleAnalog;
        private float _desiredThrottleDigital;
        private float _currentWheelAngle;
        private float _desiredWheelAngleAnalog;
        private float _desiredWheelAngleDigital;

        private Window _rotatingWheelWnd;
        private Window _dragWheelWnd;

        private AccelerometerWheel _accelWheel;
        private SteeringWheel _steeringWheel;
        private RotatingWheel _rotWheel;
        private GamepadInput _gamepadInput;
        private IWheelControl _touchWheelControl;

        private DragThrottle _dragThrottle;
        private StandardThrottle _standardThrottle;

        private Button _hornBtn;

        /// <summary>
        /// Guards against registering the key handlers twice.
        /// </summary>
        private bool _isKeyInputActive;
        private bool _isKeyThrottleDown;
        private bool _isKeyBrakeDown;
        private bool _isKeyRightDown;
        private bool _isKeyLeftDown;
        private bool _isKeyBoosterDown;

        /// <summary>
        /// Starts at 1, but ApplyPreferences sets it to 0.6 on every call.
        /// </summary>
        private float _keyboardThrottleLimiter = 1.0f;
        /// <summary>
        /// These key lists serve both to register the handlers and to sort keys in _KeyHandler.
        /// </summary>
        private readonly List<Keys> KEYS_THROTTLE = new List<Keys> { Keys.Up, Keys.W };
        private readonly List<Keys> KEYS_BRAKE = new List<Keys> { Keys.Down, Keys.S };
        private readonly List<Keys> KEYS_WHEELRIGHT = new List<Keys> { Keys.Right, Keys.D };
        private readonly List<Keys> KEYS_WHEELLEFT = new List<Keys> { Keys.Left, Keys.A };
        private readonly List<Keys> KEYS_BOOSTER = new List<Keys> { Keys.LeftShift, Keys.RightShift };

        /// <summary>
        /// Pause button corner used to place the magnifier above or beside it.
        /// </summary>
        private Vector2 _pauseButtonRightBottom;

        /// <summary>
        /// Lowest Y that the magnifier button may take.
        /// </summary>
        private float _minY;

        private GamepadInputWindow _gamepadInputWindow;

        /// <summary>
        /// The horn and magnifier buttons exist only when Version.IsOnline is false. Otherwise
        /// _hornBtn and MagGlassBtn stay null, and later code checks for null before using them.
        /// ApplyPreferences runs last because it needs every widget to exist already.
        /// </summary>
        public CarInputController(LevelModel levelModel, Window parentWnd, Vector2 pauseButtonRightBottom = default(Vector2), float minY = 0)
        {
            _levelModel = levelModel;
            _allControlsFlipped = false;
            _pauseButtonRightBottom = pauseButtonRightBottom;
            _minY = minY;

            _accelWheel = new AccelerometerWheel();
            _steeringWheel = new SteeringWheel();
            _rotWheel = new RotatingWheel();
            _gamepadInput = new GamepadInput();
            
            _dragThrottle = new DragThrottle();
            _standardThrottle = new StandardThrottle();
            
            _gamepadInputWindow = new GamepadInputWindow();
            _gamepadInputWindow.Size = new Vector2(1);
            _gamepadInputWindow.InputActionReceived += _OnInputActionReceived;
            _gamepadInputWindow.Parent = parentWnd;

            _rotatingWheelWnd = new Window("rotatingWheelControl");
            // The rotating wheel's area covers the left half of the parent and is anchored to its
            // bottom edge.
            _rotatingWheelWnd.Size = new Vector2(parentWnd.Width / 2, parentWnd.Height * 0.813f);
            _rotatingWheelWnd.SetPosition(0, parentWnd.Height, WindowHAlign.Left, WindowVAlign.Bottom);
            _rotatingWheelWnd.IsVisible = false;

            _dragWheelWnd = new Window("dragWheelControl");
            _dragWheelWnd.IsVisible = false;

            _rotatingWheelWnd.Parent = parentWnd;
            _dragWheelWnd.Parent = parentWnd;

            _dragThrottle.Parent = parentWnd;
            _standardThrottle.Parent = parentWnd;

            // Everything starts visible here. ApplyPreferences then hides whichever throttle is
            // not in use.
            _rotatingWheelWnd.IsVisible = true;
            _dragWheelWnd.IsVisible = true;
            _dragThrottle.IsVisible = true;
            _standardThrottle.IsVisible = true;

            _rotWheel.InitControl(_rotatingWheelWnd);
            _steeringWheel.InitControl(_dragWheelWnd);
            
            _dragThrottle.InitControl();
            _dragThrottle.ThrottleValueChanged += OnDesiredThrottleAnalogChange;

            _standardThrottle.InitControl(_levelModel);
            _standardThrottle.ThrottleValueChanged += OnDesiredThrottleAnalogChange;

            if (!Version.IsOnline)
            {
                _hornBtn = new Button("game/horn", "game/horn_pressed", "hornBtn");
                _hornBtn.Scale *= PlatformPreferences.MenuScale / PlatformPreferences.ScreenScale * 0.5f;
                _hornBtn.Position = new Vector2(40, 0);
                _hornBtn.Parent = parentWnd;
                _hornBtn.Pressed += _OnHornBtnPressed;
                _hornBtn.Released += _OnHornBtnReleased;
                _rotWheel.RecaptureTouchFromButton(_hornBtn);
                _steeringWheel.RecaptureTouchFromButton(_hornBtn);

                MagGlassBtn = new MagGlassButton();
                MagGlassBtn.Position = new Vector2(40, 0);
                MagGlassBtn.Parent = parentWnd;
                MagGlassBtn.Clicked += _OnMagClassButtonClicked;
                _rotWheel.RecaptureTouchFromButton(MagGlassBtn);
                _steeringWheel.RecaptureTouchFromButton(MagGlassBtn);

                // Magnifier visibility follows the remaining coin count.
                _levelModel.CoinsLeftChanged += _UpdateMagGlass;
            }

            // Connecting or disconnecting a gamepad re-runs ApplyPreferences, which switches
            // controls and hides or shows the horn and magnifier.
            GE.InputService.GamepadStateChanged += _OnGamepadStateChanged;
            
            ApplyPreferences();
        }

        /// <summary>
        /// Besides disposing the controls, this removes the keyboard handlers, zeroes the digital
        /// inputs and stops any horn that is sounding, so a held horn does not outlive the
        /// controller.
        /// </summary>
        public void Dispose()
        {
            _accelWheel.Dispose();
            _steeringWheel.Dispose();
            _rotWheel.Dispose();
            _gamepadInput.Dispose();

            if (MagGlassBtn != null)
            {
                MagGlassBtn.Clicked -= _OnMagClassButtonClicked;
            }
            MagGlassBtn = null;

            _SetKeyInputActive(false);
            if (_levelModel.CurrentPlayerCar != null)
            {
                _levelModel.CurrentPlayerCar.StopBeep();
            }

            _levelModel.CoinsLeftChanged -= _UpdateMagGlass;
            GE.InputService.GamepadStateChanged -= _OnGamepadStateChanged;
        }

        private void _OnHornBtnPressed(ButtonBase button)
        {
            _OnInputActionReceived(InputAction.Beep, true);
        }

        private void _OnHornBtnReleased(ButtonBase button)
        {
            _OnInputActionReceived(InputAction.Beep, false);
        }

        /// <summary>
        /// Write-only property. It picks the throttle the same way ApplyPreferences does, so hiding
        /// and then showing the controls keeps the throttle that is active.
        /// </summary>
        public bool IsVisible
        {
            set
            {
                _rotatingWheelWnd.IsVisible = value;
                _dragWheelWnd.IsVisible = value;
                var thrtl = GE.InputService.IsGamepadConnected ? ThrottleType.Drag : DataService.Instance.Preferences.ThrottleType;
                _dragThrottle.IsVisible = value && thrtl == ThrottleType.Drag;
                _standardThrottle.IsVisible = value && thrtl == ThrottleType.Standard;
            }
        }

        /// <summary>
        /// Mirrors a window horizontally across the menu width. With MenuWidth 1024 and a window
        /// spanning 40 to 140, the new X is 884, so the window spans 884 to 984 and keeps its 40
        /// gap on the other side.
        /// </summary>
        private void FlipWindow(Window wnd)
        {
            if (wnd != null)
            {
                wnd.X = PlatformPreferences.MenuWidth - wnd.Right;
            }
        }

        /// <summary>
        /// Safe to call again and again (from the constructor and on gamepad changes). Every event
        /// it subscribes is removed first, so handlers never pile up.
        /// </summary>
        public void ApplyPreferences()
        {
            var prefs = DataService.Instance.Preferences;
            var control = prefs.ControlType;
            var throttle = prefs.ThrottleType;
            // A connected gamepad hides the horn and the magnifier.
            var isLowSensitivity = GE.InputService.IsGamepadConnected;

            // Without the booster, keyboard throttle becomes 0.6 forward or -0.6 reverse.
            _keyboardThrottleLimiter = 0.6f;

            var ctrl = GE.InputService.IsGamepadConnected ? ControlsType.DraggingWheel : control;
            var thrtl = GE.InputService.IsGamepadConnected ? ThrottleType.Drag : throttle;

            _accelWheel.Precision = prefs.AccelerometerPrecision;
            _accelWheel.IsEnabled = ctrl == ControlsType.Accelerometer;
            _steeringWheel.IsEnabled = ctrl == ControlsType.DraggingWheel;
            _rotWheel.IsEnabled = ctrl == ControlsType.RotatingWheel;
            _dragThrottle.IsVisible = thrtl == ThrottleType.Drag;
            _standardThrottle.IsVisible = thrtl == ThrottleType.Standard;

            var flip = prefs.ControlsFlipped;

            var hornVisible = _hornBtn != null && !isLowSensitivity;
            if (_hornBtn != null)
            {
                _hornBtn.IsVisible = hornVisible;
            }

            // Puts the horn just above the top of the active wheel. For the rotating wheel the gap
            // grows with the menu height, clamped to the range 640 to 768. For example, a
            // MenuHeight of 900 clamps to 768, giving 80/1024*768-30 = 30 before scaling, while a
            // height of 640 gives 20.
            if (hornVisible)
            {
                float requiredBottom;
                if (_steeringWheel.IsEnabled)
                {
                    requiredBottom = _steeringWheel.Wheel.Parent.Y + _steeringWheel.Wheel.Y - 80 * PlatformPreferences.MenuScale / PlatformPreferences.ScreenScale;
                }
                else if (_rotWheel.IsEnabled)
                {
                    var canvasH = MathHelper.Clamp(PlatformPreferences.MenuHeight, 640.0f, 1024 - 256.0f);
                    var offsToMag = 80.0f / 1024 * canvasH - 30f;
                    requiredBottom = _rotWheel.Image.Parent.Y + _rotWheel.Image.Y - offsToMag * PlatformPreferences.MenuScale / PlatformPreferences.ScreenScale;
                }
                else
                {
                    // When the accelerometer is used, the horn's bottom lines up with the top of
                    // the dragging wheel, with no gap.
                    requiredBottom = _steeringWheel.Wheel.Parent.Y + _steeringWheel.Wheel.Y;
                }

                _hornBtn.Bottom = requiredBottom;

                // The magnifier sits 12 units above the horn, on the left.
                MagGlassBtn.SetPosition(40f, _hornBtn.Y - 12, WindowHAlign.Left, WindowVAlign.Bottom);

                // When flipped, the magnifier is mirrored to the right side and kept at least one
                // unit below _minY.
                if (flip)
                {
                    FlipWindow(MagGlassBtn);
                    if (MagGlassBtn.Y < _minY + 1)
                    {
                        MagGlassBtn.Y = _minY + 1;
                    }
                }
                else
                {
                    // Place the mag glass on same height or right above Pause
                    if (MagGlassBtn.Y < _pauseButtonRightBottom.Y)
                    {
                        // If the space between the pause button and the horn is as tall as the
                        // magnifier, the magnifier is centred in that space. With the horn at 500,
                        // the pause bottom at 300 and a magnifier height of 120, it is centred at
                        // 400. Otherwise it moves beside the pause button, at the pause corner's
                        // X.
                        if (_hornBtn.Y - _pauseButtonRightBottom.Y >= MagGlassBtn.Height)
                        {
                            MagGlassBtn.SetY((_hornBtn.Y + _pauseButtonRightBottom.Y) / 2, WindowVAlign.Center);
                        }
                        else
                        {
                            MagGlassBtn.Position = new Vector2(_pauseButtonRightBottom.X, _minY + 1);
                        }
                    }
                }
            }

            // This visibility can change again at the end, when _UpdateMagGlass applies the coin
            // and gamepad rules.
            if (MagGlassBtn != null)
            {
                MagGlassBtn.IsVisible = hornVisible;
            }

            if (_allControlsFlipped != flip)
            {
                _allControlsFlipped = flip;

                _rotWheel.IsFlipped = flip;

                _steeringWheel.IsFlipped = flip;

                FlipWindow(_hornBtn);

                _dragThrottle.IsFlipped = flip;
                _standardThrottle.IsFlipped = flip;
            }
            
            // The old touch source is unsubscribed before a new one is chosen, so only one touch
            // control feeds _desiredWheelAngleAnalog. The choice order is accelerometer, then
            // dragging wheel, then rotating wheel as the fallback.
            if (_touchWheelControl != null)
            {
                _touchWheelControl.WheelValueChanged -= OnDesiredWheelAngleAnalogChange;
            }
            if (_accelWheel.IsEnabled)
            {
                _touchWheelControl = _accelWheel;
            }
            else if (_steeringWheel.IsEnabled)
            {
                _touchWheelControl = _steeringWheel;
            }
            else
            {
                _touchWheelControl = _rotWheel;
            }
            _touchWheelControl.WheelValueChanged += OnDesiredWheelAngleAnalogChange;

            // Removing before adding leaves exactly one gamepad subscription, however many times
            // this runs.
            _gamepadInput.WheelValueChanged -= OnDesiredWheelAngleAnalogChange;
            _gamepadInput.WheelValueChanged += OnDesiredWheelAngleAnalogChange;
            _gamepadInput.ThrottleValueChanged -= OnDesiredThrottleAnalogChange;
            _gamepadInput.ThrottleValueChanged += OnDesiredThrottleAnalogChange;

            // Reset zeroes the analog values, so the gamepad re-reports its current state straight
            // afterwards. Otherwise a held stick would be ignored until it moved again.
            Reset();
            _gamepadInput.RaiseValuesChanged();
            _UpdateMagGlass();
        }

        /// <summary>
        /// The touch wheel and the gamepad both write here, so the latest event wins.
        /// </summary>
        private void OnDesiredWheelAngleAnalogChange(float wheelAngle)
        {
            _desiredWheelAngleAnalog = wheelAngle;
        }

        private void OnDesiredThrottleAnalogChange(float throttle)
        {
            _desiredThrottleAnalog = throttle;
        }

        /// <summary>
        /// Toggling this adds or removes the keyboard handlers. While it is inactive, Update sends
        /// zero angle and zero throttle to the car.
        /// </summary>
        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                if (_isActive == value)
                {
                    return;
                }
                _isActive = value;
                _SetKeyInputActive(value);
            }
        }

        /// <summary>
        /// Throttle, brake and booster keys are registered only on Windows, while steering keys are
        /// registered on every platform. Handlers are added once per key but removed by name.
        /// </summary>
        private void _SetKeyInputActive(bool isActive)
        {
            if (_isKeyInputActive != isActive)
            {
                _isKeyInputActive = isActive;

                if (Platform.IsWindows)
                {
                    if (isActive)
                    {
                        KEYS_THROTTLE.ForEach(key => GE.InputService.AddHandler("accelerate", key, _KeyHandler));
                        KEYS_BRAKE.ForEach(key => GE.InputService.AddHandler("stop", key, _KeyHandler));
                        KEYS_BOOSTER.ForEach(key => GE.InputService.AddHandler("full_throttle", key, _KeyHandler));
                    }
                    else
                    {
                        GE.InputService.RemoveHandler("accelerate");
                        GE.InputService.RemoveHandler("stop");
                        GE.InputService.RemoveHandler("full_throttle");
                    }
                }

                if (isActive)
                {
                    KEYS_WHEELRIGHT.ForEach(key => GE.InputService.AddHandler("right", key, _KeyHandler));
                    KEYS_WHEELLEFT.ForEach(key => GE.InputService.AddHandler("left", key, _KeyHandler));
                }
                else
                {
                    GE.InputService.RemoveHandler("right");
                    GE.InputService.RemoveHandler("left");

                    // Deactivating drops any held key input, so the car does not keep driving from
                    // stale key state.
                    _desiredThrottleDigital = 0;
                    _desiredWheelAngleDigital = 0;
                }
            }

            // The key-down flags are cleared even when the active state does not change.
            _isKeyThrottleDown = false;
            _isKeyBrakeDown = false;
            _isKeyRightDown = false;
            _isKeyLeftDown = false;
            _isKeyBoosterDown = false;
        }

        /// <summary>
        /// Maps a key to its action and returns true for every key.
        /// </summary>
        private bool _KeyHandler(Keys key, bool isPressed)
        {
            if (KEYS_THROTTLE.Contains(key))
            {
                _OnInputActionReceived(InputAction.Throttle, isPressed);
            }
            else if (KEYS_BRAKE.Contains(key))
            {
                _OnInputActionReceived(InputAction.Brake, isPressed);
            }
            else if (KEYS_WHEELRIGHT.Contains(key))
            {
                _OnInputActionReceived(InputAction.WheelRight, isPressed);
            }
            else if (KEYS_WHEELLEFT.Contains(key))
            {
                _OnInputActionReceived(InputAction.WheelLeft, isPressed);
            }
            else if (KEYS_BOOSTER.Contains(key))
            {
                _OnInputActionReceived(InputAction.Booster, isPressed);
            }
            return true;
        }

        private void _OnInputActionReceived(InputAction action, bool isPressed)
        {
            // The horn starts on press and stops on release. It is ignored while there is no
            // player car.
            if (action == InputAction.Beep)
            {
                if (_levelModel.CurrentPlayerCar == null)
                {
                    return;
                }
                if (isPressed)
                {
                    _levelModel.CurrentPlayerCar.PlayBeep();
                }
                else
                {
                    _levelModel.CurrentPlayerCar.StopBeep();
                }
                return;
            }

            // The magnifier fires only on release, and only while coins remain.
            if (action == InputAction.MagGlass)
            {
                if (!isPressed && CanUseMagGlass)
                {
                    MagGlassButtonClicked(MagGlassBtn);
                }
                return;
            }
            
            var changeThrottle = false;
            var changeWheelAngle = false;
            var changeBooster = false;

            if (action == InputAction.Throttle)
            {
                changeThrottle = true;
                _isKeyThrottleDown = isPressed;
            }
            if (action == InputAction.Brake)
            {
                changeThrottle = true;
                _isKeyBrakeDown = isPressed;
            }
            if (action == InputAction.WheelRight)
            {
                changeWheelAngle = true;
                _isKeyRightDown = isPressed;
            }
            if (action == InputAction.WheelLeft)
            {
                changeWheelAngle = true;
                _isKeyLeftDown = isPressed;
            }
            if (action == InputAction.Booster)
            {
                changeBooster = true;
                _isKeyBoosterDown = isPressed;
            }

            // The most recent throttle or brake press wins. With limiter 0.6, pressing W gives
            // 0.6, then pressing S gives -0.6, and releasing S while W is still held gives 0.6
            // again from the flags. Holding Shift raises any of these to full magnitude.
            if (changeThrottle || changeBooster)
            {
                float frw = _isKeyBoosterDown ? MaxFwdThrottle : MaxFwdThrottle * _keyboardThrottleLimiter;
                float bkw = _isKeyBoosterDown ? MaxBkwdThrottle : MaxBkwdThrottle * _keyboardThrottleLimiter;

                if (changeThrottle)
                {
                    if (isPressed)
                    {
                        _desiredThrottleDigital = action == InputAction.Throttle ? frw : -bkw;
                    }
                    else
                    {
                        _desiredThrottleDigital = _isKeyThrottleDown ? frw : _isKeyBrakeDown ? -bkw : 0;
                    }
                }
                else
                {
                    // The booster only rescales the current direction. At zero throttle it leaves
                    // the value at zero, so the booster alone does not move the car.
                    if (_desiredThrottleDigital > 0)
                    {
                        _desiredThrottleDigital = frw;
                    }
                    else if (_desiredThrottleDigital < 0)
                    {
                        _desiredThrottleDigital = -bkw;
                    }
                }
            }

            // The latest press sets full lock in its direction. On release, the angle falls back
            // to whichever other key is still held, preferring right, or to zero.
            if (changeWheelAngle)
            {
                if (isPressed)
                {
                    _desiredWheelAngleDigital = action == InputAction.WheelRight ? 1 : -1;
                }
                else
                {
                    if (_isKeyRightDown)
                    {
                        _desiredWheelAngleDigital = 1;
                    }
                    else if (_isKeyLeftDown)
                    {
                        _desiredWheelAngleDigital = -1;
                    }
                    else
                    {
                        _desiredWheelAngleDigital = 0;
                    }
                }
            }
        }

        /// <summary>
        /// The accelerometer is sampled on every call. When elapsed is zero, smoothing and throttle
        /// selection are skipped, but the existing values are still sent to the car.
        /// </summary>
        public void Update(TimeSpan elapsed)
        {
            _accelWheel.UpdateValue();
            if (elapsed.Ticks != 0)
            {
                _touchWheelControl.Update(elapsed);

                float desiredWheelAngle;
                // A non-zero analog angle overrides keyboard steering.
                if (_desiredWheelAngleAnalog != 0)
                {
                    desiredWheelAngle = _desiredWheelAngleAnalog;
                }
                else if (_desiredWheelAngleDigital != 0)
                {
                    desiredWheelAngle = _desiredWheelAngleDigital;
                }
                else
                {
                    desiredWheelAngle = 0;
                }

                // Each update moves 30% of the remaining distance, counted per call rather than
                // per unit of time. Going from 0 to 1, the angle steps to 0.3, 0.51, 0.657 and so
                // on, and snaps to the target once within 0.003.
                float delta = desiredWheelAngle - _currentWheelAngle;
                if (Math.Abs(delta) < 0.003f)
                {
                    _currentWheelAngle = desiredWheelAngle;
                }
                else
                {
                    _currentWheelAngle += delta * 0.3f;
                }

                var pThrottle = _currentThrottle;
                // Digital throttle takes priority over analog whenever it is non-zero.
                _currentThrottle = _desiredThrottleDigital != 0 ? _desiredThrottleDigital : _desiredThrottleAnalog;

                if (pThrottle != _currentThrottle)
                {
                    ThrottleChanged();
                }
            }

            // With no car, or a disabled car, neither the UI nor the car is updated.
            if (_levelModel.CurrentPlayerCar != null && _levelModel.CurrentPlayerCar.IsEnabled)
            {
                _UpdateUIControls();

                _levelModel.CurrentPlayerCar.WheelAngle = _isActive ? _currentWheelAngle : 0;
                _levelModel.CurrentPlayerCar.Throttle = _isActive ? _currentThrottle : 0;
            }
        }

        private void _UpdateUIControls()
        {
            _steeringWheel.UpdateUIControl(_currentWheelAngle);
            _rotWheel.UpdateUIControl(_currentWheelAngle);
            // Both throttle widgets are driven by the car's current speed amount, not by the
            // throttle input.
            _dragThrottle.UpdateUIControl(_levelModel.CurrentPlayerCar.Physics.CurrentSpeedAmount);
            _standardThrottle.UpdateUIControl(_levelModel.CurrentPlayerCar.Physics.CurrentSpeedAmount);
        }

        /// <summary>
        /// Clears all smoothed and desired values. Only the drag throttle, the rotating wheel and
        /// the standard throttle are reset.
        /// </summary>
        public void Reset()
        {
            _currentWheelAngle = 0;
            _desiredWheelAngleAnalog = 0;
            _desiredWheelAngleDigital = 0;

            _currentThrottle = 0;
            _desiredThrottleAnalog = 0;
            _desiredThrottleDigital = 0;

            _dragThrottle.Reset();
            _rotWheel.Reset();
            _standardThrottle.Reset();
        }

        public void ResetStandardThrottle()
        {
            _standardThrottle.Reset();
        }

        private bool CanUseMagGlass
        {
            // True for any coin count other than zero.
            get { return _levelModel.CoinsLeftCount != 0; }
        }

        private void _UpdateMagGlass()
        {
            if (MagGlassBtn != null)
            {
                // Also hidden while a gamepad is connected, whatever the horn's visibility.
                MagGlassBtn.IsVisible = CanUseMagGlass && !GE.InputService.IsGamepadConnected;
            }
        }

        /// <summary>
        /// The click goes through the shared action path, so it obeys the coin rule before
        /// MagGlassButtonClicked is raised.
        /// </summary>
        private void _OnMagClassButtonClicked(Window window)
        {
            _OnInputActionReceived(InputAction.MagGlass, false);
            MagGlassBtn.Refresh();
        }

        private void _OnGamepadStateChanged(bool isConnected)
        {
            ApplyPreferences();
        }
    }
}
