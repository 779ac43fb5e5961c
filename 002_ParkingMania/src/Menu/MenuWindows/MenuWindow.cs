using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	/// <summary>
	/// Base class for full menu screens: subclasses set up in OnLoad/OnUnload and expose their
	/// focusable items through GuiMenuItems.
	/// </summary>
	public abstract class MenuWindow : Window, IGuiMenu, IBackKeyHandler
	{
		public delegate void BackButtonClickedHandler();
		public delegate void NextMenuButtonClickedHandler(Window nextWindow);

		/// <summary>
		/// Both events start with an empty handler, so raising them never needs a null check.
		/// </summary>
		public event BackButtonClickedHandler BackMenuButtonClicked = () => { };
		public event NextMenuButtonClickedHandler NextMenuButtonClicked = (nextWindow) => { };

		public abstract bool OnLoad();

		public abstract void OnUnload();

		public virtual void OnEnter()
		{
		}

		public virtual void OnLeave()
		{
		}

		public virtual void OnUpdate(GameTime gameTime)
		{
		}

		public abstract Window[][] GuiMenuItems { get; }

		public abstract Window GuiMenuItem { get; }

		protected void RaiseBackMenuButtonClicked()
		{
			BackMenuButtonClicked();
		}

		protected void RaiseNextMenuButtonClicked(Window nextWindow)
		{
			NextMenuButtonClicked(nextWindow);
		}

		// Intercepts key back 
		bool IBackKeyHandler.OnBackKeyPressed()
		{
			RaiseBackMenuButtonClicked();
			return true;
		}

		public MenuWindow(string name) : base(name)
		{}
	}
}
