/*
 * Builds a debug window for trying text layout in a Label. A semi-transparent blue rectangle in
 * the middle marks the label's box. Nine buttons in a 3x3 grid each pick one horizontal and
 * vertical alignment, two toggles choose multiline and vertical scrolling, and four buttons grow
 * or shrink the box by one unit. Every alignment click discards the current label and builds a new
 * one from the rectangle's position and size, the two toggle flags and the clicked button's
 * alignment, so a toggle change shows only on the next alignment click. The constructor ends by
 * building the first label, which the resize handlers depend on.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services;
using ParkingMania;
using Ixrivan.Engine;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    public class DebugLabelTestMenuWindow : ClosableModalWindow
    {
        /// <summary>
        /// Visible box of the test area; its position and size are copied onto each new label.
        /// </summary>
        private UiRectangle _labelsTestBg;
        /// <summary>
        /// Current label under test; it is replaced, not edited, on each alignment click.
        /// </summary>
        private Label _testLabel;
        /// <summary>
        /// Both flags are read only when OnLabelButtonClicked builds a label, so flipping one
        /// changes nothing on screen until the next alignment click.
        /// </summary>
        private bool _isMultiline = true;
        private bool _isVerticalScrollingEnabled = true;

        public DebugLabelTestMenuWindow() : base("debugPerfomanceWnd")
        {
            {
                float y = 0;

                // Template with a blank caption and empty name; every other button below except
                // BACK is cloned from it, and it is never added to the window itself.
                SlicedButton originalBtn = MenuPresets.CreateBlueButton(" ", MenuPresets.Font23, "");

                SlicedButton backBtn = MenuPresets.CreateBlueButton("BACK", MenuPresets.Font23, "backBtn");
                backBtn.Clicked += (w => RaiseWindowClosed(this));
                AddChild(backBtn);
                y += backBtn.Height + 5;

                _labelsTestBg = new UiRectangle("_labelsTestBg");
                _labelsTestBg.Color = new Color(0, 0, 1, 0.7f);
                // A quarter of the window's size, centred: an 800x600 window gives a 200x150 box
                // centred at 400,300.
                _labelsTestBg.Size = Size * 0.25f;
                _labelsTestBg.SetPosition(Width / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
                AddChild(_labelsTestBg);

                SlicedButton isMultilineBtn = originalBtn.Clone() as SlicedButton;
                isMultilineBtn.Text = "Multiline: OFF";
                isMultilineBtn.Name = "isMultilineBtn";
                isMultilineBtn.Position = new Vector2(backBtn.Right + 5, 0);
                isMultilineBtn.Clicked += (btn =>
                {
                    _isMultiline = !_isMultiline;
                    isMultilineBtn.Text = _isMultiline ? "Multiline: ON" : "Multiline: OFF";
                });
                AddChild(isMultilineBtn);

                SlicedButton isVScroll = originalBtn.Clone() as SlicedButton;
                isVScroll.Text = "VScroll: OFF";
                isVScroll.Name = "isVScroll";
                isVScroll.Position = new Vector2(isMultilineBtn.Right + 5, 0);
                isVScroll.Clicked += (btn =>
                {
                    _isVerticalScrollingEnabled = !_isVerticalScrollingEnabled;
                    isVScroll.Text = _isVerticalScrollingEnabled ? "VScroll: ON" : "VScroll: OFF";
                });
                AddChild(isVScroll);

                // Nine cells, where i / 3 picks the row and i % 3 the column; for example, i = 5
                // gives row 1 (middle) and column 2 (right).
                var buttonList = new System.Collections.Generic.List<SlicedButton>(9);
                for (int i = 0; i < 9; ++i)
                {
                    SlicedButton btn = originalBtn.Clone() as SlicedButton;

                    switch (i / 3)
                    {
                        case 0: // top row
                            btn.VerticalAlignment = VerticalAlignment.Top;
                            // The top row starts just under the row of the BACK button.
                            btn.Y = backBtn.Height + 5;
                            break;
                        case 1: // middle row
                            btn.VerticalAlignment = VerticalAlignment.Centered;
                            btn.Y = Height / 2 - btn.Height / 2;
                            break;
                        default: // bottom row
                            btn.VerticalAlignment = VerticalAlignment.Bottom;
                            // The bottom row ends one BACK-button height plus 5 above the window
                            // bottom, leaving the bottom strip for the resize buttons.
                            btn.Bottom = Height - backBtn.Height - 5;
                            break;
                    }

                    switch (i % 3)
                    {
                        case 0: // left column
                            btn.HorizontalAlignment = HorizontalAlignment.Left;
                            btn.X = 0;
                            break;
                        case 1: // middle column
                            btn.HorizontalAlignment = HorizontalAlignment.Centered;
                            btn.X = Width / 2 - btn.Width / 2;
                            break;
                        default: // right column
                            btn.HorizontalAlignment = HorizontalAlignment.Right;
                            btn.Right = Width;
                            break;
                    }

                    buttonList.Add(btn);
                }

                foreach (SlicedButton button in buttonList)
                {
                    // The caption is built from the two enum names, so Right and Centered give
                    // RightCentered; the click handler reads the same two properties back from the
                    // clicked button.
                    button.Text = button.HorizontalAlignment.ToString() + button.VerticalAlignment.ToString();
                    button.Clicked += OnLabelButtonClicked;
                    AddChild(button);
                }

                {
                    SlicedButton widthMinus = originalBtn.Clone() as SlicedButton;
                    widthMinus.Text = "Width -";
                    // The resize buttons sit along the bottom edge in slots whose spacing is the
                    // BACK button's width plus 5, using slots 0, 1, 2 and 3.
                    widthMinus.SetPosition(0, Height, WindowHAlign.Left, WindowVAlign.Bottom);
                    widthMinus.Clicked += a =>
                    {
                        _labelsTestBg.Width -= 1;
                        // The whole size is copied so the label keeps matching the box. This
                        // relies on _testLabel already existing, which holds because the
                        // constructor builds the first label before any click can happen.
                        _testLabel.Size = _labelsTestBg.Size;
                    };
                    AddChild(widthMinus);

                    SlicedButton widthPlus = originalBtn.Clone() as SlicedButton;
                    widthPlus.Text = "Width +";
                    widthPlus.SetPosition((backBtn.Width + 5) * 1, Height, WindowHAlign.Left, WindowVAlign.Bottom);
                    widthPlus.Clicked += a =>
                    {
                        _labelsTestBg.Width += 1;
                        _testLabel.Size = _labelsTestBg.Size;
                    };
                    AddChild(widthPlus);

                    SlicedButton heightMinus = originalBtn.Clone() as SlicedButton;
                    heightMinus.Text = "Height -";
                    heightMinus.SetPosition((backBtn.Width + 5) * 2, Height, WindowHAlign.Left, WindowVAlign.Bottom);
                    heightMinus.Clicked += a =>
                    {
                        _labelsTestBg.Height -= 1;
                        _testLabel.Size = _labelsTestBg.Size;
                    };
                    AddChild(heightMinus);

                    SlicedButton heightPlus = originalBtn.Clone() as SlicedButton;
                    heightPlus.Text = "Height +";
                    heightPlus.SetPosition((backBtn.Width + 5) * 3, Height, WindowHAlign.Left, WindowVAlign.Bottom);
                    heightPlus.Clicked += a =>
                    {
                        _labelsTestBg.Height += 1;
                        _testLabel.Size = _labelsTestBg.Size;
                    };
                    AddChild(heightPlus);
                }

                // Builds the first label with the alignment of grid cell 0, which is Left and Top.
                OnLabelButtonClicked(buttonList[0]);
            }
        }

        /// <summary>
        /// Swaps in a fresh label instead of updating the old one, so every setting is applied from
        /// scratch in a fixed order: position and size, then multiline, then scrolling, then
        /// alignment.
        /// </summary>
        private void OnLabelButtonClicked(Window window)
        {
            var btn = window as SlicedButton;
            if (_testLabel != null)
            {
                // Detaches the old label from this window before the new one is added.
                _testLabel.Parent = null;
            }

            _testLabel = new Label(MenuPresets.Font28, "Lorem ipsum dolor sit amet, mel hinc noster intellegat id, idque scripserit te pro, ius in eruditi minimum antiopam.");
            _testLabel.Position = _labelsTestBg.Position;
            _testLabel.Size = _labelsTestBg.Size;

            _testLabel.IsMultiline = _isMultiline;
            
            if (_isVerticalScrollingEnabled)
            {
                // Scrolling is only ever switched on here; with the flag off, the new label simply
                // never gets this call.
                _testLabel.EnableVerticalScrolling();
            }

            _testLabel.SetTextAlignment(btn.HorizontalAlignment, btn.VerticalAlignment);

            AddChild(_testLabel);
        }
    }
}
