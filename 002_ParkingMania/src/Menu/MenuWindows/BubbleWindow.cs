/*
 * Builds a speech-bubble panel whose width grows with a tile count, then lays a wrapped, centred
 * text label over it; SetText only swaps the label's text afterwards.
 */
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Store;


namespace ParkingMania.Menu.MenuWindows
{
    public class BubbleWindow : Window
    {
        public BubbleWindow(string text, int size)
        {
            // Running x position: each tile is placed at the current offset, then the offset
            // advances by that tile's width.
            float localOffset = 0f;
            Image bubbleLeftSide = new Image(@"common/panel_buble_left", @"left");
            AddChild(bubbleLeftSide);
            localOffset += bubbleLeftSide.Width;

            // Repeats the centre tile size times; with size 0 the left and right caps touch. For
            // example, caps of 40 and tiles of 30 with size 3 give a width of 40 + 90 + 40 = 170.
            for (int i = 0; i < size; i++)
            {
                Image bubbleCenter = new Image(@"common/panel_buble_center", @"center");
                bubbleCenter.SetPosition(localOffset, 0f);
                AddChild(bubbleCenter);
                localOffset += bubbleCenter.Width;
            }

            var bubbleRightSide = new Image(@"common/panel_buble_right", @"right");
            bubbleRightSide.SetPosition(localOffset, 0f);
            AddChild(bubbleRightSide);
            localOffset += bubbleRightSide.Width;

            // The width is the summed tile widths, and the height is taken from the right cap
            // alone.
            Size = new Vector2(localOffset, bubbleRightSide.Height);

            _text = new Label(MenuPresets.Font28, text);
            // The label wraps within the bubble width less 86 pixels.
            _text.Size = new Vector2(Width - 36f - 50f, 0f);
            _text.IsMultiline = true;

            _text.Color = new Color(50, 90, 150);
            // The label is centred on (Width - 36) / 2, so it sits left of the true middle, away
            // from the right 36 pixels.
            _text.SetPosition((Width - 36f) / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Center);

            _text.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            AddChild(_text);
        }

        public void SetText(string text)
        {
            _text.Text = text;
        }

        private Label _text;
    }
}
