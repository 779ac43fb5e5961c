// Stand-in for the Facebook SDK binding's Xamarin.Facebook.AppEvents.AppEventsLogger: no network
// here; each event is written to the log.
using Android.Content;
using Android.OS;
using Android.Util;

namespace Xamarin.Facebook.AppEvents
{
	public class AppEventsLogger : Java.Lang.Object
	{
		AppEventsLogger()
		{
		}

		public static AppEventsLogger NewLogger(Context context)
		{
			return new AppEventsLogger();
		}

		public virtual void LogEvent(string eventName, Bundle parameters)
		{
			Log.Debug("AppEventsLogger", "event " + eventName + " " + parameters);
		}
	}
}
