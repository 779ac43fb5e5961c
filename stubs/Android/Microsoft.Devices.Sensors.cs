// Stand-in for the accelerometer API the MonoGame-Android build offered under the XNA/WP7 namespace
// Microsoft.Devices.Sensors: the phone has an accelerometer (Start succeeds), but no motion reaches
// this host, so no reading is ever reported.
using System;
using Microsoft.Xna.Framework;

namespace Microsoft.Devices.Sensors
{
	public class AccelerometerFailedException : Exception
	{
	}

	public struct AccelerometerReading
	{
		public Vector3 Acceleration { get; internal set; }
	}

	public class SensorReadingEventArgs<T> : EventArgs
	{
		public SensorReadingEventArgs(T sensorReading)
		{
			SensorReading = sensorReading;
		}

		public T SensorReading { get; }
	}

	public sealed class Accelerometer : IDisposable
	{
		public event EventHandler<SensorReadingEventArgs<AccelerometerReading>> CurrentValueChanged;

		public TimeSpan TimeBetweenUpdates { get; set; }

		public void Start()
		{
		}

		public void Dispose()
		{
			CurrentValueChanged = null;
		}
	}
}
