// Stand-in for the Android launcher and activity manager: starts the MainLauncher activity and makes
// the lifecycle calls Android makes. DesktopGL's Game.Run, called from MainActivity.OnCreate, returns
// only when the game exits, so OnCreate runs the game on the program's main thread and, as on
// MonoGame-Android where the game loop and the activity's lifecycle run apart, the other calls come
// from a thread of their own:
//   OnCreate                  runs the game until it exits;
//   OnStart, OnResume         once the game is created;
//   OnPause, OnStop           when the activity finishes (the game then exits), or when the game
//                             exits (the activity then finishes);
//   OnDestroy                 once OnCreate has returned.
// The device is MonoGame-Android's game view in stubs/Android: the mouse is the touch screen and
// Escape the Back key. The engine's InputService asks once, in the game's constructor, whether there
// is a touch screen, before any host can reach the game's window; the launcher gives it the answer
// a phone gives.
using System;
using System.Reflection;
using System.Threading;
using Android.App;
using Ixrivan.Engine;
using Ixrivan.Engine.Services.Input;
using ParkingMania;
using ParkingManiaAndroid;

namespace ParkingMania.Launcher
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			// The APK's assets are read relative to the application's folder.
			Environment.CurrentDirectory = AppContext.BaseDirectory;

			var previousGame = ParkingManiaGame.Instance;
			var activity = new MainActivity();
			var instrumentation = new Instrumentation();
			var onCreateReturned = false;

			var lifecycle = new Thread(() => {
				while (ParkingManiaGame.Instance == previousGame && !Volatile.Read(ref onCreateReturned))
					Thread.Sleep(10);
				activity.RunOnUiThread(() => typeof(InputService).GetField("_isTouchPanelConnected", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(GE.InputService, true));
				instrumentation.CallActivityOnStart(activity);
				instrumentation.CallActivityOnResume(activity);

				while (!activity.IsFinishing)
					Thread.Sleep(50);
				instrumentation.CallActivityOnPause(activity);
				instrumentation.CallActivityOnStop(activity);

				// A finished activity takes its game with it.
				if (!Volatile.Read(ref onCreateReturned))
					ParkingManiaGame.Instance.Exit();
			});
			lifecycle.Name = "ActivityLifecycle";
			lifecycle.Start();

			try {
				instrumentation.CallActivityOnCreate(activity, null);
				return 0;
			}
			catch (Exception e) {
				Console.Error.WriteLine(e);
				return 1;
			}
			finally {
				Volatile.Write(ref onCreateReturned, true);
				if (!activity.IsFinishing)
					activity.Finish();
				lifecycle.Join();
				instrumentation.CallActivityOnDestroy(activity);
			}
		}
	}
}
