/*
 * Tutorial overlay for the buy-life button. It draws a copy of that button where the real one
 * sits, with four car icons in a row to its right. A green arrow points at the copy from below it,
 * and three centred lines of text explain buying lost lives. Clicking the copy, or pressing back,
 * closes the overlay through UIHelpWindow.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    public class BuyLifeHelpWindow : UIHelpWindow
    {
        public BuyLifeHelpWindow(Button helpBtn)
            : base("magGlassHelpWnd")
        {
            // This copy, not the caller's button, is the one the overlay clicks and closes on.
            _helpButton = new Button("game/buy_life_button_off", "game/buy_life_button_on", "");
            _helpButton.HorizontalAlignment = HorizontalAlignment.Middle;
            _helpButton.VerticalAlignment = VerticalAlignment.Middle;
            // Size and position are copied from the real button so the copy covers it exactly.
            _helpButton.Size = helpBtn.Size;
            _helpButton.Position = helpBtn.Position;
            AddChild(_helpButton);

            // The car icons start at the copy's right edge and are centred on its vertical middle.
            // Each next icon starts 7 units after the previous one ends.
            float xOffset = _helpButton.Right;
            for (int i = 0; i < 4; i++)
            {
                Image carImage = new Image("game_common/menu_car_icon", "car");
                carImage.SetPosition(xOffset, _helpButton.Y + _helpButton.Height / 2, WindowHAlign.Left, WindowVAlign.Middle);
                AddChild(carImage);
                xOffset += carImage.Width + 7;
            }

            // Must run after _helpButton is assigned, because Init subscribes to its click and
            // places the arrow from its edges.
            Init(ArrowAlign.Bottom);

            Label textRed = new Label("supafont_28.fnt", "Click the button above to recover the lost car life.");
            textRed.IsMultiline = true;
            textRed.Size = new Vector2(760, 0);
            textRed.SetTextAlignment(HorizontalAlignment.Middle, VerticalAlignment.Bottom);
            // The three 760-wide labels form a column around the window centre. The first is
            // bottom-aligned two label heights above the middle, the second is centred on the
            // middle, and the third starts two label heights below it.
            textRed.SetPosition(Width / 2, Height / 2 - textRed.Height * 2, WindowHAlign.Middle, WindowVAlign.Top);
            AddChild(textRed);

            Label text = new Label("supafont_28.fnt", "You can buy lost lives so you can get a medal when completing the level.");
            text.IsMultiline = true;
            text.Size = new Vector2(760, 0);
            text.SetTextAlignment(HorizontalAlignment.Middle, VerticalAlignment.Top);
            text.SetPosition(Width / 2, Height / 2, WindowHAlign.Middle, WindowVAlign.Middle);
            AddChild(text);

            Label text2 = new Label("supafont_28.fnt", "You would also need to collect all coins on the level.");
            text2.IsMultiline = true;
            text2.Size = new Vector2(760, 0);
            text2.SetTextAlignment(HorizontalAlignment.Middle, VerticalAlignment.Top);
            text2.SetPosition(Width / 2, Height / 2 + text2.Height * 2, WindowHAlign.Middle, WindowVAlign.Top);
            AddChild(text2);
        }

        /// <summary>
        /// For callers that know only where the buy-life button is: the copy gets the button
        /// image's own size, with its top-left corner at helpBtnPosition.
        /// </summary>
        public BuyLifeHelpWindow(Vector2 helpBtnPosition)
            : this(new Button("game/buy_life_button_off", "game/buy_life_button_on", "") { Position = helpBtnPosition })
        {
        }
    }
}
