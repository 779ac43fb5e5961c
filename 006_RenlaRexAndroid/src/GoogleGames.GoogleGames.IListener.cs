/*
 * Turns calls on the Java listener interface into .NET events. Each callback method reads its own
 * public handler field once and, if that field is set, calls the handler with the sender given to
 * the constructor and a new EventArgs object holding the callback's arguments. A callback with no
 * handler attached does nothing. The constructor first creates the Java peer object and then
 * finishes it, so the wrapper already holds the handle when the Java constructor body runs.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace RenlaRex.Android {

	public partial class GoogleGames {
		/// <java-name>
		///     mono/RenlaRex/Android/GoogleGames_ListenerImplementor
		/// </java-name>
		[global::Android.Runtime.Register ("mono/RenlaRex/Android/GoogleGames_ListenerImplementor")]
		internal sealed class IListenerImplementor : global::Java.Lang.Object, GoogleGames.IListener {
			public IListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/RenlaRex/Android/GoogleGames_ListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				// Base construction has only allocated the Java object; this step runs its
				// no-argument constructor on the handle that the wrapper now owns.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
			}


			/// <summary>
			/// Returns true only when all five handler fields are null. The trailing true only
			/// closes the chain of &amp;&amp; tests, so a handler field can be added without
			/// changing the line above it.
			/// </summary>
			internal static bool __IsEmpty (GoogleGames.IListenerImplementor value)
			{
				return 
					value.OnAchievementsLoadedHandler == null &&
					value.OnPlayerPhotoLoadedHandler == null &&
					value.OnScoresLoadedHandler == null &&
					value.OnSignInFailedHandler == null &&
					value.OnSignInSuccededHandler == null &&
					true;
			}


			/// <summary>
			/// Passed as the first argument of every handler call, so subscribers see this object
			/// as the sender and never see the implementor.
			/// </summary>
			object sender;
			/// <summary>
			/// Public fields rather than events: whoever builds the implementor assigns or combines
			/// delegates directly, and __IsEmpty reads them.
			/// </summary>
			public EventHandler<GoogleGames.AchievementsLoadedEventArgs> OnAchievementsLoadedHandler;
			public EventHandler<GoogleGames.PlayerPhotoLoadedEventArgs> OnPlayerPhotoLoadedHandler;
			public EventHandler<GoogleGames.ScoresLoadedEventArgs> OnScoresLoadedHandler;
			public EventHandler OnSignInFailedHandler;
			public EventHandler OnSignInSuccededHandler;

			public void OnAchievementsLoaded (global::System.Collections.Generic.IList<string> p0)
			{
				// The field is copied to a local first, so the null test and the call use the same
				// delegate even if the field is cleared between them.
				var __h = OnAchievementsLoadedHandler;
				if (__h != null)
					__h (sender, new GoogleGames.AchievementsLoadedEventArgs (p0));
			}

			public void OnPlayerPhotoLoaded (string p0, bool p1, global::Android.Graphics.Bitmap p2)
			{
				var __h = OnPlayerPhotoLoadedHandler;
				if (__h != null)
					__h (sender, new GoogleGames.PlayerPhotoLoadedEventArgs (p0, p1, p2));
			}

			public void OnScoresLoaded (string p0, global::System.Collections.Generic.IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long> p1)
			{
				var __h = OnScoresLoadedHandler;
				if (__h != null)
					__h (sender, new GoogleGames.ScoresLoadedEventArgs (p0, p1));
			}

			public void OnSignInFailed ()
			{
				var __h = OnSignInFailedHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			public void OnSignInSucceded ()
			{
				var __h = OnSignInSuccededHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}
		}
	}
}
