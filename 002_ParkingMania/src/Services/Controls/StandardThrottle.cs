namespace ParkingMania.Services.Controls
{
	using Ixrivan.Engine;
    using Ixrivan.Engine.Gui;
    using Ixrivan.Engine.Gui.Element;
    using Ixrivan.Engine.Services.Input;
    using Microsoft.Xna.Framework;
    using ParkingMania.Model;

	/// <summary>
	/// Touch throttle lever for the manual gearbox (ThrottleType.Standard) on the right half of the
	/// menu area. Dragging up sets forward throttle, dragging down sets reverse, and unlike
	/// DragThrottle the value stays set when the finger is lifted. It goes back to neutral on
	/// Reset (collisions, trailer changes) and when the player moves to another car. Values are in
	/// [-1, 1].
	/// </summary>
	public class StandardThrottle : Window, CarInputController.IThrottleControl
    {
		public event System.Action<float> ThrottleValueChanged = delegate {};

        private Touch _capturedTouch;
        private Image _bar;
        private Image _pedal;

        private float _pedalFullThrottleY;
        private float _pedalIdleY;
        private float _pedalFullReverseY;
        private float _idleDeadZone;

        private bool _isFlipped = false;

        public bool IsPressed { get; private set; }

        public StandardThrottle() : base("StandardThrottle")
		{
        }
        
        public void InitControl(LevelModel levelModel)
        {
            // Control size and placement, as for DragThrottle
            base.Size = new Vector2(Ixrivan.Engine.PlatformPreferences.MenuWidth / 2, Ixrivan.Engine.PlatformPreferences.MenuHeight);
			// Anchored at the right edge. IsFlipped mirrors it later.
			base.SetPosition(Ixrivan.Engine.PlatformPreferences.MenuWidth, 0, WindowHAlign.Right, WindowVAlign.Top);

            // Throttle bar initialization
            _bar = new Image("game_common/throttle_bar", "standardThrottleBar");
            _bar.FixedSize = _bar.Size * (0.71f * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale);
            _bar.Parent = this;

            // Throttle lever initialization
            _pedal = new Image("game_common/pedal", "standardThrottlePedal");
            _pedal.FixedSize = _pedal.Size * (0.67142857f * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale);
            _pedal.Parent = this;

            // Throttle bar placement
			_bar.SetPosition(Width - 24 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale, Height * 0.6f, WindowHAlign.Right, WindowVAlign.Center);
            // Lever reference Y positions are offsets from the bar top, scaled like the bar, in
            // the order full throttle < idle < full reverse.
            _pedalFullThrottleY = _bar.Y + 14 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale;
            _pedalIdleY = _bar.Y + 155 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale;
            _pedalFullReverseY = _bar.Y + 239 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale;
            // The neutral band is ±5% of the bar height around _pedalIdleY and always reads as
            // zero, so a tap there stops the car.
            _idleDeadZone = _bar.Height * 0.05f;

            // Throttle lever placement
            _pedal.X = _bar.CenterX - _pedal.Width / 2;

            // Events registration
			TouchEvent += _OnTouchEvent;
            // Another car starts in neutral.
            levelModel.CurrentPlayerCarChanged += _OnCurrentPlayerCarChanged;

            // Reset throttle
            Reset();
        }

        public void Reset()
		{
			ThrottleValueChanged(0); // Clear current throttle value
            UpdateUIControl(0f);
		}

        public bool IsFlipped
        {
            get { return _isFlipped; }
            set
            {
                // Mirroring is its own inverse, so applying it twice for the same state would undo
                // it.
                if (_isFlipped == value) return; // Do nothing if current flip is the same
                _isFlipped = value;
                X = Parent.Width - Right;
                _bar.X = _bar.Parent.Width - _bar.Right;
                // The lever is re-centred on the mirrored bar.
                _pedal.X = _bar.CenterX - _pedal.Width / 2;
            }
        }

        private void _OnCurrentPlayerCarChanged(ParkingMania.Parts.Vehicle vehicle)
        {
            Reset();
        }

        private void _OnTouchEvent(Window sender, Touch touch)
        {
            // Only one finger moves the lever. Other touches are ignored until the captured one is
            // released.
            if (_capturedTouch != null && _capturedTouch.ID != touch.ID) return; // A touch is already captured and it's not this one
            IsPressed = touch.State != TouchState.Released;
            if (touch.State != TouchState.Released)
            {
                _capturedTouch = touch;
                // Capturing keeps move events coming here even when the finger leaves the control.
                _capturedTouch.CaptureSource = this;
                touch.IsHandled = true;

                // Calculate lever value
                float pedalY = GetLocalPoint(touch.Position).Y;
                float value = _MapPedalYToThrottleValue(pedalY);

                // Notify throttle value
				ThrottleValueChanged(value);
            }
            else
            {
                // The lever stays where it was left: releasing only frees the touch and sends no
                // new value.
                if (_capturedTouch != null)
                {
                    _capturedTouch.CaptureSource = null;
                    _capturedTouch = null;
                    touch.IsHandled = true;
                }
            }
        }

        /// <summary>
        /// Converts a Y coordinate position of the lever into a throttle value in [-1, 1], with the
        /// same curve as DragThrottle.
        /// </summary>
        private float _MapPedalYToThrottleValue(float y)
        {
            // Neutral when close to idle
            if (y >= _pedalIdleY - _idleDeadZone && y <= _pedalIdleY + _idleDeadZone)
            {
                return 0;
            }

            // Else clamp value
            y = MathHelper.Clamp(y, _pedalFullThrottleY, _pedalFullReverseY);
            
            // Screen Y grows downward, so above idle means forward.
            bool isForward = y < _pedalIdleY;
            float minY;
            float maxY;
            if (isForward)
            {
                minY = _pedalIdleY - _idleDeadZone; maxY = _pedalFullThrottleY;
            }
            else
            {
                minY = _pedalIdleY + _idleDeadZone; maxY = _pedalFullReverseY;
            }
            float t = 1 - ( y - maxY ) / ( minY - maxY );
            float factor = 0.85f * t*t + (1 - 0.85f) * t;
            factor = MathHelper.Clamp(factor, 0, 1);
            if (!isForward)
            {
                factor = -factor;
            }
            return factor;
        }

        /// <summary>
        /// Positions the lever graphic from a value in [-1, 1] (the car's current speed amount),
        /// linearly between idle and full throttle or full reverse, so it travels to the set value
        /// as the car gets there.
        /// </summary>
        public void UpdateUIControl(float currentThrottleValue)
        {
            float endY = currentThrottleValue >= 0 ? _pedalFullThrottleY : _pedalFullReverseY;
            float pedalCenterY = _pedalIdleY + (endY - _pedalIdleY) * System.Math.Abs(currentThrottleValue);

            // Update lever position based on its center
            _pedal.Y = pedalCenterY - _pedal.Height / 2;
        }
    }
}
