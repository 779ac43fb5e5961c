/*
 * Declares the listener interface with the Java names and signatures of its four callbacks, plus
 * an invoker that lets managed code call a listener implemented only in Java. When a Java listener
 * with no managed peer is requested, the runtime builds an IListenerInvoker around it. The
 * invoker's constructor checks the object's class and keeps a global reference to its actual
 * class, and each interface method resolves its ID against that class and makes a virtual JNI
 * call. In the other direction, the static connectors and n_ callbacks let Java call into a
 * managed IListener implementation.
 */
using System;
using System.Text;

using Android.Runtime;

namespace BelnoVex.Android {
	public partial class FacebookSDK {

		// Metadata.xml XPath interface reference: path="/api/package[@name='BelnoVex.Android']/interface[@name='FacebookSDK.Listener']"
		[global::Android.Runtime.Register ("BelnoVex/Android/FacebookSDK$Listener", "", "BelnoVex.Android.FacebookSDK/IListenerInvoker")]
		public interface IListener : IJavaObject, IDisposable {

			/// <summary>
			/// The third Register argument names the connector and the type and assembly that
			/// contain it, so the runtime can find the native callback for this Java method.
			/// </summary>
			[global::Android.Runtime.Register ("onFeedDialogFinished", "(Z)V", "GetOnFeedDialogFinished_ZHandler:BelnoVex.Android.FacebookSDK/IListenerInvoker, BelnoVex.Android")]
			void OnFeedDialogFinished (bool p0);

			[global::Android.Runtime.Register ("onFriendsSelected", "(ILjava/lang/String;)V", "GetOnFriendsSelected_ILjava_lang_String_Handler:BelnoVex.Android.FacebookSDK/IListenerInvoker, BelnoVex.Android")]
			void OnFriendsSelected (int p0, string p1);

			[global::Android.Runtime.Register ("onRequestsDialogFinished", "(Z)V", "GetOnRequestsDialogFinished_ZHandler:BelnoVex.Android.FacebookSDK/IListenerInvoker, BelnoVex.Android")]
			void OnRequestsDialogFinished (bool p0);

			[global::Android.Runtime.Register ("onSessionStateChanged", "()V", "GetOnSessionStateChangedHandler:BelnoVex.Android.FacebookSDK/IListenerInvoker, BelnoVex.Android")]
			void OnSessionStateChanged ();

		}

		// Metadata.xml XPath interface reference: path="/api/package[@name='BelnoVex.Android']/interface[@name='FacebookSDK.Listener']"
		[Register ("BelnoVex/Android/FacebookSDK$Listener", DoNotGenerateAcw=true)]
		internal class IListenerInvoker : global::Java.Lang.Object, global::BelnoVex.Android.FacebookSDK.IListener {

			/// <summary>
			/// Resolved once when the type is initialised and used only by Validate to check that a
			/// handle implements the interface.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("BelnoVex/Android/FacebookSDK$Listener");

			/// <summary>
			/// Global reference to the wrapped object's own class. It must outlive any single JNI
			/// call, which is why a local reference is not kept.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer for handle, reusing an existing one when there is one;
			/// transfer decides who owns the reference.
			/// </summary>
			public static global::BelnoVex.Android.FacebookSDK.IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK.IListener> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the base constructor call, so a handle whose object does not implement
			/// the Java interface throws InvalidCastException before the base class takes it over.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "BelnoVex.Android.FacebookSDK.Listener"));
				return handle;
			}

			/// <summary>
			/// The global class reference is deleted once and the field is zeroed, so a second
			/// Dispose sees zero and skips the delete. The base Dispose then releases the object
			/// handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			public IListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				// GetObjectClass returns a local reference; it is promoted to a global one, and
				// the local reference is freed.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Returns the wrapped object's own class rather than the interface class.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (global::BelnoVex.Android.FacebookSDK.IListenerInvoker); }
			}

			static Delegate cb_onFeedDialogFinished_Z;
#pragma warning disable 0169
			/// <summary>
			/// Used when a managed class implements IListener: Java's calls on that object land in
			/// n_OnFeedDialogFinished_Z, which finds the managed object and calls its method.
			/// </summary>
			static Delegate GetOnFeedDialogFinished_ZHandler ()
			{
				if (cb_onFeedDialogFinished_Z == null)
					cb_onFeedDialogFinished_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_OnFeedDialogFinished_Z);
				return cb_onFeedDialogFinished_Z;
			}

			static void n_OnFeedDialogFinished_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				global::BelnoVex.Android.FacebookSDK.IListener __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnFeedDialogFinished (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Method IDs are per instance because class_ref can differ between wrapped objects of
			/// different classes.
			/// </summary>
			IntPtr id_onFeedDialogFinished_Z;
			public unsafe void OnFeedDialogFinished (bool p0)
			{
				if (id_onFeedDialogFinished_Z == IntPtr.Zero)
					id_onFeedDialogFinished_Z = JNIEnv.GetMethodID (class_ref, "onFeedDialogFinished", "(Z)V");
				// Always a virtual call, so the wrapped object's own Java implementation runs.
				JNIEnv.CallVoidMethod (Handle, id_onFeedDialogFinished_Z, new JValue (p0));
			}

			static Delegate cb_onFriendsSelected_ILjava_lang_String_;
#pragma warning disable 0169
			static Delegate GetOnFriendsSelected_ILjava_lang_String_Handler ()
			{
				if (cb_onFriendsSelected_ILjava_lang_String_ == null)
					cb_onFriendsSelected_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, IntPtr>) n_OnFriendsSelected_ILjava_lang_String_);
				return cb_onFriendsSelected_ILjava_lang_String_;
			}

			/// <summary>
			/// The int arrives unchanged; only the string is converted, and it stays owned by the
			/// Java caller.
			/// </summary>
			static void n_OnFriendsSelected_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, int p0, IntPtr native_p1)
			{
				global::BelnoVex.Android.FacebookSDK.IListener __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnFriendsSelected (p0, p1);
			}
#pragma warning restore 0169

			IntPtr id_onFriendsSelected_ILjava_lang_String_;
			public unsafe void OnFriendsSelected (int p0, string p1)
			{
				if (id_onFriendsSelected_ILjava_lang_String_ == IntPtr.Zero)
					id_onFriendsSelected_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onFriendsSelected", "(ILjava/lang/String;)V");
				// The string becomes a Java local reference only for the duration of the call and
				// is deleted right after it.
				IntPtr native_p1 = JNIEnv.NewString (p1);
				JNIEnv.CallVoidMethod (Handle, id_onFriendsSelected_ILjava_lang_String_, new JValue (p0), new JValue (native_p1));
				JNIEnv.DeleteLocalRef (native_p1);
			}

			static Delegate cb_onRequestsDialogFinished_Z;
#pragma warning disable 0169
			static Delegate GetOnRequestsDialogFinished_ZHandler ()
			{
				if (cb_onRequestsDialogFinished_Z == null)
					cb_onRequestsDialogFinished_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_OnRequestsDialogFinished_Z);
				return cb_onRequestsDialogFinished_Z;
			}

			/// <summary>
			/// Java's boolean arrives as a C# bool and is passed on directly.
			/// </summary>
			static void n_OnRequestsDialogFinished_Z (IntPtr jnienv, IntPtr native__this, bool p0)
			{
				global::BelnoVex.Android.FacebookSDK.IListener __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnRequestsDialogFinished (p0);
			}
#pragma warning restore 0169

			IntPtr id_onRequestsDialogFinished_Z;
			public unsafe void OnRequestsDialogFinished (bool p0)
			{
				// Resolved lazily on first call; until then the field is zero.
				if (id_onRequestsDialogFinished_Z == IntPtr.Zero)
					id_onRequestsDialogFinished_Z = JNIEnv.GetMethodID (class_ref, "onRequestsDialogFinished", "(Z)V");
				JNIEnv.CallVoidMethod (Handle, id_onRequestsDialogFinished_Z, new JValue (p0));
			}

			static Delegate cb_onSessionStateChanged;
#pragma warning disable 0169
			static Delegate GetOnSessionStateChangedHandler ()
			{
				if (cb_onSessionStateChanged == null)
					cb_onSessionStateChanged = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnSessionStateChanged);
				return cb_onSessionStateChanged;
			}

			/// <summary>
			/// No arguments besides the handles, so only the managed listener lookup is needed.
			/// </summary>
			static void n_OnSessionStateChanged (IntPtr jnienv, IntPtr native__this)
			{
				global::BelnoVex.Android.FacebookSDK.IListener __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnSessionStateChanged ();
			}
#pragma warning restore 0169

			IntPtr id_onSessionStateChanged;
			public unsafe void OnSessionStateChanged ()
			{
				if (id_onSessionStateChanged == IntPtr.Zero)
					id_onSessionStateChanged = JNIEnv.GetMethodID (class_ref, "onSessionStateChanged", "()V");
				// No arguments, so no references are created or freed.
				JNIEnv.CallVoidMethod (Handle, id_onSessionStateChanged);
			}

		}
	}
}
