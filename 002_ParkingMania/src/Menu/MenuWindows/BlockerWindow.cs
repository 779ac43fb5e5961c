/*
 * Full-screen modal with a half-transparent black backdrop, a full-size button and a centred,
 * localised, multiline message. When created with showDots, showing it starts a scheduler entry
 * that every third of a second appends one to three dots on a new line. Hiding or disposing
 * terminates that entry. Tapping or the back key closes the modal only after SetCloseOnTap has
 * been called.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;

namespace ParkingMania.Menu.MenuWindows
{
	public sealed class BlockerWindow : Window, IDisposable, Ixrivan.Engine.Gui.IGuiMenu, IBackKeyHandler
	{
		private Button _button;
		private Ixrivan.Engine.Services.Render2D.Nodes.ColorSprite _backSprite;
		private Label _textLabel;
		private string _text;

		private bool _showDots;
		private Ixrivan.Engine.Services.Schedule.ScheduleEntry _timer;
		private bool _closeOnTap;

		public BlockerWindow(string text, bool showDots = false)
		{
			Size = PlatformPreferences.MenuSize;
			_showDots = showDots;

			// background sprite
			_backSprite = new Ixrivan.Engine.Services.Render2D.Nodes.ColorSprite(Microsoft.Xna.Framework.Color.Black);
			_backSprite.Name = "_backSprite";
			_backSprite.Size = Size + new Microsoft.Xna.Framework.Vector2(2f, 2f);
			_backSprite.Alpha = 0.5f;
			AddRenderNode(_backSprite);

			_button = new Button() { Size = Size };
			AddChild(_button);
			_textLabel = new Label("supafont_32.fnt", "") { IsMultiline = true, Size = Size };
			_textLabel.SetTextAlignment(HorizontalAlignment.MIDDLE, VerticalAlignment.MIDDLE);
			_textLabel.SetPosition(Size / 2, WindowHAlign.MIDDLE, WindowVAlign.MIDDLE);
			AddChild(_textLabel);
			this.Text = text;
		}

		public void Dispose()
		{
			if (_timer != null) _timer.Terminate();
		}

		public string Text
		{
			set
			{
				// The field keeps the translation rather than the key, and _Update rebuilds the
				// dotted text from it.
				_text = GE.LocalizationService.GetTranslation(value);
				_textLabel.Text = _text;
			}
		}

		public void SetCloseOnTap()
		{
			// The guard keeps the handler from being subscribed twice.
			if (!_closeOnTap)
			{
				_closeOnTap = true;
				_button.Clicked += _OnClicked;
			}
		}

		void _OnClicked(Window window)
		{
			if (_closeOnTap)
				GE.UiSystem.HideModal(this);
		}

		bool IBackKeyHandler.OnBackKeyPressed()
		{
			_button.Click();
			return true;
		}

		#region Show & Hide

		public override void Show()
		{
			base.Show();
			if (_showDots)
			{
				// This first call makes the dots appear as soon as the window is shown, instead of
				// after the first 0.333 s interval.
				_Update();
				_timer = GE.SchedulerService.CallEachForever(TimeSpan.FromSeconds(0.333), _Update);
			}
		}

		public override void Hide()
		{
			base.Hide();
			if (_showDots) _timer.Terminate();
		}
		#endregion

		void _Update()
		{
			// Ticks while the window is detached or hidden leave both the counter and the text
			// unchanged.
			if (Parent == null || !IsVisible) return;

			_dotsNum++;
			// The counter cycles 1, 2, 3, 1. It starts at 0, so the first tick shows one dot, and
			// it is not reset between shows.
			if (_dotsNum > 3) _dotsNum = 1;
			var dots = new string('.', _dotsNum);
			_textLabel.Text = _text + '\n' + dots;

		}

		private int _dotsNum = 0;

		#region IGuiMenu implementation

		Window[][] IGuiMenu.GuiMenuItems
		{
			get
			{
				return new[] { 
					new [] { (Window)this._button } }; 
			}
		}

		Window IGuiMenuBase.GuiMenuItem
		{
			get { return this._button; }
		}

		#endregion

	}
}
