// Stand-in for MonoGame-Android's Android-only types (AndroidGameActivity, its game view,
// AndroidGameWindow, IResumeManager): no Android host here. The activity publishes itself as
// Game.Activity when created, raises the static Paused/Resumed events and opens the game view on
// its game: the device's touch screen, Back key and UI thread (see AndroidGameView). A key the
// activity passes on reaches the game's keyboard state as on MonoGame-Android, where the focused
// game view takes it; DesktopGL's window is not an AndroidGameWindow, so that type exists for the
// code to compile against.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;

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
			AndroidGameView.Open(this);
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

		/// <summary>The keys DesktopGL's Keyboard reads as pressed: one list, which its window fills.</summary>
		internal static List<Keys> PressedKeys
		{
			get { return (List<Keys>)typeof(Keyboard).GetField("_keys", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null); }
		}

		/// <summary>
		/// The game view has the focus: as its OnKeyDown/OnKeyUp do on MonoGame-Android, the Back key
		/// is held down in the keyboard state (as Keys.Back) from its Down event to its Up event.
		/// Call it on the game's thread.
		/// </summary>
		public override bool DispatchKeyEvent(KeyEvent e)
		{
			if (e.KeyCode != Keycode.Back)
				return base.DispatchKeyEvent(e);
			var keys = PressedKeys;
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

	/// <summary>
	/// Stands for MonoGame-Android's game view and for the activity's UI thread, which here is the
	/// thread that runs the game. From the game's first frame on it is one of the game's components
	/// and, in each update before the others: runs what was posted to the UI thread, in order; makes
	/// the mouse's left button one finger on the phone's touch screen (press, move while held,
	/// release, at the window's pixels, through the window's touch panel, which it made a connected
	/// one-finger screen); and makes the Escape key the phone's Back key, a key event (Down, then Up)
	/// dispatched to the activity. The phone has no Escape key: the game does not see it.
	/// </summary>
	internal sealed class AndroidGameView : GameComponent
	{
		static readonly List<Action> Posted = new List<Action>();

		/// <summary>
		/// The pointer as the window's own events leave it (SDL_GetMouseState: buttons, and the
		/// position in the window's pixels). DesktopGL's Mouse reads the screen-wide pointer, which an
		/// X server need not refresh while a button is held.
		/// </summary>
		static readonly Delegate WindowMouseState = (Delegate)typeof(Game).Assembly.GetType("Sdl+Mouse").GetField("GetState").GetValue(null);

		/// <summary>TouchPanelState.AddEvent(id, state, position): a touch as the device reports it.</summary>
		static readonly MethodInfo AddTouchEvent = typeof(TouchPanelState).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);
		static int _uiThread;

		readonly AndroidGameActivity _activity;
		bool _fingerDown;
		Vector2 _finger;
		bool _backDown;

		AndroidGameView(Game game, AndroidGameActivity activity) : base(game)
		{
			_activity = activity;
			UpdateOrder = int.MinValue;
		}

		internal static bool IsOnUiThread
		{
			get { return Thread.CurrentThread.ManagedThreadId == _uiThread; }
		}

		/// <summary>Runs <paramref name="action"/> on the UI thread, at the start of the next update.</summary>
		internal static void Post(Action action)
		{
			lock (Posted)
				Posted.Add(action);
		}

		/// <summary>
		/// Opens the view on the game that <paramref name="activity"/> creates next, after that game's
		/// first frame (MonoGame runs its UI-thread queue once a frame). Call it on the game's thread.
		/// </summary>
		internal static void Open(AndroidGameActivity activity)
		{
			_uiThread = Thread.CurrentThread.ManagedThreadId;
			// What was posted for an activity before this one is not for this one.
			lock (Posted)
				Posted.Clear();
			var queue = typeof(Game).Assembly.GetType("Microsoft.Xna.Framework.Threading").GetMethod("OnUIThread", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(Action) }, null);
			queue.Invoke(null, new object[] { (Action)(() => {
				var game = (Game)typeof(Game).GetProperty("Instance", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
				if (game == null)
					return;
				var touchPanel = TouchPanel.GetState(game.Window);
				var capabilities = typeof(TouchPanelState).GetField("Capabilities", BindingFlags.NonPublic | BindingFlags.Instance);
				object screen = capabilities.GetValue(touchPanel);
				foreach (var field in new[] { "initialized", "isConnected" })
					typeof(TouchPanelCapabilities).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, true);
				typeof(TouchPanelCapabilities).GetField("maximumTouchCount", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(screen, 1);
				capabilities.SetValue(touchPanel, screen);
				var view = new AndroidGameView(game, activity);
				game.Window.KeyDown += view._OnKeyDown;
				game.Window.KeyUp += view._OnKeyUp;
				game.Components.Add(view);
			}) });
		}

		public override void Update(GameTime gameTime)
		{
			Action[] due;
			lock (Posted)
			{
				due = Posted.ToArray();
				Posted.Clear();
			}
			foreach (var action in due)
				action();

			var mouse = new object[] { 0, 0 };
			bool pressed = (Convert.ToInt32(WindowMouseState.DynamicInvoke(mouse)) & 1) != 0;
			int x = (int)mouse[0], y = (int)mouse[1];
			var bounds = Game.Window.ClientBounds;
			var position = new Vector2(x, y);
			if (pressed)
			{
				if (!_fingerDown && x >= 0 && y >= 0 && x < bounds.Width && y < bounds.Height)
					_Touch(TouchLocationState.Pressed, position);
				else if (_fingerDown && position != _finger)
					_Touch(TouchLocationState.Moved, position);
			}
			else if (_fingerDown)
			{
				_Touch(TouchLocationState.Released, position);
			}
		}

		void _Touch(TouchLocationState state, Vector2 position)
		{
			_fingerDown = state != TouchLocationState.Released;
			_finger = position;
			AddTouchEvent.Invoke(TouchPanel.GetState(Game.Window), new object[] { 1, state, position });
		}

		void _OnKeyDown(object sender, InputKeyEventArgs e)
		{
			if (e.Key != Keys.Escape)
				return;
			AndroidGameActivity.PressedKeys.Remove(Keys.Escape);
			if (!_backDown)
			{
				_backDown = true;
				_activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Down, Keycode.Back));
			}
		}

		void _OnKeyUp(object sender, InputKeyEventArgs e)
		{
			if (e.Key != Keys.Escape || !_backDown)
				return;
			_backDown = false;
			_activity.DispatchKeyEvent(new KeyEvent(KeyEventActions.Up, Keycode.Back));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				Game.Window.KeyDown -= _OnKeyDown;
				Game.Window.KeyUp -= _OnKeyUp;
			}
			base.Dispose(disposing);
		}
	}
}
