/*
 * Button-based full-screen overlay with an 80%-opaque black rectangle, a fixed wait message and a
 * dots label below it. Showing it resets the animation and subscribes Update to the shared
 * UpdateService. Hiding unsubscribes, so frames advance the dots only between Shown and Hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services;
using UpdateService = ParkingMania.Services.UpdateService;

namespace ParkingMania.Menu.MenuWindows
{
	class InAppUIBlockerWindow : Button
	{
		const double ANIM_TIME_MS = 500;
		private Label _text;
		private Label _dots;
		private List<string> _loadingSymbols;
		private double _timeSpanMs;
		private int _index;

		public InAppUIBlockerWindow() : base("InAppUIBlockerWindow")
		{
			_loadingSymbols = new List<string>();
			_loadingSymbols.Add(".");
			_loadingSymbols.Add("..");
			_loadingSymbols.Add("...");
			_index = 0;

			Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight);

			Position = new Vector2(0, 0);

			UiRectangle rect = new UiRectangle("rect");
			rect.Size = Size;
			rect.Alpha = 0.8f;
			rect.Color = new Color(0, 0, 0);
			AddChild(rect);

			_text = new Label("supafont_23.fnt", "Please wait while we communicate with the store");
			_text.SetPosition(Width / 2f, Height / 2f, WindowHAlign.MIDDLE, WindowVAlign.MIDDLE);
			_text.SetTextAlignment(HorizontalAlignment.MIDDLE, VerticalAlignment.MIDDLE);
			AddChild(_text);

			_dots = new Label("supafont_23.fnt", _loadingSymbols[_index]);
			_dots.SetTextAlignment(HorizontalAlignment.MIDDLE, VerticalAlignment.MIDDLE);
			// The dots are centred half a text height below the message's bottom edge.
			_dots.SetPosition(Width / 2f, _text.Bottom + _text.Height / 2f, WindowHAlign.MIDDLE, WindowVAlign.MIDDLE);
			AddChild(_dots);

			// The window starts hidden; InAppUIBlocker shows it as a modal.
			IsVisible = false;
			_timeSpanMs = 0;

			Shown += OnShow;
			Hidden += OnHide;
		}

		private void OnShow(Window window)
		{
			_index = 0;
			_timeSpanMs = 0;
			UpdateService.Instance.Updated += Update;
		}

		private void OnHide(Window window)
		{
			UpdateService.Instance.Updated -= Update;
		}

		public void Update(GameTime gameTime)
		{
			_timeSpanMs += gameTime.ElapsedGameTime.TotalMilliseconds;
			// Frame times accumulate until they pass 500 ms. Then the next symbol is shown and the
			// total restarts from zero, dropping the excess. With 16 ms frames, 31 frames give 496
			// ms and nothing changes, while the 32nd gives 512 ms and advances.
			if (_timeSpanMs > ANIM_TIME_MS)
			{
				_timeSpanMs = 0;
				_index++;
				// After "..." the index wraps back to ".", so the sequence repeats ".", "..",
				// "...".
				if (_index == _loadingSymbols.Count)
				{
					_index = 0;
				}
				_dots.Text = _loadingSymbols[_index];
			}
		}
	} 
}
