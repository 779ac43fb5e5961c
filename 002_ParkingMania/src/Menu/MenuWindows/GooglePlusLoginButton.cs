/*
 * Shows a Google Play Games sign-in control that switches between a login button, an optional
 * logout button and an animated dots label while sign-in is in progress. It is built only when
 * LeaderboardService uses Google Games and the service is available; otherwise it is hidden at
 * size 1 by 1. _OnAuthenticationChanged drives the view and is called once at construction, on
 * each AuthenticationChanged event and right after a login click. Dispose unsubscribes the handler
 * and stops any dots timer.
 */
using System;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.Leaderboards;
using Ixrivan.Engine.Services.Schedule;
using Ixrivan.Engine;
using Engine = Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
	public sealed class GooglePlusLoginButton : Engine.Gui.Window, IDisposable
	{
		public GooglePlusLoginButton(bool isLogoutButtonEnabled, ButtonShape shape)
		{
			Name = "GooglePlusLoginButton";
			if (LeaderboardService.Instance.IsGoogleGames && Services.ServicesAvailability.IsGoogleGamesAvailable)
			{
				_loginButton = _CreateLoginButton(shape);
				AddChild(_loginButton);
				Size = _loginButton.Size;

				if (isLogoutButtonEnabled)
				{
					_logoutButton = _CreateLogoutButton(shape);
					AddChild(_logoutButton);
				}

				_dotsLabel	= new Engine.Gui.Element.Label(FONT, "...");
				_dotsLabel.Color = Color.Black;
				_dotsLabel.SetPosition(_loginButton.CenterX, _loginButton.CenterY, WindowHAlign.Center, WindowVAlign.Center);
				AddChild(_dotsLabel);
				_HideDotsLabel();

				LeaderboardService.Instance.AuthenticationChanged += _OnAuthenticationChanged;
				_OnAuthenticationChanged();
			}
			else
			{
				IsVisible = false;
				Size = new Vector2(1f, 1f);
			}
		}

		private Engine.Gui.Element.Button _CreateLoginButton(ButtonShape shape)
		{
			Engine.Gui.Element.Button btn;
			switch (shape) {
				case ButtonShape.Square:
					btn = new SmallButton("g+LoginBtn", "menu/icon_google");
					break;

				case ButtonShape.RectangleShort:
					btn = new Engine.Gui.Element.Button("menu/but_google", "menu/but_google", "loginButton");
					break;

				default:
					btn	= new Engine.Gui.Element.Button("menu/btn_g+signin", "menu/btn_g+signin_press", "Sign in", FONT, "loginButton");
					btn.TextSize = new Vector2(btn.Width-64f, 0f);
					// The caption comes from GE.LocalizationService.GetAndroidTranslation using
					// the given resource number, with "Sign in" passed alongside it. The result is
					// set as text that is not localized again.
					btn.TextDontLocalize = GE.LocalizationService.GetAndroidTranslation(2131034179, "Sign in");
					btn.TextPosition = new Vector2(30f, 0f);
					break;
			}
			btn.Clicked += _OnLoginButtonClicked;

			return btn;
		}

		private Engine.Gui.Element.Button _CreateLogoutButton(ButtonShape shape)
		{
			Engine.Gui.Element.Button btn;
			switch (shape) {
				case ButtonShape.Square:
					btn = new SmallButton("g+LogoutBtn", "menu/icon_google");
					break;

				default:
					// Requires _loginButton to exist already. The clone shares its look and size,
					// gets new text only for the long shape, and starts hidden.
					btn = _loginButton.Clone() as Engine.Gui.Element.Button;
					if (shape == ButtonShape.RectangleLong) {
						btn.Text = "Sign out";
					}
					btn.Hide();
					break;
			}
			btn.Clicked += _OnLogoutButtonClicked;

			return btn;
		}

		public void Dispose()
		{
			LeaderboardService.Instance.AuthenticationChanged -= _OnAuthenticationChanged;

			if (_timer != null) {
				_timer.Terminate();
			}
		}

		private void ShowWindow(Engine.Gui.Window window)
		{
			if (window != null) {
				window.Show();
			}
		}

		private void HideWindow(Engine.Gui.Window window)
		{
			if (window != null) {
				window.Hide();
			}
		}

		private void _OnAuthenticationChanged()
		{
			// InLoginFlow is checked first, so the dots take priority over the authentication
			// state. Otherwise an unauthenticated user sees the login button and an authenticated
			// user sees the logout button.
			if (LeaderboardService.Instance.InLoginFlow) {
				HideWindow(_loginButton);
				HideWindow(_logoutButton);	// It can be null
				_ShowDotsLabel();
			}
			else if (!LeaderboardService.Instance.IsAuthenticated) {
				ShowWindow(_loginButton);
				HideWindow(_logoutButton);	// It can be null
				_HideDotsLabel();
			}
			else {
				HideWindow(_loginButton);
				ShowWindow(_logoutButton);	// It can be null
				_HideDotsLabel();
			}
		}

		private void _ShowDotsLabel()
		{
			if (!_dotsLabel.IsVisible) {
				// Ticks about three times a second. The entry is kept in _timer so that
				// _HideDotsLabel or Dispose can terminate it.
				_timer = Engine.GE.SchedulerService.CallEachForever(TimeSpan.FromSeconds(0.333), _UpdateDotsLabel);
				_dotsLabel.Show();
			}
		}

		private void _HideDotsLabel()
		{
			if (_dotsLabel.IsVisible) {
				if (_timer != null) {
					_timer.Terminate();
					_timer = null;
				}
				_dotsLabel.Hide();
			}
		}

		private void _OnLoginButtonClicked(Engine.Gui.Window window)
		{
			// The view is refreshed right after sign-in starts, so the dots can appear without
			// waiting for an AuthenticationChanged event.
			LeaderboardService.Instance.BeginUserInitiatedSignIn();
			_OnAuthenticationChanged();
		}

		private void _OnLogoutButtonClicked(Engine.Gui.Window window)
		{
			LeaderboardService.Instance.SignOut();
		}

		private void _UpdateDotsLabel()
		{
			// Cycles through one, two and three dots. The count persists across hides, so a new
			// animation resumes from the last count.
			_dotsNum ++;
			if (_dotsNum > 3) {
				_dotsNum = 1;
			}
			_dotsLabel.Text = new string('.', _dotsNum);
		}

		public enum ButtonShape
		{
			Square,
			RectangleShort,
			RectangleLong,
		}

		private string FONT = "supafont_25.fnt";

		private Engine.Gui.Element.Button	_loginButton;
		private Engine.Gui.Element.Button	_logoutButton;
		private Engine.Gui.Element.Label	_dotsLabel;
		private int							_dotsNum;
		private ScheduleEntry 				_timer;
	}
}
