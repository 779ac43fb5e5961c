/*
 * Modal debug window with a back button and a scroll list beside it, listing every tip from the
 * data service translated and numbered from 1; the back button and the back key both raise the
 * window-closed event.
 */
using Ixrivan.Engine;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services;

namespace ParkingMania.Menu.MenuWindows
{
    public class TipsDebugMenuWindow : ClosableModalWindow, IBackKeyHandler
    {
        ScrollWindow _ranks;
        Button _backBtn;

        public TipsDebugMenuWindow()
            : base("achievementsDebugWnd", 0.8f)
        {
            // Created before the list, because _CreateRanksScroll sizes and positions the rows
            // from this button's width.
            _backBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "BACK", "supafont_23.fnt", "backBtn");
            _backBtn.Clicked += _BackClicked;
            AddChild(_backBtn);

            _CreateRanksScroll();
        }

        #region Events

        void _BackClicked(Window window)
        {
            RaiseWindowClosed(this);
        }

        #endregion

        #region Methods

        void _CreateRanksScroll()
        {
            _ranks = new ScrollWindow();
            _ranks.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
            _ranks.SetScrollCursorWindowSize(10, PlatformPreferences.MenuHeight);

            int tipId = 1;
            foreach (var item in DataService.Instance.Tips)
            {
                var node = new Button();
                // Each row spans the window width minus the back button width minus 20 and is 25
                // high.
                node.Size = new Vector2(Width - _backBtn.Width - 20, 25);

                // Each row shows the tip's translation prefixed by its running number, as in "3. "
                // followed by the text.
                string achievement = LocalizationService.GetTranslation(item);
                var str = new Label("supafont_18.fnt", tipId + ". " + achievement);
                ++tipId;
                
                node.AddChild(str);
                _ranks.AddNode(node);
            }

            _ranks.SetPosition(_backBtn.Width, 0, WindowHAlign.Left, WindowVAlign.Top);

            AddChild(_ranks);
        }

        public bool OnBackKeyPressed()
        {
            _BackClicked(null);
            // Returning true marks the back key as handled after the window has been closed.
            return true;
        }

        #endregion
    }
}
