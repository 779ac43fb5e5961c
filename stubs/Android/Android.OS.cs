// Stand-in for Mono.Android's Android.OS (Build, Bundle, Handler, Message, SystemClock, Vibrator):
// no Android host here; answers are what a device would give.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using Android.Util;

namespace Android.OS
{
	public enum BuildVersionCodes
	{
		JellyBean = 16,
		Kitkat = 19,
	}

	public static class Build
	{
		/// <summary>The device's model name.</summary>
		public static string Model
		{
			get { return "Desktop " + Environment.OSVersion.Platform; }
		}

		/// <summary>Not available to apps, as on Android 8 and later.</summary>
		public static string Serial
		{
			get { return "unknown"; }
		}

		public static class VERSION
		{
			/// <summary>The API level of the stand-in: KitKat (19), above every level the code tests.</summary>
			public static BuildVersionCodes SdkInt
			{
				get { return BuildVersionCodes.Kitkat; }
			}
		}
	}

	/// <summary>Named values carried by intents and saved state.</summary>
	public sealed class Bundle : Java.Lang.Object
	{
		readonly Dictionary<string, object> _values = new Dictionary<string, object>();

		public Bundle()
		{
		}

		public Bundle(Bundle b)
		{
			if (b != null)
				PutAll(b);
		}

		public void PutAll(Bundle bundle)
		{
			foreach (var pair in bundle._values)
				_values[pair.Key] = pair.Value;
		}

		public void PutInt(string key, int value)
		{
			_values[key] = value;
		}

		public void PutString(string key, string value)
		{
			_values[key] = value;
		}

		public string GetString(string key)
		{
			object value;
			return _values.TryGetValue(key, out value) ? value as string : null;
		}

		public override string ToString()
		{
			var parts = new List<string>();
			foreach (var pair in _values)
				parts.Add(pair.Key + "=" + pair.Value);
			return "Bundle[{" + string.Join(", ", parts) + "}]";
		}
	}

	public class Message : Java.Lang.Object
	{
		public int What { get; set; }
	}

	/// <summary>
	/// Message handling without a Looper: Post and SendEmptyMessage run at once on the caller's
	/// thread; a delayed message runs from a timer after its delay (one at a time per handler)
	/// unless RemoveMessages drops it first.
	/// </summary>
	public class Handler : Java.Lang.Object
	{
		readonly object _lock = new object();
		readonly List<KeyValuePair<int, Timer>> _delayed = new List<KeyValuePair<int, Timer>>();

		public Handler()
		{
		}

		public virtual void HandleMessage(Message msg)
		{
		}

		public bool Post(Java.Lang.IRunnable r)
		{
			lock (_lock)
				r.Run();
			return true;
		}

		public bool SendEmptyMessage(int what)
		{
			lock (_lock)
				HandleMessage(new Message { What = what });
			return true;
		}

		public bool SendEmptyMessageDelayed(int what, long delayMillis)
		{
			lock (_lock)
			{
				Timer timer = null;
				timer = new Timer(_ =>
				{
					lock (_lock)
					{
						int index = _delayed.FindIndex(p => p.Value == timer);
						if (index < 0)
							return;
						_delayed.RemoveAt(index);
						timer.Dispose();
						HandleMessage(new Message { What = what });
					}
				});
				_delayed.Add(new KeyValuePair<int, Timer>(what, timer));
				timer.Change(Math.Max(0, delayMillis), Timeout.Infinite);
			}
			return true;
		}

		public void RemoveMessages(int what)
		{
			lock (_lock)
			{
				foreach (var pair in _delayed.FindAll(p => p.Key == what))
					pair.Value.Dispose();
				_delayed.RemoveAll(p => p.Key == what);
			}
		}
	}

	public static class SystemClock
	{
		/// <summary>Milliseconds on the monotonic clock (since boot on Linux), which keeps counting in sleep.</summary>
		public static long ElapsedRealtime()
		{
			return (long)(Stopwatch.GetTimestamp() * 1000.0 / Stopwatch.Frequency);
		}
	}

	/// <summary>The device has a vibrator; each Vibrate is recorded in <see cref="Vibrations"/> and logged.</summary>
	public class Vibrator : Java.Lang.Object
	{
		static readonly List<long> _vibrations = new List<long>();

		public virtual bool HasVibrator
		{
			get { return true; }
		}

		/// <summary>The durations, in milliseconds, of every vibration asked for in this process.</summary>
		public static IReadOnlyList<long> Vibrations
		{
			get
			{
				lock (_vibrations)
					return _vibrations.ToArray();
			}
		}

		public virtual void Vibrate(long milliseconds)
		{
			lock (_vibrations)
				_vibrations.Add(milliseconds);
			Log.Debug("Vibrator", "vibrate " + milliseconds + " ms");
		}
	}
}
