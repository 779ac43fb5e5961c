/*
 * Plain button that also carries a store product id, so a click handler can tell which product the
 * pressed button stands for.
 */
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.MenuWindows
{
    public class ButtonWithProductId : Button
    {
        public ProductId ProductId { get; set; }

        public ButtonWithProductId(){}
        public ButtonWithProductId(string normalImage, string pressedImage, string name = "") : base(normalImage, pressedImage, name)
        {
        }
    }
}
