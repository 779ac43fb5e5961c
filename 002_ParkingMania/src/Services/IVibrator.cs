namespace ParkingMania.Services
{
	/// <summary>
	/// Platform vibration used by Vibrator. VibratorAndroid is the Android implementation.
	/// </summary>
	public abstract class IVibrator
	{
		public abstract bool CanVibrate { get; }

		public abstract void Vibrate();
	}
}
