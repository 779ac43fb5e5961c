namespace ParkingMania.Services.Controls
{
    using Microsoft.Devices.Sensors;
    using Microsoft.Xna.Framework;
    using global::Android.Views;
    using System;

	/// <summary>
	/// Steering from device tilt. IsPressed is always true, so tilt input is never treated as
	/// released.
	/// </summary>
	public sealed class AccelerometerWheel : CarInputController.IWheelControl, IDisposable
    {
		public event Action<float> WheelValueChanged = delegate {};

        private Accelerometer _accelSensor;
        private bool _isAccelActive;
        private float _value;

        public bool IsPressed { get { return true; } }
        public float Precision { get; set; }

        public bool IsEnabled
        {
			get { return _isAccelActive; }
            set
            {
                // Enabling twice is harmless because InitSensor returns early when already active.
                // Disabling disposes the sensor, so the next enable builds a new one.
                if (value == true)
                    InitSensor();
                else
                    StopSensor();
            }
        }

        #region Private methods

        private void InitSensor()
        {
            if (_isAccelActive)
                return;

            if (_accelSensor == null)
                _accelSensor = new Accelerometer();

			// The handler is attached before Start. If Start throws, the handler stays attached
			// but ignores readings because _isAccelActive is still false.
			_accelSensor.CurrentValueChanged += AccelerometerCurrentValueChanged;

            try
            {
                // Set the update interval for the Accelerometer. 
                _accelSensor.TimeBetweenUpdates = TimeSpan.FromMilliseconds(16);

				_accelSensor.Start();
                // Set only after Start succeeds, so a failed start leaves IsEnabled false.
                _isAccelActive = true;
            }
            catch (AccelerometerFailedException ex)
            {
                // Couldn't start the Accelerometer (hardware failure). 
                System.Diagnostics.Trace.WriteLine(String.Format("{0} AccelerometerFailedException caught.", ex));
            }
            catch (UnauthorizedAccessException ex)
            {
                // Probably the user has disallowed motion access in Settings.
                System.Diagnostics.Trace.WriteLine(String.Format("{0} UnauthorizedAccessException caught.", ex));
            }
        }

        private void StopSensor()
        {
            if (_accelSensor != null)
            {
                _accelSensor.Dispose();
                _accelSensor = null;
            }

            _isAccelActive = false;
        }

        #endregion Private methods

		private void AccelerometerCurrentValueChanged(object sender, SensorReadingEventArgs<AccelerometerReading> e)
        {
            // Drops readings that arrive after StopSensor or after a failed start.
            if (!_isAccelActive)
                return;

            Vector3 data = Vector3.Zero;
            
            data = e.SensorReading.Acceleration;

            float value = 0.0f;

			// The axis used and its sign depend on screen rotation, so tilting toward the same
			// screen side always steers the same way.
			if (Ixrivan.Engine.Platform.IsAndroid)
			{
				// Android doesn't rotate referential so we have to swap X and Y based on rotation.
				var orientation = Game.Activity.WindowManager.DefaultDisplay.Rotation;
				switch (orientation)
				{
					case SurfaceOrientation.Rotation0:   value = -data.X; break;
					case SurfaceOrientation.Rotation90:  value =  data.Y; break;
					case SurfaceOrientation.Rotation180: value =  data.X; break;
					case SurfaceOrientation.Rotation270: value = -data.Y; break;
				}
			}
			else
			{
				// Windows referential doesn't rotate with screen.
				bool isLandscapeLeft = Ixrivan.Engine.GE.Game.Window.CurrentOrientation == DisplayOrientation.LandscapeLeft;
				value = isLandscapeLeft ? -data.Y : data.Y;
			}

			// Precision shapes the curve. For example, with Precision 0: a = 1, dead zone = 1/45 ≈
			// 0.022, and full lock is reached at |accel| = 1.
			_value = _GetValue(Precision, value);

            WheelValueChanged(_value);
		}

		/// <summary>
		/// Maps a signed acceleration to a wheel value in [-1, 1] with a symmetric dead zone.
		/// Readings below a/45 give 0. Above that, the value rises linearly and reaches 1 at
		/// |accel| = a.
		/// </summary>
		private float _GetValue(float precision, float accelValue)
		{
			// Formula to fit precision based max angle
			float a = -0.875f * precision + 1.0f;

			bool neg = (accelValue < 0);

			// Make it positive for our linear calculus
			accelValue = Math.Abs(accelValue);

			// Dead zone value based on the precision
			float step = a / 45.0f;

			// Dead zone
			if (accelValue < step)
				return 0.0f;

			// Formula to convert accel to wheel
			float accelMax = 1 / (a - step);
			// The intercept makes the line pass through 0 at the edge of the dead zone, so output
			// is continuous there.
			float b = 0.0f - accelMax * step;

			// Convert the accel value to wheel value
			float wheelValue = accelMax * accelValue + b;

			// Make it between 0 & 1
			wheelValue = MathHelper.Clamp(wheelValue, 0.0f, 1.0f);

			// make it negative if necessairy
			if (neg)
				wheelValue = -wheelValue;

			return wheelValue;
		}

        public void UpdateValue()
        {
        }

        #region IDispose

        /// <summary>
        /// Disposing stops and releases the sensor through the IsEnabled setter.
        /// </summary>
        public void Dispose()
        {
            IsEnabled = false;
        }

        #endregion IDispose

        public void Update(TimeSpan elapsed)
        {
        }
    }
}
