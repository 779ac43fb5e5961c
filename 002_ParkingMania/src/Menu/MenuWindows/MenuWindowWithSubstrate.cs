/*
 * Serves as an abstract base for full-screen menu pages. It stacks a background rectangle in menu
 * colour, a tiled top stripe, and a working area that fills the space below the stripe for
 * subclasses to use. A back button on the stripe raises the back-menu event. A title label sits
 * next to the button, and subclasses can replace its text through the write-only Title property.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	public abstract class MenuWindowWithSubstrate : MenuWindow
	{
		/// <summary>
		/// This is the content region. It starts at the stripe's bottom edge, and its height is the
		/// menu height minus the stripe height.
		/// </summary>
		protected Window _workingArea;
		protected Window _upStripe;	
		private Label _label;
        /// <summary>
        /// The setter writes straight into _label, which the constructor creates, so the title can
        /// only be changed after base construction.
        /// </summary>
        protected string Title
        {
            set { _label.Text = value; }
        }

		public MenuWindowWithSubstrate (string name, string title):base (name)
		{
            Size = PlatformPreferences.MenuSize;

            var bkgRect = new UiRectangle();
            bkgRect.Color = MenuPresets.MenuBkgColor;
            bkgRect.Size = Size;
            AddChild(bkgRect);

            _upStripe = new TileWindow ("menu/menu_background_tile_up", "");
			_workingArea = new Window ();
			_workingArea.Size = new Vector2(Width, Height - _upStripe.Height);
			_workingArea.SetPosition (0, _upStripe.Height, WindowHAlign.Left, WindowVAlign.Top);
			AddChild (_workingArea);
			AddChild (_upStripe);

            var backButton = MenuPresets.CreateBackButton();
			backButton.SetPosition(MenuPresets.BackButtonPosition, 
			                       WindowHAlign.Left, WindowVAlign.Top);
			backButton.Clicked += _BackButtonClicked;
			AddChild (backButton);

			_label = new Label (MenuPresets.Font25, title);
			_label.Color = MenuPresets.DarkFontColor;
			// The title starts 30 px right of the back button's right edge and is vertically
			// centred on the stripe.
			_label.SetPosition (new Vector2(backButton.Right + 30, _upStripe.Height / 2),
			                    WindowHAlign.Left, WindowVAlign.Center);
            AddChild(_label);
		}

		void _BackButtonClicked (Window sender)
		{
            RaiseBackMenuButtonClicked();
		}
	}
}
