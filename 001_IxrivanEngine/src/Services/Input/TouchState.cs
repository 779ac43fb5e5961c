/*
 * Names the states of a touch; an unset TouchState defaults to Invalid, its zero value.
 */
namespace Ixrivan.Engine.Services.Input
{
    public enum TouchState
    {
        Invalid,
        Moved,
        Pressed,
        Released
    }
}
