namespace Ixrivan.Engine.Gui.Element
{
    /// <summary>
    /// Scroll window created by the "stepscrollwindow" element of a UI layout. It scrolls as
    /// ScrollWindow does: dragging, coasting, and stepping node by node with directional input.
    /// </summary>
    public class StepScrollWindow : ScrollWindow
    {
        public StepScrollWindow()
        {
        }
    }
}
