// Stand-in for Mono.Android's Android.Content (Context, Intent, BroadcastReceiver, ContentResolver,
// DialogClickEventArgs): no Android host here. A Context answers from one process-wide "device":
// the assets beside the program, the system services of this stand-in, this app's package.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Hardware.Input;
using Android.OS;
using Android.Util;

namespace Android.Content
{
	public abstract class Context : Java.Lang.Object
	{
		public const string AlarmService = "alarm";
		public const string InputService = "input";
		public const string NotificationService = "notification";
		public const string VibratorService = "vibrator";

		/// <summary>The application id the game's own constants use (intent extras are prefixed with it).</summary>
		public const string DefaultPackageName = "com.zalrizo.parkingmania";

		static readonly object _servicesLock = new object();
		static readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();
		static ContentResolver _contentResolver;
		static PackageManager _packageManager;

		public virtual string PackageName
		{
			get { return DefaultPackageName; }
		}

		public virtual Context ApplicationContext
		{
			get { return Application.Instance; }
		}

		public virtual AssetManager Assets
		{
			get { return AssetManager.Instance; }
		}

		public virtual Resources Resources
		{
			get { return Resources.System; }
		}

		public virtual ContentResolver ContentResolver
		{
			get { return _contentResolver ?? (_contentResolver = new ContentResolver()); }
		}

		public virtual PackageManager PackageManager
		{
			get { return _packageManager ?? (_packageManager = new AppPackageManager()); }
		}

		/// <summary>The app holds every permission it declares (VIBRATE among them).</summary>
		public virtual Permission CheckCallingOrSelfPermission(string permission)
		{
			return Permission.Granted;
		}

		/// <summary>One instance per service name for the whole process, as on a device.</summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			lock (_servicesLock)
			{
				Java.Lang.Object service;
				if (_services.TryGetValue(name ?? "", out service))
					return service;
				switch (name)
				{
					case AlarmService: service = new AlarmManager(); break;
					case NotificationService: service = new NotificationManager(); break;
					case VibratorService: service = new Vibrator(); break;
					case InputService: service = new InputManager(); break;
					default: return null;
				}
				_services[name] = service;
				return service;
			}
		}

		public string GetText(int resId)
		{
			return Resources.GetString(resId);
		}

		/// <summary>No other app can be started here: the request is written to the log.</summary>
		public virtual void StartActivity(Intent intent)
		{
			Log.Info("ActivityManager", "START " + intent);
		}
	}

	/// <summary>Receives broadcasts; PendingIntent.Send delivers them here.</summary>
	public abstract class BroadcastReceiver : Java.Lang.Object
	{
		public abstract void OnReceive(Context context, Intent intent);
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class BroadcastReceiverAttribute : Attribute
	{
	}

	public class ContentResolver : Java.Lang.Object
	{
	}

	public class DialogClickEventArgs : EventArgs
	{
	}

	/// <summary>An action, an optional data URI, categories, an optional target component (a managed
	/// type here) and extras.</summary>
	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string CategoryLauncher = "android.intent.category.LAUNCHER";

		readonly HashSet<string> _categories = new HashSet<string>();
		Bundle _extras;

		public Intent()
		{
		}

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			Component = type;
		}

		public virtual string Action { get; set; }

		public virtual Android.Net.Uri Data { get; set; }

		/// <summary>The class the intent is addressed to (an activity or a receiver), or null.</summary>
		public Type Component { get; }

		/// <summary>A copy of the extras, or null when there are none (as getExtras does).</summary>
		public virtual Bundle Extras
		{
			get { return _extras == null ? null : new Bundle(_extras); }
		}

		public virtual Intent AddCategory(string category)
		{
			_categories.Add(category);
			return this;
		}

		public virtual bool HasCategory(string category)
		{
			return _categories.Contains(category);
		}

		public virtual Intent PutExtra(string name, string value)
		{
			(_extras ?? (_extras = new Bundle())).PutString(name, value);
			return this;
		}

		public virtual Intent PutExtras(Bundle extras)
		{
			if (extras != null)
				(_extras ?? (_extras = new Bundle())).PutAll(extras);
			return this;
		}

		public virtual string GetStringExtra(string name)
		{
			return _extras == null ? null : _extras.GetString(name);
		}

		/// <summary>Equal for intent resolution: action, data, component and categories (extras ignored).</summary>
		public bool FilterEquals(Intent other)
		{
			if (other == null)
				return false;
			return Action == other.Action
				&& Equals(Data == null ? null : Data.ToString(), other.Data == null ? null : other.Data.ToString())
				&& Component == other.Component
				&& _categories.SetEquals(other._categories);
		}

		internal void ReplaceExtras(Intent from)
		{
			_extras = from._extras == null ? null : new Bundle(from._extras);
		}

		public override string ToString()
		{
			var parts = new List<string>();
			if (Action != null) parts.Add("act=" + Action);
			if (_categories.Count != 0) parts.Add("cat=[" + string.Join(",", _categories) + "]");
			if (Data != null) parts.Add("dat=" + Data);
			if (Component != null) parts.Add("cmp=" + Component.FullName);
			if (_extras != null) parts.Add("(has extras)");
			return "Intent { " + string.Join(" ", parts) + " }";
		}
	}
}
