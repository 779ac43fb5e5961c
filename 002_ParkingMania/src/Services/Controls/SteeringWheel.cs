namespace ParkingMania.Services.Controls
{
    using Ixrivan.Engine;
    using Ixrivan.Engine.Gui;
    using Ixrivan.Engine.Gui.Element;
    using Ixrivan.Engine.Services.Input;
    using Microsoft.Xna.Framework;
    using System;
    using System.Collections.Generic;

	/// <summary>
	/// Touch steering wheel turned by dragging sideways (ControlsType.DraggingWheel). The finger's
	/// horizontal travel from where it went down turns the wheel; half the wheel's width is full
	/// lock. On release the wheel returns to the centre. Values are in [-1, 1].
	/// </summary>
	public class SteeringWheel : CarInputController.IWheelControl, IDisposable
	{
		public event Action<float> WheelValueChanged = delegate {};

        /// <summary>
        /// Rotation of the wheel image at full lock.
        /// </summary>
        private const float MaxUIAngle = MathHelper.Pi;

        /// <summary>
        /// Wheel value regained per second after release, so full lock returns to the centre in a
        /// quarter of a second.
        /// </summary>
        private const float ReturnSpeedPerSecond = 4f;

        // The touch captured by the wheel or null if currently released
        private Touch _capturedTouch;

        private float _value;
        private float _pressValue;
        private float _pressX;
        private float _fullLockDistance = float.MaxValue;

        private Window _dragWheelControl;
        private bool _isEnabled;
        private bool _isFlipped = false;

        private List<Button> _buttonsToRecaptureTouchFrom = new List<Button>();

        public bool IsPressed { get; private set; }
        public Image Wheel { get; private set; }

        public SteeringWheel()
        {
        }

        public void InitControl(Window dragWheelControl)
        {
            _dragWheelControl = dragWheelControl;

            // The control covers the same area as the rotating wheel's: the left half of the
            // parent, below its top part. IsFlipped mirrors it later.
            var parent = _dragWheelControl.Parent;
            _dragWheelControl.Size = new Vector2(parent.Width / 2, parent.Height * 0.813f);
            _dragWheelControl.SetPosition(0, parent.Height, WindowHAlign.Left, WindowVAlign.Bottom);

            // wheel size and placement, as for the rotating wheel
            Wheel = new Image("game_common/wheel_big", "steeringWheel");
            Wheel.FixedSize = Wheel.Size * (0.66666667f * PlatformPreferences.MenuScale / PlatformPreferences.ScreenScale);
            Wheel.SetPosition(40, 200 * (PlatformPreferences.MenuHeight / 640f), WindowHAlign.Left, WindowVAlign.Top);
            Wheel.Parent = _dragWheelControl;

            // A drag across the whole wheel turns it from full left to full right.
            _fullLockDistance = Wheel.Width / 2;

            // events registration
            _dragWheelControl.TouchEvent += _OnTouchEvent;
        }

        #region IDisposable

        public void Dispose()
        {
            // detach other buttons events
            foreach (Button otherButton in _buttonsToRecaptureTouchFrom)
            {
                otherButton.PreviewTouchEvent -= _OnOtherButtonPreviewTouchEvent;
            }

            _buttonsToRecaptureTouchFrom.Clear();
        }

        #endregion

        public void RecaptureTouchFromButton(Button button)
        {
            // attach other buttons events
            _buttonsToRecaptureTouchFrom.Add(button);
            button.PreviewTouchEvent += _OnOtherButtonPreviewTouchEvent;
        }

        #region Private methods

        private void _OnOtherButtonPreviewTouchEvent(Window sender, Touch touch)
        {
            // Steals a touch from an overlapping button only when the wheel is free, the touch has
            // left the button, and it is over the wheel area.
            if (IsEnabled && _capturedTouch == null && !sender.HitTest(touch.Position))
            {
                if (_dragWheelControl.HitTest(touch.Position))
                {
                    sender.ReleaseTouch(touch, false);
                }
            }
        }

        private void _OnTouchEvent(Window sender, Touch touch)
        {
            if (_capturedTouch != null && _capturedTouch.ID != touch.ID) return; // A touch is already captured and it's not this one
            IsPressed = touch.State != TouchState.Released;
            if (touch.State != TouchState.Released)
            {
                float x = _dragWheelControl.GetLocalPoint(touch.Position).X;

                // A new grab continues from where the wheel is now, so catching it while it
                // returns to the centre does not make it jump.
                if (_capturedTouch == null || touch.State == TouchState.Pressed)
                {
                    _pressX = x;
                    _pressValue = _value;
                }

                _capturedTouch = touch;
                _capturedTouch.CaptureSource = _dragWheelControl;
                touch.IsHandled = true;

                _SetValue(_pressValue + (x - _pressX) / _fullLockDistance);
            }
            else
            {
                if (_capturedTouch != null)
                {
                    _capturedTouch.CaptureSource = null;
                    _capturedTouch = null;
                    touch.IsHandled = true;
                    // After release, Update returns the wheel to the centre.
                }
            }
        }

        private void _SetValue(float value)
        {
            value = MathHelper.Clamp(value, -1f, 1f);
            if (value == _value) return;
            _value = value;
            WheelValueChanged(_value);
        }

        public void Update(TimeSpan elapsed)
        {
            // Only do return to zero if not pressed.
            if (IsPressed) return;

            if (_value == 0f) return;

            float maxTurn = ReturnSpeedPerSecond * (float)elapsed.TotalSeconds;
            // The last step snaps to zero.
            if (Math.Abs(_value) <= maxTurn)
            {
                _SetValue(0f);
            }
            else
            {
                _SetValue(_value - maxTurn * Math.Sign(_value));
            }
        }

        #endregion Private methods

        #region Properties

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                _dragWheelControl.IsVisible = _isEnabled;
            }
        }

        #endregion Properties

        public void UpdateUIControl(float currentWheelAngle)
        {
            Wheel.RenderNode.Rotation = currentWheelAngle * MaxUIAngle;
        }

        public bool IsFlipped
        {
            get { return _isFlipped; }
            set
            {
                if (_isFlipped == value) return; // Do nothing if current flip is the same
                _isFlipped = value;
                // Mirroring is its own inverse, hence the early return on the same state.
                _dragWheelControl.X = _dragWheelControl.Parent.Width - _dragWheelControl.Right;
                Wheel.X = Wheel.Parent.Width - Wheel.Right;
            }
        }
    }
}
