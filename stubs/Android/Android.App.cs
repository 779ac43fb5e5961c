// Stand-in for Mono.Android's Android.App (Activity, Application, AlarmManager, PendingIntent,
// NotificationManager, AlertDialog, Instrumentation, [Activity]): no Android host here. Alarms and
// notifications are kept in lists that can be inspected (AlarmManager.Pending,
// NotificationManager.Posted); Instrumentation lets a host make the lifecycle calls Android makes;
// the activities of other apps end at once, canceled (StartActivityForResult).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;
using Android.Views;

namespace Android.App
{
	public enum Result
	{
		Canceled = 0,
		FirstUser = 1,
		Ok = -1,
	}

	public enum AlarmType
	{
		ElapsedRealtime = 3,
	}

	[Flags]
	public enum PendingIntentFlags
	{
		UpdateCurrent = 0x08000000,
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public bool MainLauncher { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public ConfigChanges ConfigurationChanges { get; set; }
		public LaunchMode LaunchMode { get; set; }
	}

	/// <summary>The one application object of the process.</summary>
	public class Application : Context
	{
		internal static readonly Application Instance = new Application();
	}

	public class Activity : Context
	{
		Intent _intent;

		public Application Application
		{
			get { return Application.Instance; }
		}

		/// <summary>The intent that started the activity; a launcher's MAIN/LAUNCHER intent unless set.</summary>
		public Intent Intent
		{
			get
			{
				if (_intent == null)
					_intent = new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher);
				return _intent;
			}
			set { _intent = value; }
		}

		public bool IsFinishing { get; private set; }

		/// <summary>The only activity of its task here.</summary>
		public bool IsTaskRoot
		{
			get { return true; }
		}

		public virtual IWindowManager WindowManager
		{
			get { return Android.Views.DeviceWindowManager.Instance; }
		}

		/// <summary>The view last given to SetContentView.</summary>
		public View ContentView { get; private set; }

		public virtual void SetContentView(View view)
		{
			ContentView = view;
		}

		/// <summary>Marks the activity finishing; the host sees IsFinishing and ends it (OnPause..OnDestroy).</summary>
		public virtual void Finish()
		{
			IsFinishing = true;
			Log.Info("ActivityManager", "finish " + GetType().FullName);
		}

		/// <summary>Runs the action now on the UI thread (the game's), else posts it there.</summary>
		public void RunOnUiThread(Action action)
		{
			if (Microsoft.Xna.Framework.AndroidGameView.IsOnUiThread)
				action();
			else
				Microsoft.Xna.Framework.AndroidGameView.Post(action);
		}

		/// <summary>
		/// Starts the intent's activity for a result. Other apps' activities (a store's purchase
		/// screen, a sign-in screen) are not on this device: each ends at once, as when the user backs
		/// out of it, and its result, Canceled with no data, comes back to OnActivityResult on the UI
		/// thread.
		/// </summary>
		public virtual void StartActivityForResult(Intent intent, int requestCode)
		{
			Log.Info("ActivityManager", "START " + intent + " for result " + requestCode + ": not on this device, canceled");
			Microsoft.Xna.Framework.AndroidGameView.Post(() => OnActivityResult(requestCode, Result.Canceled, null));
		}

		public virtual bool DispatchKeyEvent(KeyEvent e)
		{
			return false;
		}

		public virtual bool DispatchGenericMotionEvent(MotionEvent ev)
		{
			return false;
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnSaveInstanceState(Bundle outState)
		{
		}

		protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data)
		{
		}

		internal void PerformCreate(Bundle bundle) { OnCreate(bundle); }
		internal void PerformStart() { OnStart(); }
		internal void PerformRestart() { OnRestart(); }
		internal void PerformResume() { OnResume(); }
		internal void PerformPause() { OnPause(); }
		internal void PerformStop() { OnStop(); }
		internal void PerformDestroy() { OnDestroy(); }
		internal void PerformSaveInstanceState(Bundle bundle) { OnSaveInstanceState(bundle); }
		internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) { OnActivityResult(requestCode, resultCode, data); }
	}

	/// <summary>Makes the lifecycle calls the system makes on an activity (as android.app.Instrumentation does).</summary>
	public class Instrumentation : Java.Lang.Object
	{
		public void CallActivityOnCreate(Activity activity, Bundle icicle) { activity.PerformCreate(icicle); }
		public void CallActivityOnStart(Activity activity) { activity.PerformStart(); }
		public void CallActivityOnRestart(Activity activity) { activity.PerformRestart(); }
		public void CallActivityOnResume(Activity activity) { activity.PerformResume(); }
		public void CallActivityOnPause(Activity activity) { activity.PerformPause(); }
		public void CallActivityOnStop(Activity activity) { activity.PerformStop(); }
		public void CallActivityOnDestroy(Activity activity) { activity.PerformDestroy(); }
		public void CallActivityOnSaveInstanceState(Activity activity, Bundle outState) { activity.PerformSaveInstanceState(outState); }
		public void CallActivityOnActivityResult(Activity activity, int requestCode, Result resultCode, Intent data) { activity.PerformActivityResult(requestCode, resultCode, data); }
	}

	/// <summary>
	/// A token for an intent to be delivered later. As on Android, asking again with the same kind,
	/// request code and an intent equal by FilterEquals gives back the same token (UpdateCurrent
	/// replaces its extras). Send() delivers it: a broadcast goes to a new instance of the intent's
	/// receiver class, an activity intent to Context.StartActivity.
	/// </summary>
	public sealed class PendingIntent : Java.Lang.Object
	{
		enum Kind { Broadcast, Activity }

		static readonly List<PendingIntent> _tokens = new List<PendingIntent>();

		readonly Kind _kind;
		readonly Context _context;

		PendingIntent(Kind kind, Context context, int requestCode, Intent intent)
		{
			_kind = kind;
			_context = context;
			RequestCode = requestCode;
			Intent = intent;
		}

		public int RequestCode { get; }

		/// <summary>The intent to deliver (with the extras of the latest UpdateCurrent).</summary>
		public Intent Intent { get; }

		public bool IsBroadcast
		{
			get { return _kind == Kind.Broadcast; }
		}

		public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return _Get(Kind.Broadcast, context, requestCode, intent, flags);
		}

		internal static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			return _Get(Kind.Activity, context, requestCode, intent, flags);
		}

		static PendingIntent _Get(Kind kind, Context context, int requestCode, Intent intent, PendingIntentFlags flags)
		{
			lock (_tokens)
			{
				var existing = _tokens.FirstOrDefault(p => p._kind == kind && p.RequestCode == requestCode && p.Intent.FilterEquals(intent));
				if (existing != null)
				{
					if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
						existing.Intent.ReplaceExtras(intent);
					return existing;
				}
				var copy = new Intent(context, intent.Component) { Action = intent.Action, Data = intent.Data };
				copy.ReplaceExtras(intent);
				var token = new PendingIntent(kind, context, requestCode, copy);
				_tokens.Add(token);
				return token;
			}
		}

		public void Send()
		{
			if (_kind == Kind.Activity)
			{
				_context.StartActivity(Intent);
				return;
			}
			if (Intent.Component == null || !typeof(BroadcastReceiver).IsAssignableFrom(Intent.Component))
				return;
			var receiver = (BroadcastReceiver)Activator.CreateInstance(Intent.Component, true);
			receiver.OnReceive(_context, Intent);
		}

		public override string ToString()
		{
			return "PendingIntent{" + _kind + " #" + RequestCode + " " + Intent + "}";
		}
	}

	/// <summary>Keeps the alarms set and not cancelled in <see cref="Pending"/>; it never fires them
	/// (a host or a test may Send() a due one's Operation and Cancel it).</summary>
	public class AlarmManager : Java.Lang.Object
	{
		public sealed class Alarm
		{
			internal Alarm(AlarmType type, long triggerAtMillis, PendingIntent operation)
			{
				Type = type;
				TriggerAtMillis = triggerAtMillis;
				Operation = operation;
			}

			public AlarmType Type { get; }

			/// <summary>When it is due, on the clock of its type (SystemClock.ElapsedRealtime for ElapsedRealtime).</summary>
			public long TriggerAtMillis { get; }

			public PendingIntent Operation { get; }
		}

		static readonly List<Alarm> _pending = new List<Alarm>();

		/// <summary>A snapshot of the alarms pending in this process, in the order they were set.</summary>
		public static IReadOnlyList<Alarm> Pending
		{
			get
			{
				lock (_pending)
					return _pending.ToArray();
			}
		}

		/// <summary>Setting an alarm for a PendingIntent that already has one replaces it, as on Android.</summary>
		public virtual void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
		{
			lock (_pending)
			{
				_pending.RemoveAll(a => a.Operation == operation);
				_pending.Add(new Alarm(type, triggerAtMillis, operation));
			}
			Log.Debug("AlarmManager", "set " + type + " at " + triggerAtMillis + " " + operation);
		}

		public virtual void Cancel(PendingIntent operation)
		{
			lock (_pending)
				_pending.RemoveAll(a => a.Operation == operation);
		}
	}

	/// <summary>A built notification: what NotificationCompat.Builder was given.</summary>
	public class Notification : Java.Lang.Object
	{
		public int SmallIcon { get; internal set; }
		public string ContentTitle { get; internal set; }
		public string ContentText { get; internal set; }
		public string TickerText { get; internal set; }
		public bool AutoCancel { get; internal set; }
		public PendingIntent ContentIntent { get; internal set; }

		public override string ToString()
		{
			return "Notification{title=" + ContentTitle + " text=" + ContentText + "}";
		}
	}

	/// <summary>Shows nothing: keeps the posted notifications by id in <see cref="Posted"/> and logs them.</summary>
	public class NotificationManager : Java.Lang.Object
	{
		static readonly Dictionary<int, Notification> _posted = new Dictionary<int, Notification>();

		/// <summary>A snapshot of the notifications shown, by id (a new one with the same id replaces the old).</summary>
		public static IReadOnlyDictionary<int, Notification> Posted
		{
			get
			{
				lock (_posted)
					return new Dictionary<int, Notification>(_posted);
			}
		}

		public virtual void Notify(int id, Notification notification)
		{
			lock (_posted)
				_posted[id] = notification;
			Log.Info("NotificationManager", "notify #" + id + " " + notification);
		}
	}

	/// <summary>A dialog that no one sees: Show() writes it to the log; its buttons are never clicked.</summary>
	public class AlertDialog : Java.Lang.Object
	{
		AlertDialog()
		{
		}

		public class Builder : Java.Lang.Object
		{
			string _title;
			string _message;
			readonly List<string> _buttons = new List<string>();

			public Builder(Context context)
			{
			}

			public virtual Builder SetTitle(string title)
			{
				_title = title;
				return this;
			}

			public virtual Builder SetMessage(string message)
			{
				_message = message;
				return this;
			}

			public virtual Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				_buttons.Add(text);
				return this;
			}

			public virtual Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
			{
				_buttons.Add(text);
				return this;
			}

			public virtual AlertDialog Show()
			{
				Log.Info("AlertDialog", "show \"" + _title + "\": " + _message + " [" + string.Join(" | ", _buttons) + "]");
				return new AlertDialog();
			}
		}
	}
}
