// Stand-in for Mono.Android's Android.Widget.Toast: nothing is drawn; a toast is written to the console.
using Android.Content;
using Android.Util;

namespace Android.Widget
{
	public enum ToastLength
	{
		Short = 0,
		Long = 1,
	}

	public class Toast : Java.Lang.Object
	{
		readonly string _text;

		Toast(string text)
		{
			_text = text;
		}

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast(text);
		}

		public virtual void Show()
		{
			Log.Info("Toast", _text);
		}
	}
}
