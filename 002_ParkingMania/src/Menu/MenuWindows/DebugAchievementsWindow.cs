/*
 * A debug modal window that lists every achievement with its unlocked state and offers buttons to
 * open the leaderboard service's achievement and leaderboard views. On Google Games it also offers
 * a reset. The buttons are stacked in a left column, and the scrolling list sits to their right,
 * offset by the back button's width. Both the BACK button and the device back key close the window
 * through RaiseWindowClosed.
 */
using Ixrivan.Engine;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Gui;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Leaderboards;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;

    /// <summary>
    /// Implementing IBackKeyHandler routes the device back key to OnBackKeyPressed, so it behaves
    /// like the BACK button.
    /// </summary>
    public class DebugAchievementsWindow : ClosableModalWindow, IBackKeyHandler
    {
        private ScrollWindow _achs;
        private SlicedButton _backBtn;

        public DebugAchievementsWindow() : base("achievementsDebugWnd", 0.8f)
        {
            // Each button after the first is placed at the running posY, which then grows by that
            // button's height plus a 5-unit gap. With 40-high buttons, the second sits at 45 and
            // the third at 90.
            var posY = 0f;
            
            // The back button must exist before _CreateAchsScroll runs, because its width sizes
            // the rows and offsets the list.
            _backBtn = MenuPresets.CreateBlueButton("BACK", MenuPresets.Font23, "backBtn");
            _backBtn.Clicked += _BackClicked;
            AddChild(_backBtn);
            posY += _backBtn.Height + 5f;

            var viewAchsBtn = MenuPresets.CreateBlueButton("VIEW ACHS", MenuPresets.Font23, "viewAchsBtn");
            viewAchsBtn.Clicked += _OnViewAchsBtnClicked;
            viewAchsBtn.SetPosition(0, posY);
            AddChild(viewAchsBtn);
            posY += viewAchsBtn.Height + 5f;

            var viewLeaderboardsBtn = MenuPresets.CreateBlueButton("VIEW LEADERBOARDS", MenuPresets.Font23, "viewLeaderboardsBtn");
            viewLeaderboardsBtn.Clicked += _OnViewLeaderboardsBtnClicked;
            viewLeaderboardsBtn.SetPosition(0, posY);
            AddChild(viewLeaderboardsBtn);
            posY += viewLeaderboardsBtn.Height + 5f;

            // The reset button is added only when the leaderboard service reports Google Games.
            if (LeaderboardService.Instance.IsGoogleGames)
            {
                var resetGPlusAchsBtn = MenuPresets.CreateBlueButton("RESET G+ ACHS", MenuPresets.Font23, "resetGPlusAchsBtn");
                resetGPlusAchsBtn.Clicked += _OnResetGPlusAchsBtnClicked;
                resetGPlusAchsBtn.SetPosition(0, posY);
                AddChild(resetGPlusAchsBtn);
                posY += resetGPlusAchsBtn.Height + 5f;
            }
            
            // The list is built last because it depends on _backBtn and on the window Width set by
            // the base constructor.
            _CreateAchsScroll();
        }
        
        private void _BackClicked(Window window)
        {
            RaiseWindowClosed(this);
        }
        
        private void _OnViewAchsBtnClicked(ButtonBase obj)
        {
            LeaderboardService.Instance.ShowAchievements();
        }
        
        private void _OnViewLeaderboardsBtnClicked(ButtonBase obj)
        {
            LeaderboardService.Instance.ShowLeaderboard();
        }
        
        /// <summary>
        /// Achievements are locked locally first, then reset on Google Games. The menu controller
        /// is reloaded afterwards so the menus pick up the new state.
        /// </summary>
        private void _OnResetGPlusAchsBtnClicked(ButtonBase obj)
        {
            AchievementService.LockAllAchievements();
            LeaderboardService.Instance.GoogleGames.ResetAchievements();
            ParkingManiaGame.Instance.ReloadMenuController();
        }
        
        private void _CreateAchsScroll()
        {
            _achs = new ScrollWindow();
            _achs.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
            // The scroll cursor area is 10 wide and spans the full menu height.
            _achs.SetScrollCursorWindowSize(10, PlatformPreferences.MenuHeight);
            
            foreach (var a in AchievementService.Achievements)
            {
                // The row width leaves room for the button column plus a 20-unit margin. A window
                // 800 wide with a 200-wide back button gives 580-wide rows.
                var ai = new Button
                {
                    Size = new Vector2(Width - _backBtn.Width - 20, 25)
                };

                // The row text reads "Title(Result):   " with both parts translated.
                var str = LocalizationService.GetTranslation(a.Title) + "(" + LocalizationService.GetTranslation(a.Result) + "):   ";
                var lbl = new Label(MenuPresets.Font18, str);
                // Both labels are anchored at the same x, 60 units from the row's right edge. The
                // title is right-aligned to end there, and the unlocked state is left-aligned to
                // start there.
                lbl.SetPosition(ai.Width - 60, 0, WindowHAlign.RIGHT);
                ai.AddChild(lbl);

                // The state is shown as the bool's text, True or False.
                var lbl2 = new Label(MenuPresets.Font18, a.IsUnlocked.ToString());
                lbl2.SetPosition(ai.Width - 60, 0, WindowHAlign.LEFT);
                ai.AddChild(lbl2);
                
                _achs.AddNode(ai);
            }

            _achs.SetPosition(_backBtn.Width, 0);
            AddChild(_achs);
        }
        
        public bool OnBackKeyPressed()
        {
            // No window is passed, since the handler ignores its argument. Returning true reports
            // the key as handled.
            _BackClicked(null);
            return true;
        }
    }
}
