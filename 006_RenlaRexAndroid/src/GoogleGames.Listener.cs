/*
 * Wraps a Java object that implements the listener interface so .NET code can call it, and lets
 * Java call .NET objects that implement the same interface. Calls going out look up a method ID
 * once per invoker, convert the arguments to JNI values and local references, call the Java method
 * on the wrapped handle, and delete those local references in a finally block. Calls coming in
 * arrive through static n_ methods, reached by the delegates that the Register attributes on the
 * interface name. Each one finds the .NET object behind the handle and passes it converted
 * arguments. Three EventArgs classes carry callback arguments as read-only properties.
 */
using System;
using System.Collections.Generic;
using Android.Runtime;
using Java.Interop;

namespace RenlaRex.Android {

	public partial class GoogleGames {

		/// <java-name>
		///     RenlaRex/Android/GoogleGames$Listener
		/// </java-name>
		[global::Android.Runtime.Register ("RenlaRex/Android/GoogleGames$Listener", DoNotGenerateAcw=true)]
		internal class IListenerInvoker : global::Java.Lang.Object, RenlaRex.Android.GoogleGames.IListener {
			/// <summary>
			/// Looked up once when the type initializes and used only by Validate for its
			/// instance-of test.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("RenlaRex/Android/GoogleGames$Listener");
			IntPtr class_ref;

			/// <summary>
			/// Returns the .NET object for the handle, creating a wrapper if needed; transfer says
			/// whether the wrapper takes over the caller's reference.
			/// </summary>
			public static RenlaRex.Android.GoogleGames.IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.IListener> (handle, transfer);
			}

			/// <summary>
			/// Runs inside the base constructor call, so a handle whose object is not an instance
			/// of the Java listener interface throws InvalidCastException before any invoker state
			/// exists. The message names the handle's actual Java class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "RenlaRex.Android.GoogleGames.Listener"));
				return handle;
			}

			/// <summary>
			/// class_ref is a global reference that the GC does not free, so it is deleted here.
			/// Zeroing it afterwards makes a second Dispose skip the delete, and the base Dispose
			/// runs last to release the object handle.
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
				// GetObjectClass returns a local reference that is only good in the current native
				// frame. Promoting it to a global reference and dropping the local one keeps the
				// class usable for method-ID lookups on later calls.
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Reports the wrapped object's own runtime class, not the interface class, so lookups
			/// resolve against the concrete implementation.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (RenlaRex.Android.GoogleGames.IListenerInvoker); }
			}

			/// <summary>
			/// Static, so one delegate serves every invoker instance. It is null until the runtime
			/// first asks for the handler.
			/// </summary>
			static Delegate cb_onAchievementsLoaded_Ljava_util_List_;
#pragma warning disable 0169
			/// <summary>
			/// Builds the delegate on first request and returns the stored one afterwards.
			/// JNINativeWrapper.CreateDelegate wraps the static n_ method so it can be registered
			/// as a native Java method.
			/// </summary>
			static Delegate GetOnAchievementsLoaded_Ljava_util_List_Handler ()
			{
				if (cb_onAchievementsLoaded_Ljava_util_List_ == null)
					cb_onAchievementsLoaded_Ljava_util_List_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnAchievementsLoaded_Ljava_util_List_);
				return cb_onAchievementsLoaded_Ljava_util_List_;
			}

			/// <summary>
			/// Entered from Java. GetObject with DoNotTransfer finds the .NET listener without
			/// taking the caller's reference, and the list argument is converted the same way, so
			/// Java keeps ownership of both handles.
			/// </summary>
			static void n_OnAchievementsLoaded_Ljava_util_List_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
			{
				RenlaRex.Android.GoogleGames.IListener __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.IList<string> p0 = global::Android.Runtime.JavaList<string>.FromJniHandle (native_p0, JniHandleOwnership.DoNotTransfer);
				__this.OnAchievementsLoaded (p0);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance cache. It is looked up against class_ref, the wrapped object's class,
			/// on the first call only.
			/// </summary>
			IntPtr id_onAchievementsLoaded_Ljava_util_List_;
			public unsafe void OnAchievementsLoaded (global::System.Collections.Generic.IList<string> p0)
			{
				if (id_onAchievementsLoaded_Ljava_util_List_ == IntPtr.Zero)
					id_onAchievementsLoaded_Ljava_util_List_ = JNIEnv.GetMethodID (class_ref, "onAchievementsLoaded", "(Ljava/util/List;)V");
				// ToLocalJniHandle gives a local reference to a Java list for p0. The finally
				// block deletes it even when the Java call throws, so repeated calls do not fill
				// the local reference table.
				IntPtr native_p0 = global::Android.Runtime.JavaList<string>.ToLocalJniHandle (p0);
				try {
					// stackalloc puts the JValue array on the stack. Its length has to match the
					// parameter count in the JNI signature, here one list.
					JValue* __args = stackalloc JValue [1];
					__args [0] = new JValue (native_p0);
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAchievementsLoaded_Ljava_util_List_, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			static Delegate cb_onPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_;
#pragma warning disable 0169
			static Delegate GetOnPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_Handler ()
			{
				if (cb_onPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_ == null)
					cb_onPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool, IntPtr>) n_OnPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_);
				return cb_onPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_;
			}

			/// <summary>
			/// The boolean already arrives as a bool, so only the string and Bitmap handles need
			/// converting before the call is forwarded.
			/// </summary>
			static void n_OnPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, bool p1, IntPtr native_p2)
			{
				RenlaRex.Android.GoogleGames.IListener __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				global::Android.Graphics.Bitmap p2 = global::Java.Lang.Object.GetObject<global::Android.Graphics.Bitmap> (native_p2, JniHandleOwnership.DoNotTransfer);
				__this.OnPlayerPhotoLoaded (p0, p1, p2);
			}
#pragma warning restore 0169

			IntPtr id_onPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_;
			public unsafe void OnPlayerPhotoLoaded (string p0, bool p1, global::Android.Graphics.Bitmap p2)
			{
				if (id_onPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_ == IntPtr.Zero)
					id_onPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_ = JNIEnv.GetMethodID (class_ref, "onPlayerPhotoLoaded", "(Ljava/lang/String;ZLandroid/graphics/Bitmap;)V");
				// Only the string gets a new local reference. The Bitmap goes through its existing
				// handle, so the finally block deletes native_p0 and nothing else.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				try {
					JValue* __args = stackalloc JValue [3];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (p1);
					// JValue takes the Bitmap's own handle, so no reference is created or released
					// for it.
					__args [2] = new JValue (p2);
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
				}
			}

			static Delegate cb_onScoresLoaded_Ljava_lang_String_Ljava_util_Map_;
#pragma warning disable 0169
			static Delegate GetOnScoresLoaded_Ljava_lang_String_Ljava_util_Map_Handler ()
			{
				if (cb_onScoresLoaded_Ljava_lang_String_Ljava_util_Map_ == null)
					cb_onScoresLoaded_Ljava_lang_String_Ljava_util_Map_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_OnScoresLoaded_Ljava_lang_String_Ljava_util_Map_);
				return cb_onScoresLoaded_Ljava_lang_String_Ljava_util_Map_;
			}

			/// <summary>
			/// The map handle is wrapped as a dictionary keyed by GooglePlayer wrappers with Java
			/// Long values, without taking ownership of the reference.
			/// </summary>
			static void n_OnScoresLoaded_Ljava_lang_String_Ljava_util_Map_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
			{
				RenlaRex.Android.GoogleGames.IListener __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
				global::System.Collections.Generic.IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long> p1 = global::Android.Runtime.JavaDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long>.FromJniHandle (native_p1, JniHandleOwnership.DoNotTransfer);
				__this.OnScoresLoaded (p0, p1);
			}
#pragma warning restore 0169

			IntPtr id_onScoresLoaded_Ljava_lang_String_Ljava_util_Map_;
			public unsafe void OnScoresLoaded (string p0, global::System.Collections.Generic.IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long> p1)
			{
				if (id_onScoresLoaded_Ljava_lang_String_Ljava_util_Map_ == IntPtr.Zero)
					id_onScoresLoaded_Ljava_lang_String_Ljava_util_Map_ = JNIEnv.GetMethodID (class_ref, "onScoresLoaded", "(Ljava/lang/String;Ljava/util/Map;)V");
				IntPtr native_p0 = JNIEnv.NewString (p0);
				// Two local references are created here, one for the string and one for the Java
				// map built from p1. The finally block frees both.
				IntPtr native_p1 = global::Android.Runtime.JavaDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long>.ToLocalJniHandle (p1);
				try {
					JValue* __args = stackalloc JValue [2];
					__args [0] = new JValue (native_p0);
					__args [1] = new JValue (native_p1);
					JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onScoresLoaded_Ljava_lang_String_Ljava_util_Map_, __args);
				} finally {
					JNIEnv.DeleteLocalRef (native_p0);
					JNIEnv.DeleteLocalRef (native_p1);
				}
			}

			static Delegate cb_onSignInFailed;
#pragma warning disable 0169
			static Delegate GetOnSignInFailedHandler ()
			{
				if (cb_onSignInFailed == null)
					cb_onSignInFailed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnSignInFailed);
				return cb_onSignInFailed;
			}

			/// <summary>
			/// Parameterless callbacks only need to find the target listener before forwarding.
			/// </summary>
			static void n_OnSignInFailed (IntPtr jnienv, IntPtr native__this)
			{
				RenlaRex.Android.GoogleGames.IListener __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnSignInFailed ();
			}
#pragma warning restore 0169

			IntPtr id_onSignInFailed;
			public unsafe void OnSignInFailed ()
			{
				// No arguments, so there is no JValue array and nothing to clean up after the
				// call.
				if (id_onSignInFailed == IntPtr.Zero)
					id_onSignInFailed = JNIEnv.GetMethodID (class_ref, "onSignInFailed", "()V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSignInFailed);
			}

			static Delegate cb_onSignInSucceded;
#pragma warning disable 0169
			static Delegate GetOnSignInSuccededHandler ()
			{
				if (cb_onSignInSucceded == null)
					cb_onSignInSucceded = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnSignInSucceded);
				return cb_onSignInSucceded;
			}

			static void n_OnSignInSucceded (IntPtr jnienv, IntPtr native__this)
			{
				RenlaRex.Android.GoogleGames.IListener __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnSignInSucceded ();
			}
#pragma warning restore 0169

			IntPtr id_onSignInSucceded;
			public unsafe void OnSignInSucceded ()
			{
				if (id_onSignInSucceded == IntPtr.Zero)
					id_onSignInSucceded = JNIEnv.GetMethodID (class_ref, "onSignInSucceded", "()V");
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onSignInSucceded);
			}

		}

		/// <java-name>
		///     RenlaRex/Android/GoogleGames$Listener
		/// </java-name>
		[global::Android.Runtime.Register ("RenlaRex/Android/GoogleGames$Listener", "", "RenlaRex.Android.GoogleGames/IListenerInvoker")]
		public partial interface IListener : global::Android.Runtime.IJavaObject {

			/// <summary>
			/// The third Register argument names the handler getter and the invoker type. The
			/// runtime uses it to bind the Java method with this name and signature to the matching
			/// n_ method.
			/// </summary>
			[global::Android.Runtime.Register ("onAchievementsLoaded", "(Ljava/util/List;)V", "GetOnAchievementsLoaded_Ljava_util_List_Handler:RenlaRex.Android.GoogleGames/IListenerInvoker, RenlaRex.Android")]
			void OnAchievementsLoaded (global::System.Collections.Generic.IList<string> p0);

			[global::Android.Runtime.Register ("onPlayerPhotoLoaded", "(Ljava/lang/String;ZLandroid/graphics/Bitmap;)V", "GetOnPlayerPhotoLoaded_Ljava_lang_String_ZLandroid_graphics_Bitmap_Handler:RenlaRex.Android.GoogleGames/IListenerInvoker, RenlaRex.Android")]
			void OnPlayerPhotoLoaded (string p0, bool p1, global::Android.Graphics.Bitmap p2);

			[global::Android.Runtime.Register ("onScoresLoaded", "(Ljava/lang/String;Ljava/util/Map;)V", "GetOnScoresLoaded_Ljava_lang_String_Ljava_util_Map_Handler:RenlaRex.Android.GoogleGames/IListenerInvoker, RenlaRex.Android")]
			void OnScoresLoaded (string p0, global::System.Collections.Generic.IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long> p1);

			[global::Android.Runtime.Register ("onSignInFailed", "()V", "GetOnSignInFailedHandler:RenlaRex.Android.GoogleGames/IListenerInvoker, RenlaRex.Android")]
			void OnSignInFailed ();

			/// <summary>
			/// The Java method name and signature here have to match the Java interface exactly,
			/// because binding is done by name and signature, not by the C# method name.
			/// </summary>
			[global::Android.Runtime.Register ("onSignInSucceded", "()V", "GetOnSignInSuccededHandler:RenlaRex.Android.GoogleGames/IListenerInvoker, RenlaRex.Android")]
			void OnSignInSucceded ();

		}

		/// <summary>
		/// Holds the list as received and exposes it as P0.
		/// </summary>
		public class AchievementsLoadedEventArgs : global::System.EventArgs {
			public AchievementsLoadedEventArgs (global::System.Collections.Generic.IList<string> p0)
			{
				this.p0 = p0;
			}

			global::System.Collections.Generic.IList<string> p0;
			public global::System.Collections.Generic.IList<string> P0 {
				get { return p0; }
			}
		}

		/// <summary>
		/// P0, P1 and P2 keep the order of the Java callback's string, boolean and Bitmap
		/// parameters.
		/// </summary>
		public class PlayerPhotoLoadedEventArgs : global::System.EventArgs {
			public PlayerPhotoLoadedEventArgs (string p0, bool p1, global::Android.Graphics.Bitmap p2)
			{
				this.p0 = p0;
				this.p1 = p1;
				this.p2 = p2;
			}

			string p0;
			public string P0 {
				get { return p0; }
			}

			bool p1;
			public bool P1 {
				get { return p1; }
			}

			global::Android.Graphics.Bitmap p2;
			public global::Android.Graphics.Bitmap P2 {
				get { return p2; }
			}
		}

		/// <summary>
		/// P1 values are Java Long objects, not .NET long, so reading a number from them needs a
		/// conversion.
		/// </summary>
		public class ScoresLoadedEventArgs : global::System.EventArgs {
			public ScoresLoadedEventArgs (string p0, global::System.Collections.Generic.IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long> p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			string p0;
			public string P0 {
				get { return p0; }
			}

			global::System.Collections.Generic.IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long> p1;
			public global::System.Collections.Generic.IDictionary<RenlaRex.Android.GoogleGames.GooglePlayer, global::Java.Lang.Long> P1 {
				get { return p1; }
			}
		}
	}
}
