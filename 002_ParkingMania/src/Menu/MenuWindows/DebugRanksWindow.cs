/*
 * Shows a debug modal that lists every rank from RankService in a scroll window to the right of a
 * back button. Each entry is the rank number followed by its localized name. The back button and
 * the back key both go through _BackClicked, which raises the window-closed event. The constructor
 * builds the back button before the scroll list because the list's layout depends on the button's
 * width.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.GameContent;
using Window = Ixrivan.Engine.Gui.Window;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;

    public class DebugRanksWindow : ClosableModalWindow, IBackKeyHandler
    {
        private ScrollWindow _ranks;
        private SlicedButton _backBtn ;

        public DebugRanksWindow () : base ("achievementsDebugWnd", 0.8f)
        {
            _backBtn = MenuPresets.CreateBlueButton("BACK", MenuPresets.Font23, "backBtn");
            _backBtn.Clicked += _BackClicked;
            AddChild (_backBtn);

            // This must follow the back button's creation, because _CreateRanksScroll reads
            // _backBtn.Width for both the panel width and the scroll position.
            _CreateRanksScroll ();
        }

        private void _BackClicked (Window window)
        {
            RaiseWindowClosed (this);
        }

        private void _CreateRanksScroll ()
        {
            this._ranks = new ScrollWindow ();
            var cursor = new Image ("common/menu_level_scroll", "scrollCursor");
            _ranks.SetScrollCursor (cursor);
            this._ranks.SetScrollCursorWindowSize (10, PlatformPreferences.MenuHeight);
            foreach (Rank rank in RankService.Ranks) {
                var rankPanel = new Window ();
                // Each row's width is the window width minus the back button's width minus a 20 px
                // margin, and each row is 25 px tall.
                rankPanel.Size = new Microsoft.Xna.Framework.Vector2 (this.Width - this._backBtn.Width - 20, 25);
                var rankName = GE.LocalizationService.GetTranslation (rank.Name);
                var rankNameLabel = new Label (MenuPresets.Font18, rank.RankNum + ". " + rankName);
                rankPanel.AddChild (rankNameLabel);
                _ranks.AddNode (rankPanel);
            }
            // The list is placed at x equal to the back button's width, so it starts just right of
            // the button column.
            _ranks.SetPosition (this._backBtn.Width, 0, WindowHAlign.Left, WindowVAlign.Top);
            AddChild (_ranks);
        }

        public bool OnBackKeyPressed()
        {
            // _BackClicked ignores its argument, so null is passed in, and the method always
            // returns true.
            this._BackClicked(null);
            return true;
        }
    }
}
