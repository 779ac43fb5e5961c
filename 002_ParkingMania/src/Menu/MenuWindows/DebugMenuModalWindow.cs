/*
 * Transparent overlay the size of the menu, with a centred title and four 80x80 buttons that raise
 * NextClicked, PrevClicked, InsideClicked and ExitClicked. It holds no navigation logic of its
 * own; whoever subscribes to the events decides what each button does. The buttons are placed
 * relative to one another, so moving one shifts the ones positioned from it.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;


namespace ParkingMania.Menu.MenuWindows
{
    public class DebugMenuModalWindow : UiRectangle
    {
        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even when
        /// nothing has subscribed.
        /// </summary>
        public event Action NextClicked = () => { };
        public event Action PrevClicked = () => { };
        public event Action InsideClicked = () => { };
        public event Action ExitClicked = () => { };

        private Label _windowName;

        /// <summary>
        /// Write-only; a null or empty value shows BAD WINDOW NAME instead of a blank title.
        /// </summary>
        public string Title
        {
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    _windowName.Text = "BAD WINDOW NAME";
                }
                else
                {
                    _windowName.Text = value;
                }
            }
        }

        public DebugMenuModalWindow()
        {
            Size = PlatformPreferences.MenuSize;
            Alpha = 0;

            // Starts as a single space until Title is set; it is centred horizontally and placed
            // 20 below the top.
            _windowName = new Label(MenuPresets.Font28, " ");
            _windowName.SetTextAlignment(HorizontalAlignment.Centered, VerticalAlignment.Top);
            _windowName.SetPosition(Width / 2, 20, WindowHAlign.Center, WindowVAlign.Top);
            AddChild(_windowName);

            //Inside
            SlicedButton prevBtn = new SlicedButton(MenuPresets.SlicedButtonName,
                                                    MenuPresets.BlueButtonNormalColor,
                                                    MenuPresets.BlueButtonPressedColor,
                                                    new Vector2(80, 80),
                                                    MenuPresets.SlicedButtonOffset,
                                                    "Enter",
                                                    MenuPresets.Font28,
                                                    "");
            // Whatever the variable name says, this is the Enter button, and it raises
            // InsideClicked. It is vertically centred at x 20, so in a 600-high window its centre
            // is at 300 and its 80-high body spans 260 to 340.
            prevBtn.SetPosition(20, Height / 2, WindowHAlign.Left, WindowVAlign.Center);
            prevBtn.Clicked += s =>
                {
                    InsideClicked();
                };
            AddChild(prevBtn);

            //Prev
            SlicedButton insideBtn = new SlicedButton(MenuPresets.SlicedButtonName,
                                              MenuPresets.BlueButtonNormalColor,
                                              MenuPresets.BlueButtonPressedColor,
                                              new Vector2(80, 80),
                                              MenuPresets.SlicedButtonOffset,
                                              "<--",
                                              MenuPresets.Font28,
                                              "");
            // This variable holds the <-- button, which raises PrevClicked. Its bottom edge is 20
            // above the Enter button's Y, so in the 600-high example it spans 160 to 240.
            insideBtn.SetPosition(20, prevBtn.Y - 20, WindowHAlign.Left, WindowVAlign.Bottom);
            insideBtn.Clicked += s =>
                {
                    PrevClicked();
                };
            AddChild(insideBtn);

            //Next
            SlicedButton nextBtn = new SlicedButton(MenuPresets.SlicedButtonName,
                                              MenuPresets.BlueButtonNormalColor,
                                              MenuPresets.BlueButtonPressedColor,
                                              new Vector2(80, 80),
                                              MenuPresets.SlicedButtonOffset,
                                              "-->",
                                              MenuPresets.Font28,
                                              "");
            // The right edge is 20 in from the window's right side, and the top lines up with the
            // <-- button, so both arrows share a row.
            nextBtn.SetPosition(Width - 20, insideBtn.Y, WindowHAlign.Right, WindowVAlign.Top);
            nextBtn.Clicked += s =>
                {
                    NextClicked();
                };
            AddChild(nextBtn);

            //Exit
            SlicedButton exitBtn = new SlicedButton(MenuPresets.SlicedButtonName,
                                              MenuPresets.BlueButtonNormalColor,
                                              MenuPresets.BlueButtonPressedColor,
                                              new Vector2(80, 80),
                                              MenuPresets.SlicedButtonOffset,
                                              "exit",
                                              MenuPresets.Font28,
                                              "");
            // Takes the --> button's left X and the Enter button's Y, which places exit under -->
            // and in the same row as Enter.
            exitBtn.SetPosition(nextBtn.X, prevBtn.Y, WindowHAlign.Left, WindowVAlign.Top);
            exitBtn.Clicked += s =>
                {
                    ExitClicked();
                };
            AddChild(exitBtn);
        }
    }
}
