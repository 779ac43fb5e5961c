// Stand-in for the Android launcher and activity manager: starts the MainLauncher activity and makes
// the lifecycle calls Android makes. As on MonoGame-Android, the game loop runs on a thread of its own
// and the lifecycle calls come from the UI thread (here the program's main thread).
// DesktopGL's Game.Run, called from MainActivity.OnCreate, returns only when the game exits, so:
//   game thread: OnCreate (runs the game until it exits)
//   UI thread:   OnStart, OnResume once the game is created;
//                OnPause, OnStop, OnDestroy when the activity finishes (the game then exits) or
//                when the game exits (the activity then finishes).
using System;
using System.Threading;
using Android.App;
using Microsoft.Xna.Framework;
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

			var activity = new MainActivity();
			var instrumentation = new Instrumentation();
			Exception failure = null;

			var gameThread = new Thread(() => {
				try {
					instrumentation.CallActivityOnCreate(activity, null);
				} catch (Exception e) {
					failure = e;
				}
			});
			gameThread.Name = "GameThread";
			gameThread.Start();

			while (ParkingManiaGame.Instance == null && gameThread.IsAlive)
				Thread.Sleep(10);
			if (gameThread.IsAlive) {
				instrumentation.CallActivityOnStart(activity);
				instrumentation.CallActivityOnResume(activity);
			}

			while (gameThread.IsAlive && !activity.IsFinishing)
				Thread.Sleep(50);

			if (!activity.IsFinishing)
				activity.Finish();
			instrumentation.CallActivityOnPause(activity);
			instrumentation.CallActivityOnStop(activity);
			instrumentation.CallActivityOnDestroy(activity);

			// A finished activity takes its game with it.
			if (gameThread.IsAlive)
				ParkingManiaGame.Instance.Exit();
			gameThread.Join();
			if (failure != null) {
				Console.Error.WriteLine(failure);
				return 1;
			}
			return 0;
		}
	}
}
