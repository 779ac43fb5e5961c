/*
 * Steers from an on-screen wheel that the player drags with one finger. InitControl must run
 * first: it creates the wheel image inside the given window, hooks the window's touches and sets
 * the maximum angle. While the captured touch moves, the angle change around the wheel centre
 * accumulates into an angle clamped to ±max, and angle/max in [-1, 1] is raised. After release,
 * Update steps the angle back to zero and keeps raising values.
 */
namespace ParkingMania.Services.Controls
{
    using Ixrivan.Engine;
    using Ixrivan.Engine.Gui;
    using Ixrivan.Engine.Gui.Element;
    using Ixrivan.Engine.Services.Input;
    using Microsoft.Xna.Framework;
    using ParkingMania.Services.Data;
    using System;
    using System.Collections.Generic;

	public class RotatingWheel : CarInputController.IWheelControl, IDisposable
	{
		public event Action<float> WheelValueChanged = delegate {};

        /// <summary>
        /// Until InitControl replaces it with Pi or 3Pi, dividing by this value gives values near
        /// zero.
        /// </summary>
        private float _maxAngle = float.MaxValue;

        // The touch captured by the wheel or null if currently released
        private Touch _capturedTouch;

        private float _angle;
        private float _targetAngle;
        private Vector2 _lastPoint;

        private Window _rotWheelControl;
        private bool _isEnabled;
        private bool _isFlipped = false;

        /// <summary>
        /// Kept so that Dispose can unhook each button; a button added twice is hooked twice and
        /// unhooked twice.
        /// </summary>
        private List<Button> _buttonsToRecaptureTouchFrom = new List<Button>();

        public bool IsPressed { get; private set; }
        public Image Image { get; private set; }

        // Center of the wheel.
        private Vector2 Center { get { return Image.Position + Image.Size/2; } }

        /// <summary>
        /// The center is the pivot, so y becomes -y etc.; direction is obtained by Atan2.
        /// </summary>
        public RotatingWheel()
        {
        }

        public void InitControl(Window rotWheelControl)
        {
            _rotWheelControl = rotWheelControl;

            // wheel size and placement
            Image = new Image("game_common/wheel_big", "rotatingWheel");
            Image.FixedSize = Image.Size * (0.66666667f*Ixrivan.Engine.PlatformPreferences.MenuScale / Ixrivan.Engine.PlatformPreferences.ScreenScale);
            Image.SetPosition(40, 200 * (PlatformPreferences.MenuHeight / 640f), WindowHAlign.Left, WindowVAlign.Top);
            Image.Parent = _rotWheelControl;

            // events registration
            _rotWheelControl.TouchEvent += RotWheelTouchEvent;

            // Set max angle based on user prefs
            _maxAngle = DataService.Instance.Preferences.IsRotWheel1080Degrees ? MathHelper.Pi * 3 : MathHelper.Pi;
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
            // A touch that a button is previewing but that is not over the button is released by
            // that button when it lies over the wheel window. This happens only while the wheel is
            // enabled and has no touch of its own.
            if (IsEnabled && _capturedTouch == null && !sender.HitTest(touch.Position))
            {
                if (_rotWheelControl.HitTest(touch.Position))
                {
                    sender.ReleaseTouch(touch, false);
                }
            }
        }

        private void RotWheelTouchEvent(Window sender, Touch touch)
        {
            // Only one finger steers; touches with other IDs are ignored until the captured touch
            // is released.
            if (_capturedTouch != null && _capturedTouch.ID != touch.ID) return; // A touch is already captured and it's not this one
            IsPressed = touch.State != TouchState.Released;
            if (touch.State != TouchState.Released)
            {
                _capturedTouch = touch;
                _capturedTouch.CaptureSource = _rotWheelControl;
                touch.IsHandled = true;

                // A fresh press zeroes the angle and the reference point. The first usable point
                // therefore only becomes the reference, and no value is raised until the next
                // move.
                if (touch.State == TouchState.Pressed)
                {
                    _lastPoint = Vector2.Zero;
                    _angle = 0f;
                }

                Vector2 newPoint = _rotWheelControl.GetLocalPoint(touch.Position) - Center;

                // Only update angle if we get it properly.
                const float minDistFromCenterSq = 2.0f*2.0f;
                // Points within 2 units of the centre give unstable Atan2 directions, so they
                // neither turn the wheel nor become the reference.
                if (newPoint.LengthSquared() >= minDistFromCenterSq)
                {
                    if (_lastPoint.LengthSquared() >= minDistFromCenterSq)
                    {
                        float angleOfLast = (float)Math.Atan2(_lastPoint.Y, _lastPoint.X);
                        float angleOfNew = (float)Math.Atan2(newPoint.Y, newPoint.X);

                        // WrapAngle keeps each step within [-Pi, Pi], so crossing the Atan2 seam
                        // does not count as a full turn: moving from 170° to -170° gives +20°, not
                        // -340°.
                        float deltaAngleOfNewFromLast = MathHelper.WrapAngle(angleOfNew - angleOfLast);

                        _angle += deltaAngleOfNewFromLast;
                        _angle = MathHelper.Clamp(_angle, -_maxAngle, _maxAngle);

                        WheelValueChanged(_MapUIAngleToWheelValue(_angle));
                    }

                    _lastPoint = newPoint;
                }
            }
            else
            {
				if (_capturedTouch != null)
				{
	                _capturedTouch.CaptureSource = null;
	                _capturedTouch = null;
	                touch.IsHandled = true;
	                _lastPoint = Vector2.Zero;
	                // With the target at zero and IsPressed now false, Update returns the wheel to
	                // centre.
	                _targetAngle = 0f;
				}
            }
        }

        public void Update(TimeSpan elapsed)
        {
            // Only do return to zero if not pressed.
            if (IsPressed) return;

            if (_angle == _targetAngle) return;

            float diff = _targetAngle - _angle;
            // The step in wheel units, mapped back through the maximum angle, is always Pi*3/45 =
            // Pi/15 radians (12°). A return from Pi therefore takes 15 calls, and elapsed is not
            // read.
            float maxSpeedInDegsPerSecond = MathHelper.Pi*3/(_maxAngle*45);
            float maxTurnPerFrame = _MapWheelValueToUIAngle(maxSpeedInDegsPerSecond);
            // Within one step the angle snaps exactly to the target, so the equality check above
            // stops further updates.
            if (Math.Abs(diff) <= maxTurnPerFrame)
            {
                _angle = _targetAngle;
            }
            else
            {
                _angle += maxTurnPerFrame * Math.Sign(diff);
            }
            WheelValueChanged(_MapUIAngleToWheelValue(_angle));
        }

        #endregion Private methods

        #region Properties

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                // Needs InitControl first, because the window is assigned there.
                _rotWheelControl.IsVisible = _isEnabled;
            }
        }

        #endregion Properties

        public void UpdateUIControl(float currentWheelAngle)
        {
            // Takes a wheel value in [-1, 1] and rotates only the image by value*max radians. The
            // touch-tracked angle is left unchanged.
            float uiAngle = _MapWheelValueToUIAngle(currentWheelAngle);
            Image.RenderNode.Rotation = uiAngle;
        }

        public bool IsFlipped
        {
            get { return _isFlipped; }
            set
            {
                if (_isFlipped == value) return; // Do nothing if current flip is the same
                _isFlipped = value;
                // Mirrors horizontally: the new left edge is the parent width minus the old right
                // edge. With a parent 1000 wide, an element at X 40 and 200 wide moves to X 760,
                // so it sits 40 from the other side.
                _rotWheelControl.X = _rotWheelControl.Parent.Width - _rotWheelControl.Right;
                Image.X = Image.Parent.Width - Image.Right;
            }
        }

        private float _MapUIAngleToWheelValue(float uiAngle)
        {
            return uiAngle / _maxAngle;
        }

        private float _MapWheelValueToUIAngle(float carWheelAngle)
        {
            return carWheelAngle * (_maxAngle);
        }

        public void Reset()
        {
            // Raises no WheelValueChanged, so listeners keep the last value until the next event.
            _angle = 0;
            _targetAngle = 0;
        }
    }
}
