/*
 * A debug modal that stacks buttons down its left side, each placed 10 units below the one before
 * through the running y offset. The buttons go back, open the leaderboard service's achievements
 * view and open its leaderboard, and a reset button is added only when that service reports Google
 * Games. To the right of the buttons a scroll list shows one row per achievement. Closing goes
 * through RaiseWindowClosed, reached from both the back button and the back key.
 */
using System;
using Ixrivan.Engine;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Leaderboards;

namespace ParkingMania.Menu.MenuWindows
{
	using static ParkingMania.Services.GameContent.GCS;

	public class AchievementsDebugWindow : ClosableModalWindow, IBackKeyHandler
	{
		ScrollWindow _achs;
		Button _backBtn;

		public AchievementsDebugWindow() : base("achievementsDebugWnd", 0.8f)
		{
			float y = 0;

			_backBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "BACK", "supafont_23.fnt",
				"backBtn");
			_backBtn.Clicked += _BackClicked;
			AddChild(_backBtn);

			y += _backBtn.Height + 10;

			var viewAchs = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "VIEW ACHS", "supafont_23.fnt",
				"viewAchsBtn");
			viewAchs.Clicked += _OnViewAchsBtnClicked;
			viewAchs.SetPosition(0, y);
			AddChild(viewAchs);

			y += viewAchs.Height + 10;

			var viewLeaders = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "VIEW LEADERBOARDS", "supafont_23.fnt",
				"viewLeaderboardsBtn");
			viewLeaders.Clicked += _OnViewLeaderboardsBtnClicked;
			viewLeaders.SetPosition(0, y);
			AddChild(viewLeaders);

			y += viewLeaders.Height + 10;


			if (LeaderboardService.Instance.IsGoogleGames)
			{
				var resetGplusAchsBtn = new Button("common/menu_button_blue_bg_off", "common/menu_button_blue_bg_on", "RESET G+ ACHS", "supafont_23.fnt",
				"resetGPlusAchsBtn");
				resetGplusAchsBtn.Clicked += _OnResetGPlusAchsBtnClicked;
				resetGplusAchsBtn.SetPosition(0, y);
				AddChild(resetGplusAchsBtn);

				y += resetGplusAchsBtn.Height + 10;
			}
			
			_CreateAchsScroll();
		}

		void _BackClicked(Window window)
		{
			RaiseWindowClosed(this);
		}

		void _OnViewAchsBtnClicked(ButtonBase obj)
		{
			LeaderboardService.Instance.ShowAchievements();
		}

		void _OnViewLeaderboardsBtnClicked(ButtonBase obj)
		{
			LeaderboardService.Instance.ShowLeaderboard();
		}

		void _OnResetGPlusAchsBtnClicked(ButtonBase obj)
		{
			// Achievements are locked locally first, then reset on Google Games, and the menu
			// controller is reloaded only after both.
			AchievementService.LockAllAchievements();
			LeaderboardService.Instance.GoogleGames.ResetAchievements();
			ParkingManiaGame.Instance.ReloadMenuController();
		}

		void _CreateAchsScroll()
		{
			_achs = new ScrollWindow();
			_achs.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
			// The scroll cursor area is 10 units wide and spans the full menu height.
			_achs.SetScrollCursorWindowSize(10, PlatformPreferences.MenuHeight);
			foreach (var achievement in AchievementService.Achievements)
			{
				var table = new Button();
				// Rows fill the space right of the button column, which the scroll list starts at
				// (see the SetPosition below). For example, a Width of 800 and a back button 200
				// wide give rows 580 wide.
				table.Size = new Vector2(Width - _backBtn.Width - 20, 25);
				var resultString = LocalizationService.GetTranslation(achievement.Title) + "(" + LocalizationService.GetTranslation(achievement.Result) + "): " + "  "; 
				var label = new Label("supafont_18.fnt", resultString);
				// Both labels share the anchor x = row width - 60. The title text ends there
				// (right-aligned) and the unlocked flag starts there (left-aligned), so a row
				// reads like "Title(Result):   True".
				label.SetPosition(table.Width - 60, 0, (WindowHAlign.Right));
				
				table.AddChild(label);

				var label2 = new Label("supafont_18.fnt", achievement.IsUnlocked.ToString());
				label2.SetPosition(table.Width - 60, 0, (WindowHAlign.Left));
				
				table.AddChild(label2);

				_achs.AddNode(table);
			}

			_achs.SetPosition(_backBtn.Width, 0);
			AddChild(_achs);
		}

		public Boolean OnBackKeyPressed()
		{
			// _BackClicked ignores its argument, so null is passed.
			_BackClicked(null);
			return true;
		}
	}
}
