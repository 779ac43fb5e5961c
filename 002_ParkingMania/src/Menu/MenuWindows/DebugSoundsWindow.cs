/*
 * Provides a debug modal for auditioning every entry in Sounds.AllSounds. A single index points at
 * the current sound, and the NEXT and PREV buttons move it with wraparound at both ends. After
 * each move, _SetName rewrites the label with the position and the name. PLAY sends the sound at
 * the current index to SoundService. The three buttons are clones of one template button, and the
 * window starts hidden.
 */
using System.Collections.Generic;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services;
using ParkingMania.Services.Data;
using Window = Ixrivan.Engine.Gui.Window;

namespace ParkingMania.Menu.MenuWindows
{
    public class DebugSoundsWindow : ClosableModalWindow
    {
        private Label _name;
        private List<string> _sounds;
        private int _currentSound;

        public DebugSoundsWindow () :base ("debugSoundsWindow", 0.7f)
        {
            var backBtn = DebugMenuWindow.CreateDebugButton ("backBtn", "BACK", Microsoft.Xna.Framework.Vector2.Zero,
            this);
            backBtn.Clicked += w =>
            {
                RaiseWindowClosed (this);
                return;
            };
            // The template itself is never added as a child. It only supplies the look for the
            // three clones below.
            Window template = MenuPresets.CreateBlueButton(" ", MenuPresets.Font23, "");
            var nextButton = template.Clone() as SlicedButton;
            nextButton.Clicked += _OnNextClicked;
            nextButton.Text = "NEXT";
            // NEXT is left-aligned 192 px right of centre, and PREV is right-aligned 192 px left
            // of centre, so the gap between them is symmetric.
            nextButton.SetPosition(Width / 2 + 192, Height /2, WindowHAlign.Left, WindowVAlign.Center);

            AddChild(nextButton);

            var previousButton = template.Clone() as SlicedButton;
            previousButton.Clicked += _OnPreviousClicked;
            previousButton.Text = "PREV";
            previousButton.SetPosition(Width / 2 - 192, Height / 2, WindowHAlign.Right, WindowVAlign.Center);

            AddChild(previousButton);

            var playButton = template.Clone() as SlicedButton;
            playButton.Clicked += _OnPlayClicked;
            playButton.Text = "PLAY";
            playButton.SetPosition(Width / 2, Height / 2 + 128, WindowHAlign.Center, WindowVAlign.Center);

            AddChild(playButton);

            _name = new Label(MenuPresets.Font23, "NAME");
            _name.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
            _name.SetPosition(Width / 2, Height / 2 - 128, WindowHAlign.Center, WindowVAlign.Center);
            AddChild(_name);

            IsVisible = false;
            _currentSound = 0;
            // _SetName runs right after this and indexes _sounds[0], so the list needs at least
            // one sound when the window is built.
            _sounds = Sounds.AllSounds;

            _SetName();
        }

        private void _SetName()
        {
            // With the index at 0 and five sounds, the label shows "(1/5) named " followed by the
            // first sound's name.
            _name.Text = $"({_currentSound + 1}/{_sounds.Count}) named {_sounds[_currentSound]}";
        }

        private void _OnNextClicked(ButtonBase obj)
        {
            // With five sounds, index 4 becomes 5, which reaches Count and resets to 0.
            if (++_currentSound >= _sounds.Count)
            {
                _currentSound = 0;
            }
            _SetName();
        }

        private void _OnPreviousClicked(ButtonBase obj)
        {
            // With five sounds, index 0 becomes -1 and wraps to 4, the last entry.
            if (--_currentSound < 0)
            {
                _currentSound = _sounds.Count - 1;
            }
            _SetName();
        }

        private void _OnPlayClicked(ButtonBase obj)
        {
            SoundService.Instance.PlaySound(_sounds[_currentSound], false);
        }
    }
}
