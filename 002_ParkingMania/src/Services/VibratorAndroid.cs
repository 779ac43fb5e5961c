/*
 * Vibrates the device for a fixed 100 ms through the system Vibrator service taken from
 * Game.Activity.
 */
using Android.Content;
using Android.OS;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services
{
    public class VibratorAndroid : IVibrator
    {
        global::Android.OS.Vibrator _vibrator;
        long VIBRATE_DURATION_MS = 100;

        public VibratorAndroid ()
        {
            _vibrator = (global::Android.OS.Vibrator)Game.Activity.GetSystemService (Context.VibratorService);
        }

        public override bool CanVibrate 
        {
            get 
            {
                // HasVibrator exists from API level 11; older devices skip the hardware check and
                // rely on the permission alone.
                if((int)Build.VERSION.SdkInt >= 11)
                {
                    if(!_vibrator.HasVibrator)
                    {
                        return false;
                    }
                }

                // Checks the VIBRATE permission for the calling or own process.
                var hasVibratePermission = Game.Activity.CheckCallingOrSelfPermission ("android.permission.VIBRATE") == global::Android.Content.PM.Permission.Granted;

                return hasVibratePermission;
            }
        }

        public override void Vibrate()
        {
            _vibrator.Vibrate(VIBRATE_DURATION_MS);
        }
    }
}
