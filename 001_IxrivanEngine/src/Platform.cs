/*
 * Reports which platform the code runs on and the screen density. Each platform flag is a
 * constant, here Android true and the others false, and PlatformString always returns "Android".
 * GetDPI starts from 163, then uses a width table for iOS or the Android display metrics, and
 * returns false only when neither of those two flags is set.
 */
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine
{
    public static class Platform
    {
        public static bool IsIOS
        {
            get
            {
                return false;
            }
        }

        public static bool IsAndroid
        {
            get
            {
                return true;
            }
        }

        public static bool IsWinPhone
        {
            get
            {
                return false;
            }
        }

        public static bool IsWindows
        {
            get
            {
                return false;
            }
        }

        public static string PlatformString
        {
            get
            {
                var path = "Android";
                if (path == null)
                {
                    path = "default";
                }
                return path;
            }
        }

        /// <summary>
        /// Always returns Unknown, so the iPad mini comparisons in GetDPI never match: width 1024
        /// gives 132 and width 2048 gives 264.
        /// </summary>
        public static HardwareVersion GetIOSHardwareVersion()
        {
            return HardwareVersion.Unknown;
        }

        public static bool GetDPI(out int dpi)
        {
            dpi = 163;

            if (IsIOS)
            {
                // The iOS table picks the DPI from RealDeviceWidth, which must be set before the
                // call. Widths not listed keep the default 163 and still return true.
                if (PlatformPreferences.RealDeviceWidth == 480) // 3.5 inches
                {
                    dpi = 163;
                }
                else if (PlatformPreferences.RealDeviceWidth == 1024) // 9.7 inches
                {
                    dpi = (GetIOSHardwareVersion() == HardwareVersion.iPadMini1G) ? 163 : 132;
                }
                else if (PlatformPreferences.RealDeviceWidth == 960) // 3.5 inches
                {
                    dpi = 326;
                }
                else if (PlatformPreferences.RealDeviceWidth == 2048) // 9.7 inches
                {
                    dpi = (GetIOSHardwareVersion() == HardwareVersion.iPadMini2G) ? 326 : 264;
                }
                else if (PlatformPreferences.RealDeviceWidth == 1136) // 4 inches (http://stackoverflow.com/questions/3749341/ipad-app-detecting-real-screen-height)
                {
                    dpi = 326;
                }

                return true;
            }
            else if (IsAndroid)
            {
                // Filled from the default display of the game's Android activity.
                Android.Util.DisplayMetrics metrics = new Android.Util.DisplayMetrics();
                Game.Activity.WindowManager.DefaultDisplay.GetMetrics(metrics);

                // Density is a scale relative to 160 DPI, so 2.0 gives 320 and 1.5 gives 240. The
                // cast truncates any fraction.
                dpi = (int)(metrics.Density * 160);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Only Unknown, iPadMini1G and iPadMini2G are referenced in this class.
        /// </summary>
        public enum HardwareVersion
        {
            iPhone2G,
            iPhone3G,
            iPhone3Gs,
            iPhone4,
            iPod1G,
            iPod2G,
            iPod3G,
            Simulator,
            iPad1G,
            iPad2G,
            iPad3G,
            iPadMini1G,
            iPadMini2G,
            Unknown,
        };
    }
}
