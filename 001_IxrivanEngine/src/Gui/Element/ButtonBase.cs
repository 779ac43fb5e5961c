/*
 * Turns raw touches into button behaviour. A press captures the touch and marks the button
 * pressed. Moves keep the pressed look only while the finger stays within a padded hit area. A
 * release inside that area raises Clicked. Subclasses redraw through OnButtonStateChanged, which
 * runs whenever State actually changes, and only the window holding the capture reacts to moves
 * and releases.
 */
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Input;
using Microsoft.Xna.Framework;
using System;
using System.Diagnostics;
using Ixrivan.Engine.Services.Render2D;

namespace Ixrivan.Engine.Gui.Element
{
	public abstract class ButtonBase : Window
	{
		static ButtonBase() {
		}

		/// <summary>
		/// Shared by every button; a press plays it only when it is set and that button's
		/// HasToPlaySound is true.
		/// </summary>
		public static string SoundName = null;

		/// <summary>
		/// The empty delegates let these events be raised without null checks.
		/// </summary>
		public event System.Action<ButtonBase> Clicked = delegate { };
		public event System.Action<ButtonBase> Pressed = delegate { };
		public event TouchEventHandler Moved = delegate { };
		public event System.Action<ButtonBase> Released = delegate { };

		public bool HasToPlaySound = true;

		protected ButtonBase() {
		}

		protected ButtonBase(string name) : base(name) {
		}

		protected virtual void OnButtonStateChanged() {
		}

		/// <summary>
		/// Assigning an equal value does nothing, so OnButtonStateChanged runs only on real
		/// changes.
		/// </summary>
		public ButtonState State {
			get {
				return _buttonState;
			}
			protected set {
				if (_buttonState == value)
					return;
				_buttonState = value;
				OnButtonStateChanged();
			}
		}

		/// <summary>
		/// The base call raises TouchEvent before any button handling.
		/// </summary>
		protected internal override void OnTouchEvent(Touch touch) {
			base.OnTouchEvent(touch);

			if (touch.State == TouchState.Pressed) {
				State = ButtonState.Pressed;
				touch.IsHandled = true;
				touch.CaptureSource = this;
				Pressed.Invoke(this);
				if (!String.IsNullOrEmpty(SoundName) && HasToPlaySound)
					SoundService.Instance.PlaySound(SoundName, false);
			} else if (touch.State == TouchState.Moved) {
				if (touch.CaptureSource != this)
					return;
				// Sliding off the padded area shows Normal and sliding back shows Pressed again,
				// while the capture is kept.
				bool pointIsInside = _IsPointInside(touch.Position);
				State = pointIsInside ? ButtonState.Pressed : ButtonState.Normal;
				touch.IsHandled = true;
				Moved.Invoke(this, touch);
			} else if (touch.State == TouchState.Released) {
				if (touch.CaptureSource != this)
					return;
				// A click also requires the button and all its ancestors to be visible.
				bool pointIsInside = _IsPointInside(touch.Position) && IsVisible;
				ReleaseTouch(touch, pointIsInside);
				touch.IsHandled = true;
			} else {
				Trace.Assert(false);
			}
		}

		/// <summary>
		/// Raises Clicked only when visible and enabled, with no state change, Released event,
		/// sound or log.
		/// </summary>
		public void Click() {
			if (!IsVisible || !IsEnabled)
				return;
			Clicked(this);
		}

		/// <summary>
		/// Adds a 20-unit margin on every side. For Width 100, local X from -20 up to just under
		/// 120 counts as inside, because Right is exclusive and Width + 40 is truncated to int.
		/// </summary>
		protected bool _IsPointInside(Vector2 worldLocation)
		{
			var pt = GetLocalPoint(worldLocation);
			var pickingBounds = new Rectangle(-20, -20, (int) (Width + 40), (int) (Height + 40));
			return pt.X >= pickingBounds.X && pt.X < pickingBounds.Right &&
			       pt.Y >= pickingBounds.Y && pt.Y < pickingBounds.Bottom;
		}

		/// <summary>
		/// Base ReleaseTouch raises TouchEvent with a Released state but does not call
		/// OnTouchEvent, so it does not re-enter this handler. It also clears the capture, which is
		/// why it runs last.
		/// </summary>
		public override void ReleaseTouch(Touch touch, bool isInside) {
			State = ButtonState.Normal;
			if (isInside) {
				LoggingService.GetLogger<UiSystem>().Log(String.Format("{0}, Clicked '{1}', child of '{2}'", GetType().Name, Name, (Parent != null ? Parent.Name : "null")));
				Clicked(this);
			}
			Released.Invoke(this);
			base.ReleaseTouch(touch, isInside);
		}

		protected ButtonState _buttonState;
	}
}
