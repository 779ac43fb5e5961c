/*
 * Tells which KeyTime field, Percent or Time, holds a key's position.
 */
namespace Ixrivan.Engine.Animation
{
    public enum KeyTimeType
    {
        Percent,
        Time
    }
}
