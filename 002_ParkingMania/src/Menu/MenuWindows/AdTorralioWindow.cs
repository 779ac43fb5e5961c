/*
 * Builds a menu-sized advertisement window. A button covering the whole area reports ad clicks, a
 * centred image shows the ad picture, and a close button reports closing. Both outcomes are
 * exposed as Action fields that the owner replaces. The back key routes through the close button,
 * and Dispose releases the picture.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	public class AdTorralioWindow : Window, IDisposable, IGuiMenu, IBackKeyHandler
	{
		private Image _adImage;
		private Button _closeBtn;
		private Button _adBtn;

		/// <summary>
		/// These start as empty lambdas, so the handlers can invoke them without a null check.
		/// </summary>
		public Action AdClicked = (()=>{});
		public Action AdClosed = (()=>{});

		public AdTorralioWindow(AtlasImage adImage)
		{
			Size = PlatformPreferences.MenuSize;
			_adBtn = new Button();
			_adBtn.Size = Size;
			AddChild(_adBtn);

			_adImage = new Image(null, "adImage");
			_adImage.Picture = adImage;
			// The smaller ratio becomes the scale, so the picture fits inside the window and keeps
			// its proportions. For example, an 800x480 window over a 200x240 image gives ratios 4
			// and 2, so the scale is 2.
			var scaleX = Width / _adImage.Width;
			var scaleY = Height / _adImage.Height;
			_adImage.RenderNode.Scale = Math.Min(scaleX, scaleY) ;
			_adImage.Position = new Microsoft.Xna.Framework.Vector2(Width/2f - _adImage.Width/2f, Height/2f - _adImage.Height/2f); 
			AddChild(_adImage);

			_closeBtn = new Button("closeBtn");
			_closeBtn.Clicked += _CloseButtonClicked;
			AddChild(_closeBtn);

			_adBtn.Clicked += _AdClicked;
			Shown += _OnShown;
		}

		private void _OnShown (Window window)
		{
			// The cross image is assigned on the first show and kept for later shows.
			if (_closeBtn.NormalImage == null)
			{
				_closeBtn.NormalImage = GE.AtlasManager["common/closeCross"];
			}
		}


		private void _CloseButtonClicked(ButtonBase button)
		{
			AdClosed();
		}

		private void _AdClicked(ButtonBase button)
		{
			AdClicked ();
		}

		//called by ui system
		bool IBackKeyHandler.OnBackKeyPressed()
		{
			_closeBtn.Click();
			return true;
		}

		public void Dispose()
		{
			if (_adImage != null)
			{
				_adImage.Picture.Dispose();
				// Detaching removes the image from the window, and nulling the field makes a
				// second Dispose do nothing.
				_adImage.Parent = null;
				_adImage = null;
			}
		}

		#region IGuiMenu

		Window[][] IGuiMenu.GuiMenuItems
		{
			get
			{
				return new[]
				{
					new []
					{
						_adBtn
					}
				};
			}
		}

		Window IGuiMenuBase.GuiMenuItem
		{
			get { return _adBtn; }
		}

		#endregion
	}
}
