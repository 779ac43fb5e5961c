/*
 * Polls the keyboard once per Update and turns key press and release transitions into calls on
 * registered key handlers. Handlers can consume a key, and in WINDOWS builds a held key also
 * repeats. When a touch panel was found at construction, it also forwards raw touches and queued
 * gestures to GE.UiSystem after mapping them through CoordinateSystemZeroPoint and
 * CoordinateSystemScale. Gamepad axis values pushed from the Android input manager are stored and
 * rebroadcast through GamepadAxisChanged. Key state lives in _pressedKeys between frames, while
 * several small lists are scratch buffers that are filled and cleared within a single _ProcessKeys
 * pass.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

namespace Ixrivan.Engine.Services.Input {
    public class InputService : GameComponent {
        /// <summary>
        /// Handlers are kept in registration order, and that order decides which handler gets the
        /// first chance to consume a key.
        /// </summary>
        private readonly List<KeyHandler> _keyHandlers = new List<KeyHandler>();
        /// <summary>
        /// Keys seen held on earlier frames, each with the game time its press began; a key is only
        /// added when it is not already here, so there is at most one entry per key.
        /// </summary>
        private readonly List<PressedKey> _pressedKeys = new List<PressedKey>();
        /// <summary>
        /// Scratch buffers reused every frame; each is cleared right after it is consumed, so
        /// nothing carries over between frames.
        /// </summary>
        private List<HandlerCall> _handlersToCall = new List<HandlerCall>(4);
        private List<Keys> _keysToRelease = new List<Keys>(4);
        private List<Keys> _keysToPress = new List<Keys>(4);
        private List<Keys> _handledKeys = new List<Keys>(4);

        private MouseState _previousState;

        private bool _isTouchPanelConnected;

        private bool _isGameActive;

        private ILogger _logger;


        #region Gestures
        /// <summary>
        /// Coordinate system is scalable and pannable.
        /// Apply conversion to touch coordinates.
        /// </summary>
        public Vector2 CoordinateSystemZeroPoint { get; set; }
        /// <summary>
        /// Defaults to 0, which maps every touch and gesture point to (0,0) and zeroes gesture
        /// deltas until it is set.
        /// </summary>
        public float CoordinateSystemScale { get; set; }
        #endregion

        #region Gamepad
        private bool _isGamepadConnected;
        private float _axisLeftX;
        private float _axisLeftY;
        private float _axisRightX;
        private float _axisRightY;
        private float _axisGas;
        private float _axisBrake;

        /// <summary>
        /// Both events start with an empty delegate, so Invoke needs no null check even when there
        /// are no subscribers.
        /// </summary>
        public event GamepadStateChangedDelegate GamepadStateChanged = delegate {};
        public delegate void GamepadStateChangedDelegate(bool isConnected);

        public event GamepadAxisChangedDelegate GamepadAxisChanged = delegate {};
        public delegate void GamepadAxisChangedDelegate(float leftX, float leftY, float rightX, float rightY, float gas, float brake);
        #endregion


        internal InputService(Game game) : base(game) {
            var state = TouchPanel.GetCapabilities();
            // Touch capability is read only once, here; touches and gestures are processed only if
            // a panel was connected at construction.
            _isTouchPanelConnected = state.IsConnected;

            _logger = LoggingService.GetLogger<InputService>();
            if (state.IsConnected)
                _logger.Log("TouchPanel is connected with max touches count " + state.MaximumTouchCount);
        }

        public override void Initialize() {
            base.Initialize();

            Game.Activated += _OnGameActivated;
            Game.Deactivated += _OnGameDeactivated;
            _OnGameActivated(null, null);
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                Game.Activated -= _OnGameActivated;
                Game.Deactivated -= _OnGameDeactivated;
            }

            base.Dispose(disposing);
        }
        private void _OnGameActivated(object sender, EventArgs e) {
            _isGameActive = true;
        }
        private void _OnGameDeactivated(object sender, EventArgs e) {
            _isGameActive = false;
        }


        #region Keys
        private struct PressedKey {
            /// <summary>
            /// A key must be held for 500 ms before it repeats, and then it repeats every 50 ms.
            /// </summary>
            public static readonly TimeSpan HOLD_TIME = TimeSpan.FromMilliseconds(500);
            public static readonly TimeSpan REPEAT_PERIOD = TimeSpan.FromMilliseconds(50);

            public Keys Key;
            public TimeSpan StartTime;

            public PressedKey(Keys key, GameTime gameTime) {
                Key = key;
                StartTime = gameTime.TotalGameTime;
            }

            /// <summary>
            /// Returns true if the key needs to be fired and sets repeat count.
            /// </summary>
            /// <param name="gameTime"></param>
            /// <param name="repeatCount">Number of repeats. 0 if the key is still waiting for a hold</param>
            /// <returns></returns>
            public bool ShouldFire(GameTime gameTime, out int repeatCount) {
                repeatCount = 0;

                var timeFromStart = gameTime.TotalGameTime - StartTime;
                if (timeFromStart < HOLD_TIME) // still waiting for a hold
                    return false;

                var timeAfterHold = timeFromStart - HOLD_TIME;
                // With a 16 ms frame held for 560 ms: the key is 60 ms past the hold and 10 ms
                // into the current period, and 10 < 16, so it fires with repeatCount 60/50+1 = 2.
                // At 576 ms it is 26 ms into the period and does not fire.
                var timeIntoRepeat = timeAfterHold.Ticks % REPEAT_PERIOD.Ticks;
                repeatCount = (int)(timeAfterHold.Ticks / REPEAT_PERIOD.Ticks) + 1; // <- it is a repeat, so add 1
                // Fires only on the frame whose elapsed time covers the start of a repeat period.
                // That gives one fire per period when frames are shorter than 50 ms; with longer
                // frames it fires every frame and repeatCount skips values.
                return timeIntoRepeat < gameTime.ElapsedGameTime.Ticks;
            }
        }

        /// <summary>
        /// Pairs a handler with the repeat count to pass to it; 0 means a plain press or release.
        /// </summary>
        private struct HandlerCall {
            public KeyHandler Handler;
            public int RepeatCount;

            public HandlerCall(KeyHandler handler, int repeatCount) {
                Handler = handler;
                RepeatCount = repeatCount;
            }
        }

        /// <summary>
        /// The delegate overload chosen decides whether the handler sees repeat counts. Both
        /// overloads append to the list, and names need not be unique.
        /// </summary>
        public InputHandler AddHandler(string name, Keys key, KeyHandler.SimpleKeyHandlerDelegate action) {
            var handler = new SimpleKeyHandler(name, key, action);
            _keyHandlers.Add(handler);
            return handler;
        }

        public InputHandler AddHandler(string name, Keys key, KeyHandler.RepeatedKeyHandlerDelegate action) {
            var handler = new RepeatedKeyHandler(name, key, action);
            _keyHandlers.Add(handler);
            return handler;
        }

        public void RemoveHandler(string name) {
            // Removes every handler with this name, not just the first.
            _keyHandlers.RemoveAll(handler => handler.Name == name);
        }
        public void RemoveHandler(InputHandler handler) {
            // Only KeyHandler instances are stored, so any other InputHandler is ignored.
            if (handler is KeyHandler keyHandler) {
                _keyHandlers.Remove(keyHandler);
            }
        }
        public InputHandler GetHandler(string name) {
            if (string.IsNullOrEmpty(name))
                return null;

            // Returns the earliest registered handler with the name, or null if none matches.
            return _keyHandlers.FirstOrDefault(handler => handler.Name == name);
        }

        public override void Update(GameTime gameTime) {
            _ProcessKeys(gameTime);

            if (_isTouchPanelConnected) {
                ProcessTouchInput();
                ProcessGestureInput();
            }
        }

        private void _ProcessKeys(GameTime gameTime) {
            Keys[] keyboardKeys;

            var keyboardState = Keyboard.GetState();
            // Takes one keyboard snapshot and compares it with _pressedKeys: keys no longer down
            // are releases, and keys not yet tracked are new presses.
            keyboardKeys = keyboardState.GetPressedKeys();

            // Find released keys
            foreach (var pressedKey in _pressedKeys) {
                var key = pressedKey.Key;
                if (!keyboardKeys.Contains(key)) {
                    _keysToRelease.Add(key);
                }
            }

            // Find pressed keys
            foreach (var key in keyboardKeys) {
                bool alreadyPressed = false;
                foreach (var pressedKey in _pressedKeys) {
                    if (pressedKey.Key == key) {
                        alreadyPressed = true;
                        break;
                    }
                }

                if (!alreadyPressed) {
                    _keysToPress.Add(key);
                }
            }

            // Release keys
            foreach (var key in _keysToRelease) {
                // Every handler for a released key gets a call with isPressed false and repeat
                // count 0.
                foreach (var keyHandler in _keyHandlers) {
                    if (keyHandler.Key == key) {
                        _handlersToCall.Add(new HandlerCall(keyHandler, 0));
                    }
                }

                for (int i = 0; i < _pressedKeys.Count; i++) {
                    if (_pressedKeys[i].Key == key) {
                        // Only one entry for the key is removed, which is enough because
                        // _pressedKeys holds no duplicates.
                        _pressedKeys.RemoveAt(i);
                        break;
                    }
                }
            }
            _keysToRelease.Clear();
            // Release calls run as their own batch before any press call, so consuming a release
            // does not block a press of the same key in the same frame.
            _CallKeyHandlers(isPressed: false);

            // Press keys newly pressed keys
            foreach (var key in _keysToPress) {
                foreach (var keyHandler in _keyHandlers) {
                    if (keyHandler.Key == key) {
                        _handlersToCall.Add(new HandlerCall(keyHandler, 0));
                    }
                }

                // The new press starts its hold timer at this frame's total game time, so it
                // cannot repeat on the same frame.
                _pressedKeys.Add(new PressedKey(key, gameTime));
            }
            _keysToPress.Clear();

            // Repeat calls join the same batch as new presses, after them.
            _AutorepeatPressedKeys(gameTime);
            _CallKeyHandlers(isPressed: true);
        }

        /// <summary>
        /// Calls to this method are compiled away unless WINDOWS is defined, so in other builds a
        /// held key gives only one press call and one release call.
        /// </summary>
        [Conditional("WINDOWS")]
        private void _AutorepeatPressedKeys(GameTime gameTime) {
            for (int i = 0; i < _pressedKeys.Count; i++) {
                var pressedKey = _pressedKeys[i];
                if (pressedKey.ShouldFire(gameTime, out int repeatCount)) {
                    foreach (var keyHandler in _keyHandlers) {
                        var key = pressedKey.Key;
                        if (keyHandler.Key == key) {
                            _handlersToCall.Add(new HandlerCall(keyHandler, repeatCount));
                        }
                    }
                }
            }
        }

        private void _CallKeyHandlers(bool isPressed) {
            foreach (var handlerCall in _handlersToCall) {
                var handler = handlerCall.Handler;
                // Within one batch, once a handler returns true for a key, later handlers for that
                // key are skipped: with handlers A then B on Escape, A returning true means B is
                // not called.
                if (!_handledKeys.Contains(handler.Key)) {
                    if (handler.Call(isPressed, handlerCall.RepeatCount)) {
                        _handledKeys.Add(handler.Key);
                    }
                }
            }
            // Consumption lasts for this batch only.
            _handledKeys.Clear();

            _handlersToCall.Clear();
        }
        #endregion


        private void ProcessTouchInput() {
            var state = TouchPanel.GetState();
            foreach (var touchLocation in state) {
                // Each active touch is sent every frame with its panel id, so the UI can follow a
                // touch from Pressed through Moved to Released.
                GE.UiSystem.InjectTouch(
                    touchLocation.Id,
                    MapTouchState(touchLocation.State),
                    MapToCoordinateSystem(touchLocation.Position));
            }
        }

        private void ProcessGestureInput() {
            // Drains every gesture queued since the last frame.
            while (TouchPanel.IsGestureAvailable) {
                var gesture = TouchPanel.ReadGesture();

                // Positions get both the offset and the scale, but deltas get only the scale,
                // because the zero-point offset cancels out of a difference.
                GE.UiSystem.InjectGesture(
                    MapGestureType(gesture.GestureType),
                    MapToCoordinateSystem(gesture.Position), MapToCoordinateSystem(gesture.Position2),
                    gesture.Delta * CoordinateSystemScale, gesture.Delta2 * CoordinateSystemScale);
            }
        }

        private static TouchState MapTouchState(TouchLocationState state) {
            switch (state) {
                case TouchLocationState.Pressed:
                    return TouchState.Pressed;
                case TouchLocationState.Moved:
                    return TouchState.Moved;
                case TouchLocationState.Released:
                    return TouchState.Released;
                default:
                    // Invalid and any other panel state map to Invalid.
                    return TouchState.Invalid;
            }
        }

        private static GestureType MapGestureType(Microsoft.Xna.Framework.Input.Touch.GestureType type) {
            switch (type) {
                case Microsoft.Xna.Framework.Input.Touch.GestureType.Tap:
                    return GestureType.Tap;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.DoubleTap:
                    return GestureType.DoubleTap;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.Hold:
                    return GestureType.Hold;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.HorizontalDrag:
                    return GestureType.HorizontalDrag;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.VerticalDrag:
                    return GestureType.VerticalDrag;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.FreeDrag:
                    return GestureType.FreeDrag;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.Pinch:
                    return GestureType.Pinch;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.Flick:
                    return GestureType.Flick;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.DragComplete:
                    return GestureType.DragComplete;
                case Microsoft.Xna.Framework.Input.Touch.GestureType.PinchComplete:
                    return GestureType.PinchComplete;
                default:
                    // Gesture types not listed, including None, map to None.
                    return GestureType.None;
            }
        }

        [Conditional("WINDOWS")]
        private void _ProcessMouseInput() {
            if (!_isGameActive)
                return;

            var mouseState = Mouse.GetState();
            if (mouseState.LeftButton == ButtonState.Pressed) {
                // Pressed
                if (_previousState.LeftButton == ButtonState.Released) {
                    var mousePosition = MapToCoordinateSystem(new Vector2(mouseState.X, mouseState.Y));
                    GE.UiSystem.InjectTouch(
                        1, // <- arbitrary ID
                        TouchState.Pressed,
                        mousePosition);
                }

                // Drag
                else if (_previousState.X != mouseState.X || _previousState.Y != mouseState.Y) {
                    var mousePosition = MapToCoordinateSystem(new Vector2(mouseState.X, mouseState.Y));
                    GE.UiSystem.InjectTouch(
                        1, // <- arbitrary ID
                        TouchState.Moved,
                        mousePosition);
                }
            }
            else if (_previousState.LeftButton == ButtonState.Pressed) {
                // Released
                var mousePosition = MapToCoordinateSystem(new Vector2(mouseState.X, mouseState.Y));
                if (_previousState.X != mouseState.X || _previousState.Y != mouseState.Y) { // <- In order to make unit tests clean
                    GE.UiSystem.InjectTouch(
                        1, // <- arbitrary ID
                        TouchState.Moved,
                        mousePosition);
                }
                GE.UiSystem.InjectTouch(
                    1, // <- arbitrary ID
                    TouchState.Released,
                    mousePosition);
            }

            _previousState = mouseState;
        }

        private Vector2 MapToCoordinateSystem(Vector2 point) {
            // Offset first, then scale: with zero point (100,50) and scale 2, screen point
            // (110,60) becomes (20,20).
            return (point - CoordinateSystemZeroPoint) * CoordinateSystemScale;
        }

        public void EnableAllGestures() {
            // Enables the same ten gesture types that MapGestureType translates; the panel reports
            // only enabled gestures.
            TouchPanel.EnabledGestures =
                Microsoft.Xna.Framework.Input.Touch.GestureType.Tap |
                Microsoft.Xna.Framework.Input.Touch.GestureType.DoubleTap |
                Microsoft.Xna.Framework.Input.Touch.GestureType.Hold |
                Microsoft.Xna.Framework.Input.Touch.GestureType.HorizontalDrag |
                Microsoft.Xna.Framework.Input.Touch.GestureType.VerticalDrag |
                Microsoft.Xna.Framework.Input.Touch.GestureType.FreeDrag |
                Microsoft.Xna.Framework.Input.Touch.GestureType.Pinch |
                Microsoft.Xna.Framework.Input.Touch.GestureType.Flick |
                Microsoft.Xna.Framework.Input.Touch.GestureType.DragComplete |
                Microsoft.Xna.Framework.Input.Touch.GestureType.PinchComplete;
        }

        public void DisableAllGestures() {
            TouchPanel.EnabledGestures = Microsoft.Xna.Framework.Input.Touch.GestureType.None;
        }

        public void EnableGesture(Microsoft.Xna.Framework.Input.Touch.GestureType gesture) {
            // Adds this gesture's flag without changing other gestures already enabled.
            TouchPanel.EnabledGestures |= gesture;
        }
        public void DisableGesture(Microsoft.Xna.Framework.Input.Touch.GestureType gesture) {
            // Clears only this gesture's flag.
            TouchPanel.EnabledGestures &= (~gesture);
        }

        /// <summary>
        /// Called by window manager if nothing handled a gamepad button
        /// </summary>
        public bool OnGamepadButton(GamepadButton button, bool isPressed, int repeatCount) {
            return false;
        }

        public bool IsGamepadConnected {
            get => _isGamepadConnected;
            internal set {
            }
        }

        internal void UpdateGamepadAxes(float leftX, float leftY, float rightX, float rightY, float gas, float brake) {
            _axisLeftX = leftX;
            _axisLeftY = leftY;
            _axisRightX = rightX;
            _axisRightY = rightY;
            _axisGas = gas;
            _axisBrake = brake;

            // Values are stored before raising the event, so RaiseGamepadAxesChanged can later
            // resend the last reading.
            RaiseGamepadAxesChanged();
        }
        public void RaiseGamepadAxesChanged() {
            // GamepadAxisChanged is invoked only while _isGamepadConnected is true.
            if (_isGamepadConnected) {
                GamepadAxisChanged.Invoke(_axisLeftX, _axisLeftY, _axisRightX, _axisRightY, _axisGas, _axisBrake);
            }
        }
    }
}
