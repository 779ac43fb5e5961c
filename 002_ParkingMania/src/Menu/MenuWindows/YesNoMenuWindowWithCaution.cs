/*
 * A menu-sized overlay with a black background at 0.8 alpha, a centred caution text, and Yes and
 * No buttons. Each button raises AnyButtonClicked and then its own event, and the back key does
 * the same as No. The events start with empty handlers, so raising them needs no null check. The
 * GUI menu lists No and Yes in one row, with Yes as the single item.
 */
using System;

using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	public class YesNoMenuWindowWithCaution : Window, IGuiMenu, IBackKeyHandler
	{
		/// <summary>
		/// The empty default handler lets _YesButtonClicked invoke the event even when nothing is
		/// subscribed.
		/// </summary>
		public event Action<YesNoMenuWindowWithCaution> YesClicked = delegate(YesNoMenuWindowWithCaution window)
		{

		};

		public event Action<YesNoMenuWindowWithCaution> NoClicked = delegate(YesNoMenuWindowWithCaution window)
		{

		};

		public event Action<YesNoMenuWindowWithCaution> AnyButtonClicked = delegate(YesNoMenuWindowWithCaution window)
		{

		};

		private Button _yesBtn;
		private Button _noBtn;

		public YesNoMenuWindowWithCaution(string caution, string name = "restartMenuWnd") : base(name)
		{
			Size = PlatformPreferences.MenuSize;

			var rect = new UiRectangle();
			rect.Size = Size;
			rect.Alpha = 0.8f;
			rect.Color = Microsoft.Xna.Framework.Color.Black;
			AddChild(rect);   

			var label = new Label("supafont_28.fnt", caution);
			label.IsMultiline = true;
			label.Size = new Microsoft.Xna.Framework.Vector2(Width - 50, 0);
			label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
			label.SetPosition(Width / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(label);

			_yesBtn = new Button("common/menu_button_green_bg_off",
				"common/menu_button_green_bg_on",
				"Yes",
				"supafont_28.fnt");
			// Yes has its right edge 470 units right of the menu centre and its bottom 7 units
			// above the menu's bottom.
			_yesBtn.SetPosition(PlatformPreferences.MenuWidth / 2 + 480 - 10, PlatformPreferences.MenuHeight - 7, 
				WindowHAlign.Right, WindowVAlign.Bottom);
			_yesBtn.Clicked += _YesButtonClicked;
			AddChild(_yesBtn);

			_noBtn = new Button("common/menu_button_blue_bg_off",
				"common/menu_button_blue_bg_on",
				"No",
				"supafont_28.fnt");
			// No is set by Position, 470 units left of the centre, at Yes's Y, so Yes must be
			// positioned first.
			_noBtn.Position = new Microsoft.Xna.Framework.Vector2(PlatformPreferences.MenuWidth / 2 - 480 + 10, _yesBtn.Y);
			_noBtn.Clicked += _NoButtonClicked;
			AddChild(_noBtn);
		}

		private void _YesButtonClicked(ButtonBase button)
		{
			// AnyButtonClicked runs before YesClicked, so its subscribers always see the click
			// first.
			AnyButtonClicked(this);
			YesClicked(this);
		}

		private void _NoButtonClicked(ButtonBase button)
		{
			AnyButtonClicked(this);
			NoClicked(this);
		}

		bool IBackKeyHandler.OnBackKeyPressed()
		{
			// Passing null is fine because the handler never reads its button argument.
			_NoButtonClicked(null);
			return true;
		}

		Window IGuiMenuBase.GuiMenuItem
		{
			get
			{
				return _yesBtn;
			}
		}

		Window[][] IGuiMenu.GuiMenuItems
		{
			get
			{
				// No comes before Yes in the row.
				return new Window[][] {
					new Button[] { _noBtn, _yesBtn },
				};
			}
		}
	}
}
