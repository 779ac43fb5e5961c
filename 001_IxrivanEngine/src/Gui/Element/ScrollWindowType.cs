/*
 * Chooses between a horizontal and a vertical scroll direction.
 */
namespace Ixrivan.Engine.Gui.Element
{
    public enum ScrollWindowType
    {
        Horizontal,
        Vertical
    }
}
