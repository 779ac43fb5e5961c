// Stand-in for MonoGame-Android's Android-only types (AndroidGameActivity, AndroidGameWindow,
// IResumeManager): no Android host here. The activity publishes itself as Game.Activity when
// created and raises the static Paused/Resumed events; a key the activity passes on reaches the
// game's keyboard state as on MonoGame-Android, where the focused game view takes it; DesktopGL's
// window is not an AndroidGameWindow, so that type exists for the code to compile against.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Microsoft.Xna.Framework.Input;

namespace Microsoft.Xna.Framework
{
	/// <summary>Draws something while the game's graphics are being restored after a resume.</summary>
	public interface IResumeManager
	{
		void LoadContent();
		void Draw();
	}

	public class AndroidGameActivity : FragmentActivity
	{
		public static event EventHandler Paused;
		public static event EventHandler Resumed;

		protected override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			Game.Activity = this;
		}

		protected override void OnResume()
		{
			base.OnResume();
			var handler = Resumed;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		protected override void OnPause()
		{
			base.OnPause();
			var handler = Paused;
			if (handler != null)
				handler(this, EventArgs.Empty);
		}

		/// <summary>
		/// The game view has the focus: as its OnKeyDown/OnKeyUp do on MonoGame-Android, the Back key
		/// is held down in the keyboard state (as Keys.Back) from its Down event to its Up event.
		/// DesktopGL's Keyboard reads its pressed keys from one list, which this adds to and
		/// removes from; call it on the game's thread.
		/// </summary>
		public override bool DispatchKeyEvent(KeyEvent e)
		{
			if (e.KeyCode != Keycode.Back)
				return base.DispatchKeyEvent(e);
			var keys = (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			if (e.Action == KeyEventActions.Down && !keys.Contains(Keys.Back))
				keys.Add(Keys.Back);
			else if (e.Action == KeyEventActions.Up)
				keys.Remove(Keys.Back);
			return true;
		}
	}

	public abstract class AndroidGameWindow : GameWindow
	{
		public IResumeManager Resumer { get; private set; }

		public void SetResumer(IResumeManager resumer)
		{
			Resumer = resumer;
		}
	}
}
