/*
 * A debug window that lists every rank as "number. translated name" in a scrolling list beside a
 * back button. Both the back button and the device back key close the window.
 */
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using static ParkingMania.Services.GameContent.GCS;
using Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
    public class RanksDebugWindow : ClosableModalWindow, IBackKeyHandler
    {
        private ScrollWindow _ranks;
        private Button _backBtn;

        public RanksDebugWindow()
            : base("achievementsDebugWnd", 0.8f)
        {
            _backBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "BACK", "supafont_23.fnt", "backBtn");
            _backBtn.Clicked += _BackClicked;
            AddChild(_backBtn);

            // The list is built after the back button because each entry's width and the list's X
            // position depend on the button's width.
            _CreateRanksScroll();
        }

        private void _BackClicked(Window window)
        {
            RaiseWindowClosed(this);
        }

        private void _CreateRanksScroll()
        {
            _ranks = new ScrollWindow();
            _ranks.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
            _ranks.SetScrollCursorWindowSize(10, PlatformPreferences.MenuHeight);

            foreach (var rank in RankService.Ranks)
            {
                var button = new Button();
                // Each entry fills the width left beside the back button, minus 20, and is 25
                // high.
                button.Size = new Vector2(Width - _backBtn.Width - 20, 25);
                var name = LocalizationService.GetTranslation(rank.Name);
                var label = new Label("supafont_18.fnt", rank.RankNum + ". " + name);
                button.AddChild(label);
                _ranks.AddNode(button);
            }

            _ranks.SetPosition(_backBtn.Width, 0, WindowHAlign.Left, WindowVAlign.Top);
            AddChild(_ranks);
        }

        public bool OnBackKeyPressed()
        {
            // Passes null because the handler ignores its argument; returning true marks the back
            // key as handled.
            _BackClicked(null);
            return true;
        }
    }
}
