/*
 * Managed peer for the Java class BelnoVex/Android/FacebookSDK. Static lifecycle methods forward
 * directly to Java static methods, and instance methods forward to the Java object held in Handle.
 * Each call looks up its JNI method ID on first use and caches it in a static field. It turns
 * string arguments into Java local references and deletes them after the call, and it chooses a
 * virtual or nonvirtual JNI call depending on whether the instance is exactly this type. Each
 * virtual method also has a static n_ callback and a connector that hands that callback to the
 * runtime, so a Java call on a managed subclass's object reaches the C# override.
 */
using System;
using System.Text;

using Android.Runtime;

namespace BelnoVex.Android {
	// Metadata.xml XPath class reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']"
	[global::Android.Runtime.Register ("BelnoVex/Android/FacebookSDK", DoNotGenerateAcw=true)]
	public partial class FacebookSDK : global::Java.Lang.Object {
		/// <summary>
		/// Cached class reference. FindClass fills it through the ref argument on first access, so
		/// later reads of class_ref reuse the same handle instead of looking the class up again.
		/// The new modifier hides the base members with the same names.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("BelnoVex/Android/FacebookSDK", ref java_class_handle);
			}
		}

		/// <summary>
		/// The Java class whose method bodies belong to this binding. The nonvirtual branches below
		/// call into it, so a managed subclass that calls base reaches the Java code instead of
		/// looping back into its own override.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		/// <summary>
		/// Every instance method compares this with GetType(). When they are equal, no managed
		/// subclass is involved and an ordinary virtual JNI call is enough.
		/// </summary>
		protected override global::System.Type ThresholdType {
			get { return typeof (FacebookSDK); }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists. transfer says whether
		/// this peer takes over the given JNI reference or leaves it with the caller.
		/// </summary>
		protected FacebookSDK (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

// Metadata.xml XPath constructor reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/constructor[@name='FacebookSDK' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register (".ctor", "(Landroid/app/Activity;)V", "")]
		public unsafe FacebookSDK (global::Android.App.Activity p0) : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the Java object already exists, for example when Java created
			// it and the runtime is now building the managed peer. Creating a second Java object
			// is therefore skipped.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the Java object must be an instance of that subclass's own
			// Java type. That type is found from GetType() and the constructor signature rather
			// than from class_ref; otherwise Java calls to overridden methods would not reach the
			// subclass.
			if (GetType () != typeof (FacebookSDK)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "(Landroid/app/Activity;)V", new JValue (p0)),
						JniHandleOwnership.TransferLocalRef);
				// The object is allocated and bound to this peer first, and only then is the Java
				// constructor run on it with the same Activity argument.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "(Landroid/app/Activity;)V", new JValue (p0));
				return;
			}

			// The constructor ID is resolved once and reused. Two threads racing here would both
			// store the same ID, so the unsynchronised check costs at most one duplicate lookup.
			if (id_ctor_Landroid_app_Activity_ == IntPtr.Zero)
				id_ctor_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/app/Activity;)V");
			// TransferLocalRef lets the peer take over the new local reference: it keeps its own
			// reference and releases the local one.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_app_Activity_, new JValue (p0)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_app_Activity_, new JValue (p0));
		}

		/// <summary>
		/// Static fields of this kind each hold the JNI method ID for one Java method and
		/// signature. Zero means the ID has not been resolved yet.
		/// </summary>
		static IntPtr id_ctor_Landroid_app_Activity_;
		static IntPtr id_onActivityResult_IILandroid_content_Intent_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='onActivityResult' and count(parameter)=3 and parameter[1][@type='int'] and parameter[2][@type='int'] and parameter[3][@type='android.content.Intent']]"
		[Register ("onActivityResult", "(IILandroid/content/Intent;)Z", "")]
		public static unsafe bool OnActivityResult (int p0, [global::Android.Runtime.GeneratedEnum] global::Android.App.Result p1, global::Android.Content.Intent p2)
		{
			// The Java signature takes an int, so p1 is cast from the Result enum before it is
			// wrapped. For example, Result.Ok becomes -1 and Result.Canceled becomes 0.
			if (id_onActivityResult_IILandroid_content_Intent_ == IntPtr.Zero)
				id_onActivityResult_IILandroid_content_Intent_ = JNIEnv.GetStaticMethodID (class_ref, "onActivityResult", "(IILandroid/content/Intent;)Z");
			// The Java method's boolean is returned unchanged; what true or false means is decided
			// on the Java side.
			bool __rm = JNIEnv.CallStaticBooleanMethod  (class_ref, id_onActivityResult_IILandroid_content_Intent_, new JValue (p0), new JValue ((int) p1), new JValue (p2));
			return __rm;
		}

		static IntPtr id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='onCreateActivity' and count(parameter)=2 and parameter[1][@type='android.app.Activity'] and parameter[2][@type='android.os.Bundle']]"
		[Register ("onCreateActivity", "(Landroid/app/Activity;Landroid/os/Bundle;)V", "")]
		public static unsafe void OnCreateActivity (global::Android.App.Activity p0, global::Android.OS.Bundle p1)
		{
			// Static methods need no threshold check because there is no instance to dispatch on,
			// so the call always goes to the class in class_ref.
			if (id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_ == IntPtr.Zero)
				id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID (class_ref, "onCreateActivity", "(Landroid/app/Activity;Landroid/os/Bundle;)V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_, new JValue (p0), new JValue (p1));
		}

		static IntPtr id_onDestroyActivity_Landroid_app_Activity_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='onDestroyActivity' and count(parameter)=1 and parameter[1][@type='android.app.Activity']]"
		[Register ("onDestroyActivity", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnDestroyActivity (global::Android.App.Activity p0)
		{
			// The Activity's existing JNI handle is passed through JValue. No new local reference
			// is created, so there is nothing to delete afterwards.
			if (id_onDestroyActivity_Landroid_app_Activity_ == IntPtr.Zero)
				id_onDestroyActivity_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onDestroyActivity", "(Landroid/app/Activity;)V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onDestroyActivity_Landroid_app_Activity_, new JValue (p0));
		}

		static IntPtr id_onPauseActivity;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='onPauseActivity' and count(parameter)=0]"
		[Register ("onPauseActivity", "()V", "")]
		public static unsafe void OnPauseActivity ()
		{
			// Like OnResumeActivity, this takes no arguments, so it only needs the cached method
			// ID and leaves no references to clean up.
			if (id_onPauseActivity == IntPtr.Zero)
				id_onPauseActivity = JNIEnv.GetStaticMethodID (class_ref, "onPauseActivity", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onPauseActivity);
		}

		static IntPtr id_onResumeActivity;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='onResumeActivity' and count(parameter)=0]"
		[Register ("onResumeActivity", "()V", "")]
		public static unsafe void OnResumeActivity ()
		{
			if (id_onResumeActivity == IntPtr.Zero)
				id_onResumeActivity = JNIEnv.GetStaticMethodID (class_ref, "onResumeActivity", "()V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onResumeActivity);
		}

		static IntPtr id_onSaveInstanceState_Landroid_os_Bundle_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='onSaveInstanceState' and count(parameter)=1 and parameter[1][@type='android.os.Bundle']]"
		[Register ("onSaveInstanceState", "(Landroid/os/Bundle;)V", "")]
		public static unsafe void OnSaveInstanceState (global::Android.OS.Bundle p0)
		{
			// The Bundle peer wraps the same Java object the Java method receives, so anything the
			// method writes into it is visible through p0 after the call.
			if (id_onSaveInstanceState_Landroid_os_Bundle_ == IntPtr.Zero)
				id_onSaveInstanceState_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID (class_ref, "onSaveInstanceState", "(Landroid/os/Bundle;)V");
			JNIEnv.CallStaticVoidMethod  (class_ref, id_onSaveInstanceState_Landroid_os_Bundle_, new JValue (p0));
		}

#pragma warning disable 0169
		/// <summary>
		/// Holds the delegate the runtime registers as the native entry point. Keeping it in a
		/// static field means it is built once and stays reachable while Java can still call it.
		/// </summary>
		static Delegate cb_belnoVex_closeActiveSession;
#pragma warning restore 0169

		/// <summary>
		/// Connector named in the Register attribute of BelnoVex_closeActiveSession. The runtime
		/// calls it when it registers native methods for a Java type that overrides this method.
		/// JNINativeWrapper wraps the callback in the runtime's exception handling, so a managed
		/// exception is not passed raw into Java.
		/// </summary>
		static Delegate GetBelnoVex_closeActiveSessionHandler ()
		{
			if (cb_belnoVex_closeActiveSession == null)
				cb_belnoVex_closeActiveSession = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BelnoVex_closeActiveSession);
			return cb_belnoVex_closeActiveSession;
		}

		/// <summary>
		/// Entry point reached from Java. It finds the managed peer for native__this without taking
		/// ownership of that reference, then calls the virtual method so that a subclass override
		/// runs.
		/// </summary>
		static void n_BelnoVex_closeActiveSession (IntPtr jnienv, IntPtr native__this)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BelnoVex_closeActiveSession ();
		}

		static IntPtr id_belnoVex_closeActiveSession;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_closeActiveSession' and count(parameter)=0]"
		[Register ("belnoVex_closeActiveSession", "()V", "GetBelnoVex_closeActiveSessionHandler")]
		public virtual unsafe void BelnoVex_closeActiveSession ()
		{
			// The ID is resolved against class_ref, the binding's own class, so it also works on
			// instances of any Java subclass.
			if (id_belnoVex_closeActiveSession == IntPtr.Zero)
				id_belnoVex_closeActiveSession = JNIEnv.GetMethodID (class_ref, "belnoVex_closeActiveSession", "()V");

			// When the type matches exactly, a virtual JNI call is used. For a managed subclass,
			// the Java object's type forwards this method back to the managed override, so a
			// virtual call made from the override's base call would recurse; the nonvirtual call
			// runs the body in ThresholdClass instead. That branch looks up its method ID again on
			// every call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_belnoVex_closeActiveSession);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_closeActiveSession", "()V"));
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_closeActiveSessionAndClearTokenInformation;
#pragma warning restore 0169

		static Delegate GetBelnoVex_closeActiveSessionAndClearTokenInformationHandler ()
		{
			if (cb_belnoVex_closeActiveSessionAndClearTokenInformation == null)
				cb_belnoVex_closeActiveSessionAndClearTokenInformation = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_BelnoVex_closeActiveSessionAndClearTokenInformation);
			return cb_belnoVex_closeActiveSessionAndClearTokenInformation;
		}

		/// <summary>
		/// Java passes only the environment and object handles, so the peer lookup is the only
		/// conversion needed before dispatch.
		/// </summary>
		static void n_BelnoVex_closeActiveSessionAndClearTokenInformation (IntPtr jnienv, IntPtr native__this)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.BelnoVex_closeActiveSessionAndClearTokenInformation ();
		}

		static IntPtr id_belnoVex_closeActiveSessionAndClearTokenInformation;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_closeActiveSessionAndClearTokenInformation' and count(parameter)=0]"
		[Register ("belnoVex_closeActiveSessionAndClearTokenInformation", "()V", "GetBelnoVex_closeActiveSessionAndClearTokenInformationHandler")]
		public virtual unsafe void BelnoVex_closeActiveSessionAndClearTokenInformation ()
		{
			// The cached ID serves only the virtual branch; the subclass branch resolves its own
			// ID from ThresholdClass.
			if (id_belnoVex_closeActiveSessionAndClearTokenInformation == IntPtr.Zero)
				id_belnoVex_closeActiveSessionAndClearTokenInformation = JNIEnv.GetMethodID (class_ref, "belnoVex_closeActiveSessionAndClearTokenInformation", "()V");

			// Same dispatch choice as BelnoVex_closeActiveSession: virtual for this exact type,
			// nonvirtual into ThresholdClass for a subclass.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_belnoVex_closeActiveSessionAndClearTokenInformation);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_closeActiveSessionAndClearTokenInformation", "()V"));
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_getAccessToken;
#pragma warning restore 0169

		static Delegate GetBelnoVex_getAccessTokenHandler ()
		{
			// The delegate type is a Func whose last IntPtr is the jstring returned to Java,
			// because the Java method returns a String.
			if (cb_belnoVex_getAccessToken == null)
				cb_belnoVex_getAccessToken = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_BelnoVex_getAccessToken);
			return cb_belnoVex_getAccessToken;
		}

		/// <summary>
		/// The managed string returned by the override becomes a new Java string. That local
		/// reference is the native method's return value, and the JVM releases it when this native
		/// call returns.
		/// </summary>
		static IntPtr n_BelnoVex_getAccessToken (IntPtr jnienv, IntPtr native__this)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.BelnoVex_getAccessToken ());
		}

		static IntPtr id_belnoVex_getAccessToken;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_getAccessToken' and count(parameter)=0]"
		[Register ("belnoVex_getAccessToken", "()Ljava/lang/String;", "GetBelnoVex_getAccessTokenHandler")]
		public virtual unsafe string BelnoVex_getAccessToken ()
		{
			if (id_belnoVex_getAccessToken == IntPtr.Zero)
				id_belnoVex_getAccessToken = JNIEnv.GetMethodID (class_ref, "belnoVex_getAccessToken", "()Ljava/lang/String;");
			// The returned jstring is a local reference. GetString with TransferLocalRef converts
			// it to a .NET string and deletes the reference, so repeated calls do not accumulate
			// references.
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_belnoVex_getAccessToken), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_getAccessToken", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_hasPermission_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetBelnoVex_hasPermission_Ljava_lang_String_Handler ()
		{
			// The Func's bool result type matches the Java method's Z return, so the override's
			// answer goes back to Java without conversion.
			if (cb_belnoVex_hasPermission_Ljava_lang_String_ == null)
				cb_belnoVex_hasPermission_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, bool>) n_BelnoVex_hasPermission_Ljava_lang_String_);
			return cb_belnoVex_hasPermission_Ljava_lang_String_;
		}

		/// <summary>
		/// The incoming jstring is read with DoNotTransfer because the reference belongs to the
		/// Java caller's frame and is freed there. The override's bool is returned directly as the
		/// JNI boolean.
		/// </summary>
		static bool n_BelnoVex_hasPermission_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.BelnoVex_hasPermission (p0);
			return __ret;
		}

		static IntPtr id_belnoVex_hasPermission_Ljava_lang_String_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_hasPermission' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("belnoVex_hasPermission", "(Ljava/lang/String;)Z", "GetBelnoVex_hasPermission_Ljava_lang_String_Handler")]
		public virtual unsafe bool BelnoVex_hasPermission (string p0)
		{
			if (id_belnoVex_hasPermission_Ljava_lang_String_ == IntPtr.Zero)
				id_belnoVex_hasPermission_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "belnoVex_hasPermission", "(Ljava/lang/String;)Z");
			// The Java string is created before the branch so both calls share it. It is deleted
			// only after the call returns, since Java needs it alive during the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			bool __rm;
			if (GetType () == ThresholdType)
				__rm = JNIEnv.CallBooleanMethod  (Handle, id_belnoVex_hasPermission_Ljava_lang_String_, new JValue (native_p0));
			else
				__rm = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_hasPermission", "(Ljava/lang/String;)Z"), new JValue (native_p0));
			// Calls made from managed code have no enclosing native frame to free local
			// references, so without this delete each call would leave one reference behind on the
			// thread.
			JNIEnv.DeleteLocalRef (native_p0);
			return __rm;
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_isActiveSessionOpen;
#pragma warning restore 0169

		static Delegate GetBelnoVex_isActiveSessionOpenHandler ()
		{
			// Shares its delegate shape with the isActiveSessionOpening handler: two handles in, a
			// bool out.
			if (cb_belnoVex_isActiveSessionOpen == null)
				cb_belnoVex_isActiveSessionOpen = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_BelnoVex_isActiveSessionOpen);
			return cb_belnoVex_isActiveSessionOpen;
		}

		static bool n_BelnoVex_isActiveSessionOpen (IntPtr jnienv, IntPtr native__this)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The override's result goes straight back to Java; no value needs converting.
			return __this.BelnoVex_isActiveSessionOpen ();
		}

		static IntPtr id_belnoVex_isActiveSessionOpen;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_isActiveSessionOpen' and count(parameter)=0]"
		[Register ("belnoVex_isActiveSessionOpen", "()Z", "GetBelnoVex_isActiveSessionOpenHandler")]
		public virtual unsafe bool BelnoVex_isActiveSessionOpen ()
		{
			if (id_belnoVex_isActiveSessionOpen == IntPtr.Zero)
				id_belnoVex_isActiveSessionOpen = JNIEnv.GetMethodID (class_ref, "belnoVex_isActiveSessionOpen", "()Z");

			// No arguments need converting, so both branches return the JNI boolean directly.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_belnoVex_isActiveSessionOpen);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_isActiveSessionOpen", "()Z"));
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_isActiveSessionOpening;
#pragma warning restore 0169

		static Delegate GetBelnoVex_isActiveSessionOpeningHandler ()
		{
			if (cb_belnoVex_isActiveSessionOpening == null)
				cb_belnoVex_isActiveSessionOpening = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_BelnoVex_isActiveSessionOpening);
			return cb_belnoVex_isActiveSessionOpening;
		}

		static bool n_BelnoVex_isActiveSessionOpening (IntPtr jnienv, IntPtr native__this)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Same path as n_BelnoVex_isActiveSessionOpen: resolve the peer, call the virtual,
			// return its bool.
			return __this.BelnoVex_isActiveSessionOpening ();
		}

		static IntPtr id_belnoVex_isActiveSessionOpening;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_isActiveSessionOpening' and count(parameter)=0]"
		[Register ("belnoVex_isActiveSessionOpening", "()Z", "GetBelnoVex_isActiveSessionOpeningHandler")]
		public virtual unsafe bool BelnoVex_isActiveSessionOpening ()
		{
			if (id_belnoVex_isActiveSessionOpening == IntPtr.Zero)
				id_belnoVex_isActiveSessionOpening = JNIEnv.GetMethodID (class_ref, "belnoVex_isActiveSessionOpening", "()Z");

			// The virtual and nonvirtual branches differ only in the call used; the result is
			// returned as-is in both.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_belnoVex_isActiveSessionOpening);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_isActiveSessionOpening", "()Z"));
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetBelnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_Handler ()
		{
			// The delegate's third parameter is a bool rather than an IntPtr because Java's
			// boolean is passed by value, while the two Strings arrive as references.
			if (cb_belnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_ == null)
				cb_belnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool, IntPtr, IntPtr, bool>) n_BelnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_);
			return cb_belnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// p0 needs no conversion; only the two strings are turned into .NET strings, and neither
		/// reference is owned here.
		/// </summary>
		static bool n_BelnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, bool p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			bool __ret = __this.BelnoVex_openActiveSession (p0, p1, p2);
			return __ret;
		}

		static IntPtr id_belnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_openActiveSession' and count(parameter)=3 and parameter[1][@type='boolean'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String']]"
		[Register ("belnoVex_openActiveSession", "(ZLjava/lang/String;Ljava/lang/String;)Z", "GetBelnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe bool BelnoVex_openActiveSession (bool p0, string p1, string p2)
		{
			if (id_belnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_belnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "belnoVex_openActiveSession", "(ZLjava/lang/String;Ljava/lang/String;)Z");
			// Two local references are created in argument order, and both are deleted after the
			// call whichever branch ran.
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			bool __rm;
			// The three JValues must follow the signature (ZLjava/lang/String;Ljava/lang/String;)Z
			// exactly, because JNI matches arguments by position, not by type.
			if (GetType () == ThresholdType)
				__rm = JNIEnv.CallBooleanMethod  (Handle, id_belnoVex_openActiveSession_ZLjava_lang_String_Ljava_lang_String_, new JValue (p0), new JValue (native_p1), new JValue (native_p2));
			else
				__rm = JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_openActiveSession", "(ZLjava/lang/String;Ljava/lang/String;)Z"), new JValue (p0), new JValue (native_p1), new JValue (native_p2));
			// Both references are released before the boolean result is returned, so the result
			// does not depend on them.
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
			return __rm;
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetBelnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// Action with four IntPtr parameters: the environment, the object, and one for each
			// String. Java gets no return value back.
			if (cb_belnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_belnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_BelnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_);
			return cb_belnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_;
		}

		static void n_BelnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Both strings are read without taking ownership, in the same order as the Java
			// parameters.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.BelnoVex_reauthorizeWithPermissions (p0, p1);
		}

		static IntPtr id_belnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_reauthorizeWithPermissions' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("belnoVex_reauthorizeWithPermissions", "(Ljava/lang/String;Ljava/lang/String;)V", "GetBelnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void BelnoVex_reauthorizeWithPermissions (string p0, string p1)
		{
			if (id_belnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_belnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "belnoVex_reauthorizeWithPermissions", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Each string gets its own local reference. Both are live during the call and deleted
			// right after it.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_belnoVex_reauthorizeWithPermissions_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_reauthorizeWithPermissions", "(Ljava/lang/String;Ljava/lang/String;)V"), new JValue (native_p0), new JValue (native_p1));
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_;
#pragma warning restore 0169

		static Delegate GetBelnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_Handler ()
		{
			// Five IntPtr parameters: the environment, the object, and one handle each for the
			// String, the Activity and the listener.
			if (cb_belnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_ == null)
				cb_belnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_BelnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_);
			return cb_belnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_;
		}

		/// <summary>
		/// The Activity and the listener arrive as object handles. GetObject resolves each to its
		/// managed peer without taking ownership. A listener implemented only in Java is wrapped by
		/// IListenerInvoker, the invoker type named on the IListener interface.
		/// </summary>
		static void n_BelnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			// This GetObject overload takes no jnienv, unlike the one used for native__this;
			// ownership is left with Java in both cases.
			global::Android.App.Activity p1 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p1, JniHandleOwnership.DoNotTransfer);
			global::BelnoVex.Android.FacebookSDK.IListener p2 = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK.IListener> (native_p2, JniHandleOwnership.DoNotTransfer);
			__this.BelnoVex_setDefaultAppID (p0, p1, p2);
		}

		static IntPtr id_belnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_setDefaultAppID' and count(parameter)=3 and parameter[1][@type='java.lang.String'] and parameter[2][@type='android.app.Activity'] and parameter[3][@type='BelnoVex.Android.FacebookSDK.Listener']]"
		[Register ("belnoVex_setDefaultAppID", "(Ljava/lang/String;Landroid/app/Activity;LBelnoVex/Android/FacebookSDK$Listener;)V", "GetBelnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_Handler")]
		public virtual unsafe void BelnoVex_setDefaultAppID (string p0, global::Android.App.Activity p1, global::BelnoVex.Android.FacebookSDK.IListener p2)
		{
			if (id_belnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_ == IntPtr.Zero)
				id_belnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_ = JNIEnv.GetMethodID (class_ref, "belnoVex_setDefaultAppID", "(Ljava/lang/String;Landroid/app/Activity;LBelnoVex/Android/FacebookSDK$Listener;)V");
			// Only the string needs a new local reference. p1 and p2 are already Java objects, and
			// JValue passes their existing handles. A managed listener such as
			// IListenerImplementor therefore reaches Java as its own Java object, which Java can
			// later call back.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_belnoVex_setDefaultAppID_Ljava_lang_String_Landroid_app_Activity_LBelnoVex_Android_FacebookSDK_Listener_, new JValue (native_p0), new JValue (p1), new JValue (p2));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_setDefaultAppID", "(Ljava/lang/String;Landroid/app/Activity;LBelnoVex/Android/FacebookSDK$Listener;)V"), new JValue (native_p0), new JValue (p1), new JValue (p2));
			// Only native_p0 is deleted. The Activity and listener handles belong to their peers
			// and stay valid after the call.
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetBelnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// The delegate lists eight IntPtr parameters: the environment and object handles
			// first, then one for each of the six String parameters.
			if (cb_belnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_belnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_BelnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
			return cb_belnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
		}

		/// <summary>
		/// Each of the six jstrings is converted separately and in order; none of the references is
		/// owned here.
		/// </summary>
		static void n_BelnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_p2, IntPtr native_p3, IntPtr native_p4, IntPtr native_p5)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			string p2 = JNIEnv.GetString (native_p2, JniHandleOwnership.DoNotTransfer);
			string p3 = JNIEnv.GetString (native_p3, JniHandleOwnership.DoNotTransfer);
			string p4 = JNIEnv.GetString (native_p4, JniHandleOwnership.DoNotTransfer);
			string p5 = JNIEnv.GetString (native_p5, JniHandleOwnership.DoNotTransfer);
			__this.BelnoVex_showFeedDialog (p0, p1, p2, p3, p4, p5);
		}

		static IntPtr id_belnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_showFeedDialog' and count(parameter)=6 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.lang.String'] and parameter[6][@type='java.lang.String']]"
		[Register ("belnoVex_showFeedDialog", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetBelnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void BelnoVex_showFeedDialog (string p0, string p1, string p2, string p3, string p4, string p5)
		{
			if (id_belnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_belnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "belnoVex_showFeedDialog", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
			// Six local references are created, one for each parameter, and all of them are live
			// together during the call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			IntPtr native_p2 = JNIEnv.NewString (p2);
			IntPtr native_p3 = JNIEnv.NewString (p3);
			IntPtr native_p4 = JNIEnv.NewString (p4);
			IntPtr native_p5 = JNIEnv.NewString (p5);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_belnoVex_showFeedDialog_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_showFeedDialog", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V"), new JValue (native_p0), new JValue (native_p1), new JValue (native_p2), new JValue (native_p3), new JValue (native_p4), new JValue (native_p5));
			// The references are deleted in the same order they were created; each one is
			// independent, so the order carries no meaning.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
			JNIEnv.DeleteLocalRef (native_p2);
			JNIEnv.DeleteLocalRef (native_p3);
			JNIEnv.DeleteLocalRef (native_p4);
			JNIEnv.DeleteLocalRef (native_p5);
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_showFriendsSelector_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetBelnoVex_showFriendsSelector_Ljava_lang_String_Handler ()
		{
			// Three IntPtr parameters: the environment, the object, and the single String.
			if (cb_belnoVex_showFriendsSelector_Ljava_lang_String_ == null)
				cb_belnoVex_showFriendsSelector_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_BelnoVex_showFriendsSelector_Ljava_lang_String_);
			return cb_belnoVex_showFriendsSelector_Ljava_lang_String_;
		}

		static void n_BelnoVex_showFriendsSelector_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The single jstring stays owned by the Java caller and is only read here.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.BelnoVex_showFriendsSelector (p0);
		}

		static IntPtr id_belnoVex_showFriendsSelector_Ljava_lang_String_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_showFriendsSelector' and count(parameter)=1 and parameter[1][@type='java.lang.String']]"
		[Register ("belnoVex_showFriendsSelector", "(Ljava/lang/String;)V", "GetBelnoVex_showFriendsSelector_Ljava_lang_String_Handler")]
		public virtual unsafe void BelnoVex_showFriendsSelector (string p0)
		{
			if (id_belnoVex_showFriendsSelector_Ljava_lang_String_ == IntPtr.Zero)
				id_belnoVex_showFriendsSelector_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "belnoVex_showFriendsSelector", "(Ljava/lang/String;)V");
			// The one local reference lives only for the duration of the call and is deleted right
			// after it.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_belnoVex_showFriendsSelector_Ljava_lang_String_, new JValue (native_p0));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_showFriendsSelector", "(Ljava/lang/String;)V"), new JValue (native_p0));
			JNIEnv.DeleteLocalRef (native_p0);
		}

#pragma warning disable 0169
		static Delegate cb_belnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_;
#pragma warning restore 0169

		static Delegate GetBelnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_Handler ()
		{
			// Same shape as the reauthorizeWithPermissions handler: two String handles after the
			// environment and the object.
			if (cb_belnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_ == null)
				cb_belnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_BelnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_);
			return cb_belnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_;
		}

		static void n_BelnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			global::BelnoVex.Android.FacebookSDK __this = global::Java.Lang.Object.GetObject<global::BelnoVex.Android.FacebookSDK> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// Both strings are read in parameter order without taking ownership.
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			string p1 = JNIEnv.GetString (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.BelnoVex_showRequestDialog (p0, p1);
		}

		static IntPtr id_belnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_;
// Metadata.xml XPath method reference: path="/api/package[@name='BelnoVex.Android']/class[@name='FacebookSDK']/method[@name='belnoVex_showRequestDialog' and count(parameter)=2 and parameter[1][@type='java.lang.String'] and parameter[2][@type='java.lang.String']]"
		[Register ("belnoVex_showRequestDialog", "(Ljava/lang/String;Ljava/lang/String;)V", "GetBelnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_Handler")]
		public virtual unsafe void BelnoVex_showRequestDialog (string p0, string p1)
		{
			if (id_belnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
				id_belnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "belnoVex_showRequestDialog", "(Ljava/lang/String;Ljava/lang/String;)V");
			// Both local references are created before the branch, so either call receives the
			// same two handles.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			IntPtr native_p1 = JNIEnv.NewString (p1);
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_belnoVex_showRequestDialog_Ljava_lang_String_Ljava_lang_String_, new JValue (native_p0), new JValue (native_p1));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "belnoVex_showRequestDialog", "(Ljava/lang/String;Ljava/lang/String;)V"), new JValue (native_p0), new JValue (native_p1));
			// Both references are freed after the call in either branch.
			JNIEnv.DeleteLocalRef (native_p0);
			JNIEnv.DeleteLocalRef (native_p1);
		}

	}
}
