/*
 * Holds one float offset for each side: top, bottom, left and right.
 */
namespace Ixrivan.Engine
{
    public struct SafeZoneOffsets
    {
        public float Top;
        public float Bottom;
        public float Left;
        public float Right;
    }
}
