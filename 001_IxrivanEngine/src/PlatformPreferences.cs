using Microsoft.Xna.Framework;


namespace Ixrivan.Engine
{
    public static class PlatformPreferences
    {
        // menu values
        public static Vector2 MenuSize
        {
            get
            {
                return new Vector2(MenuWidth, MenuHeight);
            }
        }
        public static int MenuWidth;
        public static int MenuHeight;
        public static float MenuScale;

        public static float HalfMenuWidth
        {
            get
            {
                return MenuWidth / 2f;
            }
        }

        /// <summary>
        /// The menu less the left and right safe-zone offsets, read live so it follows later
        /// changes to the menu size; the whole menu until SafeZoneParams is called. Example: a
        /// 1280x720 menu with left and right offsets of 72 gives 1136x720.
        /// </summary>
        public static Vector2 UsableSize
        {
            get
            {
                return new Vector2(MenuWidth - SafeZoneOffsets.Left - SafeZoneOffsets.Right, MenuHeight);
            }
        }
        
        public static int ScreenHeight;
        public static int ScreenWidth;
        public static Vector2 ScreenSize
        {
            get
            {
                return new Vector2(ScreenWidth, ScreenHeight);
            }
        }
        public static float ScreenScale;

        public static int RealDeviceWidth;
        public static int RealDeviceHeight;
        
        public static int RealDeviceDpi;

        public static Vector2 RealDeviceSize
        {
            get
            {
                return new Vector2(RealDeviceWidth, RealDeviceHeight);
            }
        }

        /// <summary>
        /// These initializers run while MenuWidth and MenuHeight are still 0, so both safe-zone
        /// values are zero until SafeZoneParams is called.
        /// </summary>
        public static Vector2 SafeZoneCenter = MenuSize / 2f;

        public static Vector2 SafeZoneSize = MenuSize;
        public static SafeZoneOffsets SafeZoneOffsets = new SafeZoneOffsets();

        /// <summary>
        /// Call this after the menu size is set. Example: a 1024x768 menu with top 20, left 40 and
        /// the rest 0 gives size 984x748 and center 532,394.
        /// </summary>
        public static void SafeZoneParams(float top, float bottom, float left, float right)
        {
            // Top and bottom shrink the height and shift the center.
            SafeZoneSize = new Vector2(MenuWidth - left - right, MenuHeight - top - bottom);
            SafeZoneCenter = new Vector2((MenuWidth + left - right) / 2, (MenuHeight + top - bottom ) / 2);
            SafeZoneOffsets = new SafeZoneOffsets
            {
                Top = top,
                Bottom = bottom,
                Left = left,
                Right = right,
            };
        }
    }
}
