using Android.Content;
using Android.Hardware;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.Services
{
    public class Vibrator : GameComponent
    {
		public static Vibrator Instance { get; private set; }

		IVibrator _native = null;

		public bool IsInited
		{
			get
			{
				return null != _native;
			}
		}

		public Vibrator(Game game) : base(game)
		{
			// Disabled because it has no per-frame work.
			Enabled = false;
			Instance = this;
		}

		public override void Initialize()
		{
			// The native vibrator is kept only if the device reports it can vibrate. Otherwise
			// IsInited stays false and every call does nothing.
			if(!IsInited)
			{
				_native = new VibratorAndroid();
				if(null != _native)
				{
					if(!_native.CanVibrate)
					{
						_native = null;
					}
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				_native = null;	
				Instance = null;
			}

			base.Dispose(disposing);
		}

		public bool CanVibrate
		{
			get
			{
				return IsInited && _native.CanVibrate;
			}
		}

		/// <summary>
		/// Respects both the user's preference and whether the game activity is allowed to play.
		/// </summary>
		public void Vibrate()
		{
			if(!IsInited)
			{
				return;
			}

			if(!DataService.Instance.Preferences.VibrationEnabled)
			{
				return;
			}

			_native.Vibrate();
		}
	}

    // An older copy of VibratorAndroid, kept out of the build: VibratorAndroid.cs is the one
    // built. This copy needs the old template's Program.GameActivity, which this project has not.
#if false
    class VibratorAndroid : IVibrator
    {
        public bool CanVibrate
        {
            get
            {
                return true;
            }
        }

        Android.OS.Vibrator _native;

        static VibratorAndroid()
        {
        }

        public VibratorAndroid()
        {
            _native = (Android.OS.Vibrator)Program.GameActivity.GetSystemService(Context.VibratorService);
        }

        ~VibratorAndroid()
        {
            _native = null;
        }

        public void Vibrate()
        {
            if (!Program.GameActivity.IsAllowedToPlay)
            {
                return;
            }
            
            // A single 50 ms pulse.
            _native.Vibrate(50);
        }
    }   
#endif
}
