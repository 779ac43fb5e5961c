/*
 * Asks the player to rate the game, using a girl image, a speech bubble and three buttons. No and
 * Yes both clear Preferences.IsNeedRateApp and close the window, and Yes then opens the store
 * link. Later only closes, so the flag stays set. The back key clicks Later. The GUI menu exposes
 * the three buttons as one row, with Later as the single item.
 */
using System;

using Microsoft.Xna.Framework;

using ParkingMania.Services;
using ParkingMania.Services.Data;

using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	public class RateGameMenu : ClosableModalWindow, IGuiMenu, IBackKeyHandler
	{
		private Button _no;
		private Button _later;
		private Button _yes;

		public RateGameMenu() : base("rateGameWnd")
		{
			var girl = new Image(HolidayService.Instance.GirlImage, "girl");
			// The image's left edge is 97 units right of the centre, and its bottom sits on the
			// window's bottom edge.
			girl.SetPosition(Width / 2 + 97, Height, WindowHAlign.Left, WindowVAlign.Bottom);
			AddChild(girl);

			var bubble = new BubbleWindow("Would you like to give us your feedback on how you liked the game?");

			// The bubble's right edge is anchored 150 units right of the girl's X, and its top is
			// at the girl's Y.
			bubble.SetPosition(girl.X + 150, girl.Y, WindowHAlign.Right, WindowVAlign.Top);

			AddChild(bubble);

			_later = new Button("common/menu_button_blue_bg_off",
			                    "common/menu_button_blue_bg_on",
			                    "Later",
			                    "Supafont_28.fnt");
			// Later is created first because No and Yes are positioned from its X, Y and Right.
			_later.SetPosition(Width / 2, Height - 9, WindowHAlign.Center, WindowVAlign.Bottom);
			_later.Clicked += _LaterClicked;
			AddChild(_later);

			_no = new Button("common/menu_button_blue_bg_off",
					"common/menu_button_blue_bg_on",
					"No",
					"Supafont_28.fnt");
			// No is centred at half of Later's X. For example, if Later's X is 400, No is centred
			// at 200.
			_no.SetPosition(_later.X / 2, _later.Y, WindowHAlign.Center, WindowVAlign.Top);
			_no.Clicked += _NoClicked;
			AddChild(_no);

			_yes = new Button("common/menu_button_green_bg_off",
					"common/menu_button_green_bg_on",
					"Yes",
					"Supafont_28.fnt");
			// Yes is centred midway between Later's right edge and the window's right edge. For
			// example, Right 500 and Width 800 give 650.
			_yes.SetPosition((_later.Right + Width) / 2, _later.Y, WindowHAlign.Center, WindowVAlign.Top);
			_yes.Clicked += _YesClicked;
			AddChild(_yes);


		}

		void _NoClicked(ButtonBase button)
		{
			DataService.Instance.Preferences.IsNeedRateApp = false;
			RaiseWindowClosed(this);
		}

		void _YesClicked(ButtonBase button)
		{
			DataService.Instance.Preferences.IsNeedRateApp = false;
			RaiseWindowClosed(this);

			// The store link is opened after the close is raised.
			PlatformCommandsService.Instance.OpenUrl(Version.StoreLink);
		}

		void _LaterClicked(ButtonBase button)
		{
			RaiseWindowClosed(this);
		}

		bool IBackKeyHandler.OnBackKeyPressed()
		{
			// This goes through Click so that _LaterClicked runs, which closes the window without
			// changing the preference.
			_later.Click();
			return true;
		}

		class BubbleWindow : Window
		{
			public BubbleWindow(string text)
			{
				var width = 0.0f;

				var left = new Image("game/panel_buble_left", "left");
				AddChild(left);

				width += left.Width;

				// The bubble's width is the left piece, plus seven centre tiles, plus the right
				// piece. Each tile starts where the previous piece ended.
				for (var i = 0; i < 7; ++i)
				{
					var center = new Image("game/panel_buble_center", "center");
					center.SetPosition(width, 0, WindowHAlign.Left, WindowVAlign.Top);
					AddChild(center);

					width += center.Width;
				}

				var right = new Image("game/panel_buble_right", "right");
				right.SetPosition(width, 0, WindowHAlign.Left, WindowVAlign.Top);
				AddChild(right);

				width += right.Width;

				// The height comes from the right piece only.
				Size = new Vector2(width, right.Height);

				var label = new Label("supafont_28.fnt", text);
				// The text is 86 units narrower than the bubble. It is centred at (Width - 36) /
				// 2, which is 18 units left of the bubble's middle.
				label.Size = new Vector2(Width - 86, 0);
				label.IsMultiline = true;
				label.Color = new Color(50, 90, 150);
				label.SetPosition((Width - 36) / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
				label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
				AddChild(label);
			}
		}

		Window[][] IGuiMenu.GuiMenuItems
		{
			get
			{
				return new Window[][] {
					new Button[] { _no, _later, _yes }
				};
			}
		}

		Window IGuiMenuBase.GuiMenuItem
		{
			get
			{
				return _later;
			}
		}

	}
}
