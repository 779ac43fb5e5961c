using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input.Touch;
using ParkingMania;
using ParkingMania.Model;
using ParkingMania.States;
using ParkingMania.Services;
using Path = System.IO.Path;
using Xunit;

namespace ParkingMania.Tests.Game
{
	/// <summary>
	/// Starts the program as the launcher does (ParkingMania.Launcher.Program.Main, which runs
	/// MainActivity and its game), with its save kept from the game before or started afresh, and runs test steps
	/// on the game thread between two updates. MonoGame keeps to the thread of its first game, so every
	/// start in the test process runs on one main thread.
	/// </summary>
	public sealed class GameHost : IDisposable
	{
		static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(60);

		readonly ConcurrentQueue<Action> _steps = new ConcurrentQueue<Action>();
		readonly StringWriter _console = new StringWriter();
		Task _launcher;
		static readonly TaskScheduler MainThread = new MainThreadScheduler();
		TextWriter _stdout, _stderr;
		int _exitCode = -1;

		public GameHost() : this(Guid.NewGuid().ToString("N"))
		{
		}

		/// <param name="dataHome">The game's data: see <see cref="UseDataHome"/>.</param>
		public GameHost(string dataHome)
		{
			UseDataHome(dataHome);
			DataHome = dataHome;
			Start();
		}

		static readonly string StorageRoot = Path.Combine(Path.GetTempPath(), "parkingmania-tests-" + Environment.ProcessId);
		static string _dataHome;

		/// <summary>
		/// Names the data of the games that follow: the same name as before keeps the save (the next
		/// game is a restart); another name empties the game's storage, so a save written now is the
		/// only one the next game finds. .NET keeps the isolated storage root of its first use in the
		/// process, so the storage is one for the whole test run (in a folder of its own, where the
		/// first use comes after this).
		/// </summary>
		public static void UseDataHome(string dataHome)
		{
			if (dataHome == _dataHome)
				return;
			if (_dataHome == null) {
				Directory.CreateDirectory(StorageRoot);
				Environment.SetEnvironmentVariable("XDG_DATA_HOME", StorageRoot);
			}
			_Clear(Ixrivan.Engine.Tools.FileStorage.RAMStorage, "");
			_dataHome = dataHome;
		}

		static void _Clear(IsolatedStorageFile storage, string folder)
		{
			foreach (var file in storage.GetFileNames(Path.Combine(folder, "*")))
				storage.DeleteFile(Path.Combine(folder, file));
			foreach (var subfolder in storage.GetDirectoryNames(Path.Combine(folder, "*"))) {
				_Clear(storage, Path.Combine(folder, subfolder));
				storage.DeleteDirectory(Path.Combine(folder, subfolder));
			}
		}

		public string DataHome { get; }

		public ParkingManiaGame Game { get { return ParkingManiaGame.Instance; } }

		/// <summary>What the program wrote to the console so far.</summary>
		public string Output { get { lock (_console) return _console.ToString(); } }

		void Start()
		{
			_stdout = Console.Out;
			_stderr = Console.Error;
			Console.SetOut(new TeeWriter(_stdout, _console));
			Console.SetError(new TeeWriter(_stderr, _console));
			var previous = UpdateService.Instance;
			_launcher = new Task(() => _exitCode = ParkingMania.Launcher.Program.Main(new string[0]), TaskCreationOptions.HideScheduler);
			_launcher.Start(MainThread);

			var deadline = DateTime.UtcNow + DefaultTimeout;
			while (UpdateService.Instance == previous || UpdateService.Instance == null) {
				Assert.True(!_launcher.IsCompleted && DateTime.UtcNow < deadline, "the game was not created\n" + Output);
				Thread.Sleep(10);
			}
			UpdateService.Instance.Updated += _RunSteps;
		}

		/// <summary>Runs the steps queued before this update; one queued meanwhile waits for the next.</summary>
		void _RunSteps(GameTime gameTime)
		{
			Action step;
			for (int count = _steps.Count; count > 0 && _steps.TryDequeue(out step); count--)
				step();
		}

		/// <summary>Runs <paramref name="step"/> on the game thread and returns its result.</summary>
		public T Run<T>(Func<T> step)
		{
			T result = default(T);
			Exception error = null;
			using (var done = new ManualResetEventSlim()) {
				_steps.Enqueue(() => {
					try { result = step(); }
					catch (Exception e) { error = e; }
					finally { done.Set(); }
				});
				while (!done.Wait(100)) {
					CheckAlive();
				}
			}
			if (error != null)
				throw new Exception("step failed on the game thread", error);
			return result;
		}

		public void Run(Action step)
		{
			Run(() => { step(); return true; });
		}

		/// <summary>Waits until <paramref name="condition"/>, checked on the game thread once an update, holds.</summary>
		public void WaitUntil(Func<bool> condition, string what, TimeSpan? timeout = null)
		{
			var deadline = DateTime.UtcNow + (timeout ?? DefaultTimeout);
			while (!Run(condition)) {
				Assert.True(DateTime.UtcNow < deadline, "timed out waiting until " + what + "\n" + Output);
			}
		}

		/// <summary>Waits until the menu controller runs with the main menu shown.</summary>
		public void WaitForMainMenu()
		{
			WaitUntil(() => GE.ControllerService.CurrentController == Game.MenuController, "the menu controller runs");
			WaitUntil(() => GE.UiSystem.CurrentRoot.FindChild("mainMenu")?.IsVisible == true, "the main menu shows");
		}

		/// <summary>The level the game controller plays (no public path leads to it).</summary>
		public LevelModel Level
		{
			get { return (LevelModel)typeof(GameController).GetField("_levelModel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.GameController); }
		}

		/// <summary><paramref name="window"/> and every window below it.</summary>
		public static IEnumerable<Window> All(Window window)
		{
			yield return window;
			foreach (var child in window.Children)
				foreach (var w in All(child))
					yield return w;
		}

		/// <summary>Whether <paramref name="window"/> and every window above it are visible.</summary>
		public static bool Shown(Window window)
		{
			for (; window != null; window = window.Parent)
				if (!window.IsVisible)
					return false;
			return true;
		}

		static readonly MethodInfo AddTouchEvent = typeof(TouchPanelState).GetMethod("AddEvent", BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(int), typeof(TouchLocationState), typeof(Vector2) }, null);

		/// <summary>
		/// A finger's tap at the centre of <paramref name="window"/> where it shows on the screen, as the
		/// touch screen reports it (MonoGame's touch panel, in the window's pixels), so the touch goes
		/// to whatever the engine finds there. The game takes the release in its next update.
		/// </summary>
		public void Tap(Window window)
		{
			var pixel = Run(() => window.GetWorldPoint(window.Size / 2) / GE.InputService.CoordinateSystemScale + GE.InputService.CoordinateSystemZeroPoint);
			var screen = Run(() => Game.Window.ClientBounds);
			Assert.True(pixel.X >= 0 && pixel.Y >= 0 && pixel.X < screen.Width && pixel.Y < screen.Height, window.Name + "'s centre " + pixel + " is on the screen");
			Run(() => AddTouchEvent.Invoke(TouchPanel.GetState(Game.Window), new object[] { 1, TouchLocationState.Pressed, pixel }));
			Frames(1);
			Run(() => AddTouchEvent.Invoke(TouchPanel.GetState(Game.Window), new object[] { 1, TouchLocationState.Released, pixel }));
		}

		/// <summary>Lets the game run for <paramref name="updates"/> updates.</summary>
		public void Frames(int updates)
		{
			for (int i = 0; i < updates; i++)
				Run(() => { });
		}

		void CheckAlive()
		{
			Assert.True(!_launcher.IsCompleted, "the program ended\n" + Output);
			Assert.DoesNotContain("Update() exception", Output);
		}

		/// <summary>Finishes the activity, as the quit dialog does, and waits for the program to end.</summary>
		public int Stop()
		{
			if (!_launcher.IsCompleted) {
				_steps.Enqueue(() => Microsoft.Xna.Framework.Game.Activity.Finish());
				Assert.True(_launcher.Wait(DefaultTimeout), "the program did not end\n" + Output);
			}
			return _exitCode;
		}

		public void Dispose()
		{
			try {
				Stop();
			}
			finally {
				Console.SetOut(_stdout);
				Console.SetError(_stderr);
			}
		}

		/// <summary>Runs its tasks one after another on one thread that lives as long as the process.</summary>
		sealed class MainThreadScheduler : TaskScheduler
		{
			readonly BlockingCollection<Task> _tasks = new BlockingCollection<Task>();

			public MainThreadScheduler()
			{
				var thread = new Thread(() => {
					foreach (var task in _tasks.GetConsumingEnumerable())
						TryExecuteTask(task);
				});
				thread.IsBackground = true;
				thread.Name = "Main";
				thread.Start();
			}

			protected override void QueueTask(Task task) { _tasks.Add(task); }

			protected override bool TryExecuteTaskInline(Task task, bool taskWasPreviouslyQueued) { return false; }

			protected override IEnumerable<Task> GetScheduledTasks() { return _tasks.ToArray(); }
		}

		sealed class TeeWriter : TextWriter
		{
			readonly TextWriter _a, _b;

			public TeeWriter(TextWriter a, TextWriter b) { _a = a; _b = b; }

			public override System.Text.Encoding Encoding { get { return _a.Encoding; } }

			public override void Write(char value)
			{
				_a.Write(value);
				lock (_b) _b.Write(value);
			}

			public override void Write(string value)
			{
				_a.Write(value);
				lock (_b) _b.Write(value);
			}
		}
	}
}
