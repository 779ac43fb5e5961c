/*
 * Managed implementation of the listener interface that turns each Java callback into a call to a
 * .NET delegate. The constructor creates a matching Java object of the mono/... type, so Java code
 * can hold this listener and call it. Each callback wraps its arguments in the matching EventArgs
 * type and invokes its handler with the stored sender; when no handler is attached, the callback
 * does nothing.
 */
using System;

using Android.Runtime;

namespace BelnoVex.Android {
	public partial class FacebookSDK {

		// Metadata.xml XPath interface reference: path="/api/package[@name='BelnoVex.Android']/interface[@name='FacebookSDK.Listener']"
		[Register ("mono/BelnoVex/Android/FacebookSDK_ListenerImplementor")]
		internal sealed class IListenerImplementor : global::Java.Lang.Object, IListener {
			object sender;

			public IListenerImplementor (object sender) : base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/BelnoVex/Android/FacebookSDK_ListenerImplementor", "()V"),
				JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
			}

			public EventHandler<global::BelnoVex.Android.FacebookSDK.FeedDialogFinishedEventArgs> OnFeedDialogFinishedHandler;
			public EventHandler<global::BelnoVex.Android.FacebookSDK.FriendsSelectedEventArgs> OnFriendsSelectedHandler;
			public EventHandler<global::BelnoVex.Android.FacebookSDK.RequestsDialogFinishedEventArgs> OnRequestsDialogFinishedHandler;
			public EventHandler OnSessionStateChangedHandler;

			public void OnFeedDialogFinished (bool p0)
			{
				// Reading the handler into a local first means a handler removed on another thread
				// between the null check and the call cannot cause a NullReferenceException.
				var __h = OnFeedDialogFinishedHandler;
				if (__h != null)
					__h (sender, new global::BelnoVex.Android.FacebookSDK.FeedDialogFinishedEventArgs (p0));
			}

			public void OnFriendsSelected (int p0, string p1)
			{
				var __h = OnFriendsSelectedHandler;
				if (__h != null)
					__h (sender, new global::BelnoVex.Android.FacebookSDK.FriendsSelectedEventArgs (p0, p1));
			}

			public void OnRequestsDialogFinished (bool p0)
			{
				var __h = OnRequestsDialogFinishedHandler;
				if (__h != null)
					__h (sender, new global::BelnoVex.Android.FacebookSDK.RequestsDialogFinishedEventArgs (p0));
			}

			public void OnSessionStateChanged ()
			{
				var __h = OnSessionStateChangedHandler;
				// This callback has no values to carry, so it passes a new, empty EventArgs.
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			/// <summary>
			/// Returns true only when all four handler fields are null, meaning no callback would
			/// reach any subscriber.
			/// </summary>
			internal static bool __IsEmpty (IListenerImplementor value)
			{
				return
					value.OnFeedDialogFinishedHandler == null &&
					value.OnFriendsSelectedHandler == null &&
					value.OnRequestsDialogFinishedHandler == null &&
					value.OnSessionStateChangedHandler == null;
			}
		}
	}
}
