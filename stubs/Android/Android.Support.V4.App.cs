// Stand-in for the Android Support Library's Android.Support.V4.App (FragmentActivity,
// NotificationCompat.Builder, TaskStackBuilder): no Android host here.
using System.Collections.Generic;
using Android.App;
using Android.Content;

namespace Android.Support.V4.App
{
	public class FragmentActivity : Activity
	{
	}

	public class NotificationCompat : Java.Lang.Object
	{
		public class Builder : Java.Lang.Object
		{
			readonly Notification _notification = new Notification();

			public Builder(Context context)
			{
			}

			public virtual Builder SetSmallIcon(int icon)
			{
				_notification.SmallIcon = icon;
				return this;
			}

			public virtual Builder SetContentTitle(string title)
			{
				_notification.ContentTitle = title;
				return this;
			}

			public virtual Builder SetContentText(string text)
			{
				_notification.ContentText = text;
				return this;
			}

			public virtual Builder SetTicker(string tickerText)
			{
				_notification.TickerText = tickerText;
				return this;
			}

			public virtual Builder SetAutoCancel(bool autoCancel)
			{
				_notification.AutoCancel = autoCancel;
				return this;
			}

			public virtual Builder SetContentIntent(PendingIntent intent)
			{
				_notification.ContentIntent = intent;
				return this;
			}

			public virtual Notification Build()
			{
				return new Notification
				{
					SmallIcon = _notification.SmallIcon,
					ContentTitle = _notification.ContentTitle,
					ContentText = _notification.ContentText,
					TickerText = _notification.TickerText,
					AutoCancel = _notification.AutoCancel,
					ContentIntent = _notification.ContentIntent,
				};
			}
		}
	}

	/// <summary>Builds the back stack for an activity opened from a notification; the pending intent
	/// it gives starts the last intent added.</summary>
	public sealed class TaskStackBuilder : Java.Lang.Object
	{
		readonly Context _context;
		readonly List<Intent> _intents = new List<Intent>();

		TaskStackBuilder(Context context)
		{
			_context = context;
		}

		public static TaskStackBuilder Create(Context context)
		{
			return new TaskStackBuilder(context);
		}

		/// <summary>The activities here declare no parent: nothing is added.</summary>
		public TaskStackBuilder AddParentStack(Java.Lang.Class sourceActivityClass)
		{
			return this;
		}

		public TaskStackBuilder AddNextIntent(Intent nextIntent)
		{
			_intents.Add(nextIntent);
			return this;
		}

		public PendingIntent GetPendingIntent(int requestCode, int flags)
		{
			// With no intent added this stub gives null, where the Support Library's
			// TaskStackBuilder throws an IllegalStateException.
			if (_intents.Count == 0)
				return null;
			// The library's pending intent starts every intent added, as a back stack; this stub
			// starts only the last one.
			return PendingIntent.GetActivity(_context, requestCode, _intents[_intents.Count - 1], (PendingIntentFlags)flags);
		}
	}
}
