// Stand-in for MonoGame-Android's Android-only types (AndroidGameActivity, AndroidGameWindow,
// IResumeManager): no Android host here. The activity publishes itself as Game.Activity when
// created and raises the static Paused/Resumed events; DesktopGL's window is not an
// AndroidGameWindow, so that type exists for the code to compile against.
using System;
using Android.OS;
using Android.Support.V4.App;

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
