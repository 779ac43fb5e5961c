namespace ParkingMania.Services.Controls
{
	using Ixrivan.Engine;
    using Ixrivan.Engine.Gui;
    using Ixrivan.Engine.Gui.Element;
    using Ixrivan.Engine.Services.Input;
    using Microsoft.Xna.Framework;

	/// <summary>
	/// Touch pedal on the right half of the menu area. Dragging up gives forward throttle, dragging
	/// down gives reverse. Values are in [-1, 1].
	/// </summary>
	public class DragThrottle : Window, CarInputController.IThrottleControl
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

        public DragThrottle() : base("DragThrottle")
		{
        }
        
        public void InitControl()
        {
            // Control size and placement
            base.Size = new Vector2(Ixrivan.Engine.PlatformPreferences.MenuWidth / 2, Ixrivan.Engine.PlatformPreferences.MenuHeight);
			// Anchored at the right edge. IsFlipped mirrors it later.
			base.SetPosition(Ixrivan.Engine.PlatformPreferences.MenuWidth, 0, WindowHAlign.Right, WindowVAlign.Top);

            // Throttle bar initialization
            _bar = new Image("game_common/throttle_bar", "throttleBar");
            _bar.FixedSize = _bar.Size * (0.71f * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale);
            _bar.Parent = this;

            // Throttle pedal initialization
            _pedal = new Image("game_common/pedal", "throttlePedal");
            _pedal.FixedSize = _pedal.Size * (0.67142857f * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale);
            _pedal.Parent = this;

            // Throttle bar placement
			_bar.SetPosition(Width - 24 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale, Height * 0.6f, WindowHAlign.Right, WindowVAlign.Center);
            // Pedal reference Y positions are offsets from the bar top, scaled like the bar. They
            // must satisfy full throttle < idle < full reverse, because the mapping and clamping
            // rely on that order.
            _pedalFullThrottleY = _bar.Y + 14 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale;
            _pedalIdleY = _bar.Y + 155 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale;
            _pedalFullReverseY = _bar.Y + 239 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale;
            // The idle band is ±5% of the bar height around _pedalIdleY and always reads as zero.
            _idleDeadZone = _bar.Height * 0.05f;

            // Throttle pedal placement
            _pedal.X = _bar.CenterX - _pedal.Width / 2;

            // Events registration
			TouchEvent += _OnTouchEvent;

            // Reset throttle
            Reset();
        }

        public void Reset()
		{
			// Notifies 0 before moving the pedal graphic, so listeners and UI both start at idle.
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
                // The pedal is re-centred on the mirrored bar.
                _pedal.X = _bar.CenterX - _pedal.Width / 2;
            }
        }

        private void _OnTouchEvent(Window sender, Touch touch)
        {
            // Only one finger drives the pedal. Other touches are ignored until the captured one
            // is released.
            if (_capturedTouch != null && _capturedTouch.ID != touch.ID) return; // A touch is already captured and it's not this one
            IsPressed = touch.State != TouchState.Released;
            if (touch.State != TouchState.Released)
            {
                _capturedTouch = touch;
                // Capturing keeps move events coming here even when the finger leaves the control.
                _capturedTouch.CaptureSource = this;
                touch.IsHandled = true;

                // Calculate pedal value
                float pedalY = GetLocalPoint(touch.Position).Y;
                float value = _MapPedalYToThrottleValue(pedalY);

                // Notify throttle value
				ThrottleValueChanged(value);
            }
            else
            {
                // A release with no captured touch is ignored, so no spurious zero is sent.
                if (_capturedTouch != null)
                {
                    _capturedTouch.CaptureSource = null;
                    _capturedTouch = null;
                    touch.IsHandled = true;

                    _OnReleased();
                }
            }
        }

        /// <summary>
        /// The captured finger is lifted: the throttle goes back to idle.
        /// </summary>
        protected virtual void _OnReleased()
        {
            // Notify throttle released
			ThrottleValueChanged(0);
        }

        /// <summary>
        /// Converts a Y coordinate position of the throttle handle into a throttle value in [-1, 1].
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        private float _MapPedalYToThrottleValue(float y)
        {
            // Ignore when close to idle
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
            // t runs from 0 at the dead-zone edge to 1 at the end of travel. For example, halfway
            // gives t = 0.5, so factor = 0.85·0.25 + 0.15·0.5 = 0.2875.
            float t = 1 - ( y - maxY ) / ( minY - maxY );
            float factor = 0.85f * t*t + (1 - 0.85f) * t;
            // Clamping guards against rounding making t slightly outside [0, 1].
            factor = MathHelper.Clamp(factor, 0, 1);
            if (!isForward)
            {
                factor = -factor;
            }
            return factor;
        }

        /// <summary>
        /// Positions the pedal graphic from a throttle value. This is the linear inverse of the
        /// touch mapping, but it ignores the dead zone and the curve, so it is not an exact round
        /// trip.
        /// </summary>
        public void UpdateUIControl(float currentThrottleValue)
        {
            // x = throttle value
            // y = pedal Y
            // Let's find a linear transformation y = a*x + b given two points
            // (0, _pedalIdleY) and
            // (1, _pedalFullThrottleY) if we're going forward, (-1, _pedalFullReverseY) if we're reversing
            float x1p;
            float y1p;
            float x2p;
            float y2p;

            // Zero uses the forward segment. Both segments give _pedalIdleY at 0 anyway.
            if (currentThrottleValue >= 0)
            {
                x1p = 0;
                y1p = _pedalIdleY;
                x2p = 1;
                y2p = _pedalFullThrottleY;
            }
            else
            {
                x1p = 0;
                y1p = _pedalIdleY;
                x2p = -1;
                y2p = _pedalFullReverseY;
            }
            
            float a = (y2p - y1p) / (x2p - x1p);
            float b = y1p - a * x1p;

            float pedalCenterY = a * currentThrottleValue + b;

            // Update pedal position based on its center
            _pedal.Y = pedalCenterY - _pedal.Height / 2 - 0 * Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale;
        }
    }
}
