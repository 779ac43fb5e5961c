using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	/// <summary>
	/// Base class for full menu screens: subclasses set up in OnLoad/OnUnload and expose their
	/// focusable items through GuiMenuItems.
	/// Popup windows shown through UiSystem.ShowModal use the same base: they centre their panels
	/// with _AddChildToCenter and report closing through Closed; the owner hides them.
	/// </summary>
	public abstract class MenuWindow : Window, IGuiMenu, IBackKeyHandler
	{
		public delegate void BackButtonClickedHandler();
		public delegate void NextMenuButtonClickedHandler(Window nextWindow);
		public delegate void ClosedHandler(MenuWindow window);

		/// <summary>
		/// Both events start with an empty handler, so raising them never needs a null check.
		/// </summary>
		public event BackButtonClickedHandler BackMenuButtonClicked = () => { };
		public event NextMenuButtonClickedHandler NextMenuButtonClicked = (nextWindow) => { };
		public event ClosedHandler Closed = (window) => { };

		/// <summary>
		/// Popup windows have nothing to set up here; full menu screens override it.
		/// </summary>
		public virtual bool OnLoad()
		{
			return true;
		}

		public virtual void OnUnload()
		{
		}

		public virtual void OnEnter()
		{
		}

		public virtual void OnLeave()
		{
		}

		public virtual void OnUpdate(GameTime gameTime)
		{
		}

		/// <summary>
		/// Null means no gamepad navigation, as for the popup windows.
		/// </summary>
		public virtual Window[][] GuiMenuItems
		{
			get { return null; }
		}

		public virtual Window GuiMenuItem
		{
			get { return null; }
		}

		protected void RaiseBackMenuButtonClicked()
		{
			BackMenuButtonClicked();
		}

		protected void RaiseNextMenuButtonClicked(Window nextWindow)
		{
			NextMenuButtonClicked(nextWindow);
		}

		/// <summary>
		/// The window only reports that it wants to close; whoever showed it hides it.
		/// </summary>
		protected void _RaiseClosed(MenuWindow window)
		{
			Closed(window);
		}

		/// <summary>
		/// Places the child's centre at this window's centre and adds it.
		/// </summary>
		protected void _AddChildToCenter(Window child)
		{
			child.SetPosition(Size / 2, WindowHAlign.Center, WindowVAlign.Center);
			AddChild(child);
		}

		protected void _AddChild(Window child)
		{
			AddChild(child);
		}

		// Intercepts key back 
		bool IBackKeyHandler.OnBackKeyPressed()
		{
			RaiseBackMenuButtonClicked();
			return true;
		}

		/// <summary>
		/// A menu window covers the whole menu area; subclasses may set another size.
		/// </summary>
		public MenuWindow(string name) : base(name)
		{
			Size = PlatformPreferences.MenuSize;
		}
	}
}
