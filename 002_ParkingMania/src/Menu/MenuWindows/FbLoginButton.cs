/*
 * Shows a Facebook sign-in control that switches between a login button, an optional logout button
 * and an animated dots label while a login is pending. The constructor builds the children,
 * subscribes to the FacebookService events and calls _OnFbSessionStateChanged once, so the first
 * view matches the current session. A login click opens a modal FbLoginWindow, and that window's
 * own login button sets a waiting flag that keeps the dots showing until LoginCompleted arrives.
 * When Facebook is unavailable, the control is hidden and sized 1 by 1.
 */
using System;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.Facebook;
using Ixrivan.Engine.Services.Schedule;
using Engine = Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
	public sealed class FbLoginButton : Engine.Gui.Window, IDisposable
	{
		public FbLoginButton(bool isLogoutButtonEnabled, ButtonShape shape)
		{
			Name = "FbLoginButton";
			if (Services.ServicesAvailability.IsFacebookAvailable)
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
				// _HideDotsLabel acts only when the label is visible, so this call leaves the
				// label hidden with no timer running.
				_HideDotsLabel();

				FacebookService.Instance.SessionStateChanged += _OnFbSessionStateChanged;
				FacebookService.Instance.LoginCompleted += _OnFbLoginCompleted;
				_OnFbSessionStateChanged();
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
					btn = new SmallButton("fbLoginBtn", "menu/icon_facebook");
					break;

				case ButtonShape.RectangleShort:
					btn = new Engine.Gui.Element.Button("menu/but_facebook", "menu/but_facebook", "loginButton");
					break;

				default:
					btn	= new Engine.Gui.Element.Button("menu/btn_fbsignin", "menu/btn_fbsignin_press", "Sign in", FONT, "loginButton");
					btn.TextSize = new Vector2(btn.Width-64f, 0f);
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
					btn = new SmallButton("fbLogoutBtn", "menu/icon_facebook");
					break;

				default:
					// This must run after _loginButton has been assigned in the constructor. The
					// clone gives the logout button the same look and size. Only the long shape
					// gets new text, and the clone starts hidden.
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
			FacebookService.Instance.SessionStateChanged -= _OnFbSessionStateChanged;
			FacebookService.Instance.LoginCompleted -= _OnFbLoginCompleted;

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

		private void _OnFbLoginCompleted()
		{
			if (_isWaitingForLoginCompletion) {
				_isWaitingForLoginCompletion = false;
				_OnFbSessionStateChanged();
			}
		}

		private void _OnFbSessionStateChanged()
		{
			// Waiting for login completion takes priority over an open session. For example, if
			// the session opens while _isWaitingForLoginCompletion is true, the dots stay until
			// _OnFbLoginCompleted clears the flag and calls this method again.
			if (!_isWaitingForLoginCompletion && FacebookService.Instance.IsSessionOpen) {
				HideWindow(_loginButton);
				ShowWindow(_logoutButton);	// It can be null
				_HideDotsLabel();
			} else if (_isWaitingForLoginCompletion || FacebookService.Instance.IsSessionOpening) {
				HideWindow(_loginButton);
				HideWindow(_logoutButton);
				_ShowDotsLabel();
			} else {
				ShowWindow(_loginButton);
				HideWindow(_logoutButton);	// It can be null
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
			// Only one login window exists at a time. The WindowClosed handler hides the modal and
			// clears the field, so the next click creates a fresh window.
			if (_fbLoginWindow == null) {
				_fbLoginWindow = new FbLoginWindow();
				_fbLoginWindow.LoginButtonClicked += _FbLoginWindow_OnLoginButtonClicked;
				_fbLoginWindow.WindowClosed += (w) => { Engine.GE.UiSystem.HideModal(_fbLoginWindow); _fbLoginWindow = null; };
				Engine.GE.UiSystem.ShowModal(_fbLoginWindow, false);
			}
		}

		private void _FbLoginWindow_OnLoginButtonClicked()
		{
			// The flag is set and the view refreshed before the login call, so the dots appear at
			// once and session events during the login keep them shown.
			_isWaitingForLoginCompletion = true;
			_OnFbSessionStateChanged();
			FacebookService.Instance.LoginWithReadThenPublishPermissions("", "publish_actions");
		}

		private void _OnLogoutButtonClicked(Engine.Gui.Window window)
		{
			FacebookService.Instance.Logout(false);
		}

		private void _UpdateDotsLabel()
		{
			// Cycles the label through one, two and three dots. The count is not reset on hide, so
			// a new animation resumes from the last count.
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

		private bool						_isWaitingForLoginCompletion;
		private Engine.Gui.Element.Button	_loginButton;
		private Engine.Gui.Element.Button	_logoutButton;
		private Engine.Gui.Element.Label	_dotsLabel;
		private FbLoginWindow				_fbLoginWindow;
		private int							_dotsNum;
		private ScheduleEntry 				_timer;
	}
}
