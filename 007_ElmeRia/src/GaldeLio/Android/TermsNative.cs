/*
 * Lets managed code call methods of a Java class through JNI, and lets Java reach managed
 * overrides of those methods. Each Java method gets a cached method ID, a managed method that
 * calls into Java, and a static native callback with a lazily built delegate that the runtime
 * registers for managed subclasses. Calls dispatch virtually when the object's exact type is the
 * bound type and nonvirtually otherwise, so an override that calls its base does not loop back
 * into itself. A nested listener interface comes in three forms: an invoker that forwards managed
 * calls to a Java listener, an implementor that turns Java callbacks into EventHandler fields, and
 * a bound Java listener class. Class references and most method IDs are looked up on first use and
 * kept in static fields shared by all instances.
 */
using System;
using Android.Runtime;

namespace GaldeLio.Android
{
	/// <summary>
	/// Register binds this type to the named Java class; DoNotGenerateAcw means no Java wrapper is
	/// emitted for it, so that Java class must already exist at run time.
	/// </summary>
	[global::Android.Runtime.Register ("com/chillingo/termsnativeplugin/TermsNative", DoNotGenerateAcw=true)]
	public class TermsNative : global::Java.Lang.Object {
		/// <summary>
		/// Cached JNI class reference, zero until class_ref is first read, then shared by every
		/// instance and every method ID lookup below.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				// This FindClass overload looks the class up only while the handle is zero and
				// stores the result through the ref, so later reads reuse it.
				return JNIEnv.FindClass ("com/chillingo/termsnativeplugin/TermsNative", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where the bound Java class ends; the methods
		/// compare GetType() with ThresholdType to decide between virtual and nonvirtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (TermsNative); }
		}

		/// <summary>
		/// Wraps a Java object that already exists without running any Java constructor; transfer
		/// says whether this peer takes over the given reference.
		/// </summary>
		protected TermsNative (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{}

		/// <summary>
		/// Method ID of the no-argument Java constructor, resolved the first time an object of
		/// exactly this type is built.
		/// </summary>
		static IntPtr id_ctor;
		[Register (".ctor", "()V", "")]
		public TermsNative () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero Handle means the base already bound a Java object, for instance when Java
			// created the instance and the runtime built this peer for it, so a second Java object
			// must not be made.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass the Java object is created from the subclass's own Java peer
			// type, so Java-side calls on it can route to the managed overrides; the cached ID of
			// the bound class is not used here.
			if (GetType () != typeof (TermsNative)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				// Creation is split in two so Handle is already set on this peer before the Java
				// constructor body runs.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// Only the exact bound type reaches this path, which uses the bound class and its
			// cached constructor ID.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// TransferLocalRef hands the local reference from StartCreateInstance to this object,
			// which then owns it; FinishCreateInstance runs the constructor on that same handle.
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// Delegate for the Java-to-managed callback, built on the first request and reused
		/// afterwards.
		/// </summary>
		static Delegate cb_closeTermsSessionOnUIThread;
#pragma warning disable 0169
		/// <summary>
		/// Found by the runtime through the name in the Register attribute on
		/// CloseTermsSessionOnUIThread; nothing in managed code calls it directly, which is why
		/// warning 0169 is suppressed around it.
		/// </summary>
		static Delegate GetCloseTermsSessionOnUIThreadHandler ()
		{
			if (cb_closeTermsSessionOnUIThread == null)
				cb_closeTermsSessionOnUIThread = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_CloseTermsSessionOnUIThread);
			return cb_closeTermsSessionOnUIThread;
		}

		/// <summary>
		/// Java calls this with its own reference to the object; DoNotTransfer leaves that
		/// reference to Java while the managed peer is looked up, and the virtual call then reaches
		/// any managed override.
		/// </summary>
		static void n_CloseTermsSessionOnUIThread (IntPtr jnienv, IntPtr native__this)
		{
			global::GaldeLio.Android.TermsNative __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.CloseTermsSessionOnUIThread ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID resolved against the bound class once and shared by all instances.
		/// </summary>
		static IntPtr id_closeTermsSessionOnUIThread;
		[Register ("closeTermsSessionOnUIThread", "()V", "GetCloseTermsSessionOnUIThreadHandler")]
		public virtual void CloseTermsSessionOnUIThread ()
		{
			if (id_closeTermsSessionOnUIThread == IntPtr.Zero)
				id_closeTermsSessionOnUIThread = JNIEnv.GetMethodID (class_ref, "closeTermsSessionOnUIThread", "()V");
			// Exact type: a virtual JNI call, so Java's own dispatch runs. Subclass: a nonvirtual
			// call on the bound class, because a virtual call would land on the subclass's Java
			// peer and come back through n_CloseTermsSessionOnUIThread, so an override calling
			// base.CloseTermsSessionOnUIThread() would recurse without end. That branch looks up
			// its method ID on every call.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_closeTermsSessionOnUIThread);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "closeTermsSessionOnUIThread", "()V"));
		}

		/// <summary>
		/// Callback delegate for initialiseTermsSessionOnUIThread, created once by the handler
		/// getter below.
		/// </summary>
		static Delegate cb_initialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on InitialiseTermsSessionOnUIThread, which is how the
		/// runtime finds it when a managed subclass overrides that method.
		/// </summary>
		static Delegate GetInitialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_Handler ()
		{
			if (cb_initialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_ == null)
				cb_initialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, bool, bool, int, IntPtr>) n_InitialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_);
			return cb_initialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_;
		}

		/// <summary>
		/// The two booleans and the int cross JNI as plain values; only the object arguments,
		/// native_p0, native_p1 and native_resourcePackageName, need converting to managed objects.
		/// </summary>
		static void n_InitialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, bool preCOPPA, bool useCustomSkin, int complianceLevel, IntPtr native_resourcePackageName)
		{
			// Each lookup uses DoNotTransfer because all these references belong to the Java
			// caller for the length of the call.
			global::GaldeLio.Android.TermsNative __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity p0 = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_p0, JniHandleOwnership.DoNotTransfer);
			// When the Java listener has no managed peer, the runtime wraps it in the invoker type
			// named by IListener's Register attribute, so the override gets a usable IListener.
			global::GaldeLio.Android.TermsNative.IListener p1 = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative.IListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			// The Java string is copied into a managed string; its reference stays with Java.
			string resourcePackageName = JNIEnv.GetString (native_resourcePackageName, JniHandleOwnership.DoNotTransfer);
			__this.InitialiseTermsSessionOnUIThread (p0, p1, preCOPPA, useCustomSkin, complianceLevel, resourcePackageName);
		}
#pragma warning restore 0169

		static IntPtr id_initialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_;
		[Register ("initialiseTermsSessionOnUIThread", "(Landroid/app/Activity;Lcom/chillingo/termsnativeplugin/TermsNative$Listener;ZZILjava/lang/String;)V", "GetInitialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_Handler")]
		public virtual void InitialiseTermsSessionOnUIThread (global::Android.App.Activity p0, global::GaldeLio.Android.TermsNative.IListener p1, bool preCOPPA, bool useCustomSkin, int complianceLevel, string resourcePackageName)
		{
			// Same lazy, shared lookup as the other method IDs, with the full descriptor because
			// JNI matches methods by name and signature.
			if (id_initialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_ == IntPtr.Zero)
				id_initialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "initialiseTermsSessionOnUIThread", "(Landroid/app/Activity;Lcom/chillingo/termsnativeplugin/TermsNative$Listener;ZZILjava/lang/String;)V");
			// Creates a local JNI reference to a Java copy of the string, which this method owns
			// until it is deleted after the call.
			IntPtr native_resourcePackageName = JNIEnv.NewString (resourcePackageName);
			// The JValue arguments must follow the descriptor order exactly: Activity, listener,
			// two booleans (Z, Z), int (I), then String; JNI reads them by position, so reordering
			// them misreads the values.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_initialiseTermsSessionOnUIThread_Landroid_app_Activity_Lcom_chillingo_termsnativeplugin_TermsNative_Listener_ZZILjava_lang_String_, new JValue (p0), new JValue (p1), new JValue (preCOPPA), new JValue (useCustomSkin), new JValue (complianceLevel), new JValue (native_resourcePackageName));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "initialiseTermsSessionOnUIThread", "(Landroid/app/Activity;Lcom/chillingo/termsnativeplugin/TermsNative$Listener;ZZILjava/lang/String;)V"), new JValue (p0), new JValue (p1), new JValue (preCOPPA), new JValue (useCustomSkin), new JValue (complianceLevel), new JValue (native_resourcePackageName));
			// Frees the local string reference once Java has returned, so repeated calls do not
			// pile up local references.
			JNIEnv.DeleteLocalRef (native_resourcePackageName);
		}

		/// <summary>
		/// Callback delegate for showTermsUIOnUIThread, created once on first request.
		/// </summary>
		static Delegate cb_showTermsUIOnUIThread;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on ShowTermsUIOnUIThread and used only when a managed
		/// subclass overrides it.
		/// </summary>
		static Delegate GetShowTermsUIOnUIThreadHandler ()
		{
			if (cb_showTermsUIOnUIThread == null)
				cb_showTermsUIOnUIThread = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ShowTermsUIOnUIThread);
			return cb_showTermsUIOnUIThread;
		}

		/// <summary>
		/// Looks up the managed peer for Java's reference and makes the virtual call, so a managed
		/// override runs.
		/// </summary>
		static void n_ShowTermsUIOnUIThread (IntPtr jnienv, IntPtr native__this)
		{
			global::GaldeLio.Android.TermsNative __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowTermsUIOnUIThread ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Shared method ID for showTermsUIOnUIThread, resolved against the bound class.
		/// </summary>
		static IntPtr id_showTermsUIOnUIThread;
		[Register ("showTermsUIOnUIThread", "()V", "GetShowTermsUIOnUIThreadHandler")]
		public virtual void ShowTermsUIOnUIThread ()
		{
			if (id_showTermsUIOnUIThread == IntPtr.Zero)
				id_showTermsUIOnUIThread = JNIEnv.GetMethodID (class_ref, "showTermsUIOnUIThread", "()V");
			// Same choice as in the other methods: virtual for the exact type, nonvirtual on the
			// bound class for subclasses so base calls stay in Java.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_showTermsUIOnUIThread);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "showTermsUIOnUIThread", "()V"));
		}

		/// <summary>
		/// Callback delegate for urlForEULA; unlike the void methods it is a Func, because the
		/// callback returns a Java string handle.
		/// </summary>
		static Delegate cb_urlForEULA;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on UrlForEULA, which lets Java reach a managed override
		/// of it.
		/// </summary>
		static Delegate GetUrlForEULAHandler ()
		{
			if (cb_urlForEULA == null)
				cb_urlForEULA = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_UrlForEULA);
			return cb_urlForEULA;
		}

		/// <summary>
		/// Converts the managed result into a new Java string and returns that reference to the
		/// Java caller.
		/// </summary>
		static IntPtr n_UrlForEULA (IntPtr jnienv, IntPtr native__this)
		{
			global::GaldeLio.Android.TermsNative __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.UrlForEULA ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Shared method ID for urlForEULA, whose descriptor declares a String return.
		/// </summary>
		static IntPtr id_urlForEULA;
		[Register ("urlForEULA", "()Ljava/lang/String;", "GetUrlForEULAHandler")]
		public virtual string UrlForEULA ()
		{
			if (id_urlForEULA == IntPtr.Zero)
				id_urlForEULA = JNIEnv.GetMethodID (class_ref, "urlForEULA", "()Ljava/lang/String;");
			// TransferLocalRef lets GetString take over the local reference returned by the call
			// and release it after copying the text into a managed string.
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_urlForEULA), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "urlForEULA", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Callback delegate for urlForPrivacyPolicy, built once like the others.
		/// </summary>
		static Delegate cb_urlForPrivacyPolicy;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on UrlForPrivacyPolicy.
		/// </summary>
		static Delegate GetUrlForPrivacyPolicyHandler ()
		{
			if (cb_urlForPrivacyPolicy == null)
				cb_urlForPrivacyPolicy = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_UrlForPrivacyPolicy);
			return cb_urlForPrivacyPolicy;
		}

		/// <summary>
		/// Returns a new Java string made from the managed override's result.
		/// </summary>
		static IntPtr n_UrlForPrivacyPolicy (IntPtr jnienv, IntPtr native__this)
		{
			global::GaldeLio.Android.TermsNative __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.UrlForPrivacyPolicy ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Shared method ID for urlForPrivacyPolicy.
		/// </summary>
		static IntPtr id_urlForPrivacyPolicy;
		[Register ("urlForPrivacyPolicy", "()Ljava/lang/String;", "GetUrlForPrivacyPolicyHandler")]
		public virtual string UrlForPrivacyPolicy ()
		{
			if (id_urlForPrivacyPolicy == IntPtr.Zero)
				id_urlForPrivacyPolicy = JNIEnv.GetMethodID (class_ref, "urlForPrivacyPolicy", "()Ljava/lang/String;");
			// Same dispatch choice and local-reference handling as UrlForEULA.
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_urlForPrivacyPolicy), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "urlForPrivacyPolicy", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Callback delegate for urlForTOS, built once like the others.
		/// </summary>
		static Delegate cb_urlForTOS;
#pragma warning disable 0169
		/// <summary>
		/// Named in the Register attribute on UrlForTOS.
		/// </summary>
		static Delegate GetUrlForTOSHandler ()
		{
			if (cb_urlForTOS == null)
				cb_urlForTOS = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_UrlForTOS);
			return cb_urlForTOS;
		}

		/// <summary>
		/// Returns a new Java string made from the managed override's result.
		/// </summary>
		static IntPtr n_UrlForTOS (IntPtr jnienv, IntPtr native__this)
		{
			global::GaldeLio.Android.TermsNative __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.NewString (__this.UrlForTOS ());
		}
#pragma warning restore 0169

		/// <summary>
		/// Shared method ID for urlForTOS.
		/// </summary>
		static IntPtr id_urlForTOS;
		[Register ("urlForTOS", "()Ljava/lang/String;", "GetUrlForTOSHandler")]
		public virtual string UrlForTOS ()
		{
			if (id_urlForTOS == IntPtr.Zero)
				id_urlForTOS = JNIEnv.GetMethodID (class_ref, "urlForTOS", "()Ljava/lang/String;");
			// Same dispatch choice and local-reference handling as UrlForEULA.
			if (GetType () == ThresholdType)
				return JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_urlForTOS), JniHandleOwnership.TransferLocalRef);
			else
				return JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "urlForTOS", "()Ljava/lang/String;")), JniHandleOwnership.TransferLocalRef);
		}

		/// <summary>
		/// Maps the nested Java interface; the third Register argument names IListenerInvoker as
		/// the type used to wrap Java objects that implement it, and IJavaObject means every
		/// implementation must be backed by a Java object.
		/// </summary>
		[global::Android.Runtime.Register ("com/chillingo/termsnativeplugin/TermsNative$Listener", "", "GaldeLio.Android.TermsNative/IListenerInvoker")]
		public interface IListener : IJavaObject {

			/// <summary>
			/// Each member's Register connector string has the form "handler getter:type,
			/// assembly", pointing the runtime at the matching static getter on IListenerInvoker.
			/// </summary>
			[Register ("onAgeVerificationCriteriaMet", "()V", "GetOnAgeVerificationCriteriaMetHandler:GaldeLio.Android.TermsNative/IListenerInvoker, JalbeTix.Android")]
			void OnAgeVerificationCriteriaMet ();

			[Register ("onAgeVerificationCriteriaNotMet", "()V", "GetOnAgeVerificationCriteriaNotMetHandler:GaldeLio.Android.TermsNative/IListenerInvoker, JalbeTix.Android")]
			void OnAgeVerificationCriteriaNotMet ();

			[Register ("onAgeVerificationPendingDialogDisplay", "()V", "GetOnAgeVerificationPendingDialogDisplayHandler:GaldeLio.Android.TermsNative/IListenerInvoker, JalbeTix.Android")]
			void OnAgeVerificationPendingDialogDisplay ();
		}

		/// <summary>
		/// Wraps a Java object that implements the listener interface, so calls made through
		/// IListener in managed code are forwarded to Java.
		/// </summary>
		[global::Android.Runtime.Register ("com/chillingo/termsnativeplugin/TermsNative$Listener", DoNotGenerateAcw=true)]
		internal class IListenerInvoker : global::Java.Lang.Object, IListener {

			/// <summary>
			/// Per-instance global reference to the wrapped object's concrete Java class, not the
			/// interface; it is owned by this invoker and released in Dispose.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Returns the managed peer for a handle, creating one through the runtime when none
			/// exists yet.
			/// </summary>
			public static IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IListener> (handle, transfer);
			}

			/// <summary>
			/// Runs as the base constructor argument, so a handle whose object does not implement
			/// the interface throws InvalidCastException before a peer is made; the message names
			/// the object's real Java class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
							JNIEnv.GetClassNameFromInstance (handle), "com.chillingo.termsnativeplugin.TermsNative.Listener"));
				return handle;
			}

#pragma warning disable 0169
			/// <summary>
			/// Callback delegates shared by all invokers, each created on first request by its
			/// getter.
			/// </summary>
			static Delegate cb_onAgeVerificationCriteriaMet;
			static Delegate cb_onAgeVerificationCriteriaNotMet;
			static Delegate cb_onAgeVerificationPendingDialogDisplay;
#pragma warning restore 0169

			/// <summary>
			/// Deletes the class reference and then zeroes it, so a second Dispose does not delete
			/// the same global reference again.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (class_ref);
				class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// GetObjectClass gives a local reference that is only valid for the current JNI frame,
			/// so it is promoted to a global reference and the local one is deleted.
			/// </summary>
			public IListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Uses the concrete class of the wrapped object, so method lookups resolve against the
			/// class that actually implements the interface.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IListenerInvoker); }
			}

#pragma warning disable 0169
			/// <summary>
			/// Getter for the callback that routes Java's onAgeVerificationCriteriaMet to a managed
			/// IListener.
			/// </summary>
			static Delegate GetOnAgeVerificationCriteriaMetHandler ()
			{
				if (cb_onAgeVerificationCriteriaMet == null)
					cb_onAgeVerificationCriteriaMet = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAgeVerificationCriteriaMet);
				return cb_onAgeVerificationCriteriaMet;
			}

			/// <summary>
			/// Looks up the managed IListener for Java's reference without taking it over, then
			/// calls the method on it.
			/// </summary>
			static void n_OnAgeVerificationCriteriaMet (IntPtr jnienv, IntPtr native__this)
			{
				global::GaldeLio.Android.TermsNative.IListener __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnAgeVerificationCriteriaMet ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Instance field rather than static because class_ref differs per wrapped object, and
			/// a method ID found on one implementing class need not fit another.
			/// </summary>
			IntPtr id_onAgeVerificationCriteriaMet;
			public void OnAgeVerificationCriteriaMet ()
			{
				if (id_onAgeVerificationCriteriaMet == IntPtr.Zero)
					id_onAgeVerificationCriteriaMet = JNIEnv.GetMethodID (class_ref, "onAgeVerificationCriteriaMet", "()V");
				// Always a virtual call, so whatever implementation the Java object has is the one
				// that runs.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAgeVerificationCriteriaMet);
			}

#pragma warning disable 0169
			/// <summary>
			/// Getter for the callback that routes onAgeVerificationCriteriaNotMet to a managed
			/// IListener.
			/// </summary>
			static Delegate GetOnAgeVerificationCriteriaNotMetHandler ()
			{
				if (cb_onAgeVerificationCriteriaNotMet == null)
					cb_onAgeVerificationCriteriaNotMet = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAgeVerificationCriteriaNotMet);
				return cb_onAgeVerificationCriteriaNotMet;
			}

			/// <summary>
			/// Same lookup and forwarding as n_OnAgeVerificationCriteriaMet.
			/// </summary>
			static void n_OnAgeVerificationCriteriaNotMet (IntPtr jnienv, IntPtr native__this)
			{
				global::GaldeLio.Android.TermsNative.IListener __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnAgeVerificationCriteriaNotMet ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance ID for the same reason as id_onAgeVerificationCriteriaMet.
			/// </summary>
			IntPtr id_onAgeVerificationCriteriaNotMet;
			public void OnAgeVerificationCriteriaNotMet ()
			{
				if (id_onAgeVerificationCriteriaNotMet == IntPtr.Zero)
					id_onAgeVerificationCriteriaNotMet = JNIEnv.GetMethodID (class_ref, "onAgeVerificationCriteriaNotMet", "()V");
				// Forwards virtually to the Java object.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAgeVerificationCriteriaNotMet);
			}

#pragma warning disable 0169
			/// <summary>
			/// Getter for the callback that routes onAgeVerificationPendingDialogDisplay to a
			/// managed IListener.
			/// </summary>
			static Delegate GetOnAgeVerificationPendingDialogDisplayHandler ()
			{
				if (cb_onAgeVerificationPendingDialogDisplay == null)
					cb_onAgeVerificationPendingDialogDisplay = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAgeVerificationPendingDialogDisplay);
				return cb_onAgeVerificationPendingDialogDisplay;
			}

			/// <summary>
			/// Same lookup and forwarding as the other two callbacks.
			/// </summary>
			static void n_OnAgeVerificationPendingDialogDisplay (IntPtr jnienv, IntPtr native__this)
			{
				global::GaldeLio.Android.TermsNative.IListener __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnAgeVerificationPendingDialogDisplay ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance ID, resolved against this object's own class.
			/// </summary>
			IntPtr id_onAgeVerificationPendingDialogDisplay;
			public void OnAgeVerificationPendingDialogDisplay ()
			{
				if (id_onAgeVerificationPendingDialogDisplay == IntPtr.Zero)
					id_onAgeVerificationPendingDialogDisplay = JNIEnv.GetMethodID (class_ref, "onAgeVerificationPendingDialogDisplay", "()V");
				// Forwards virtually to the Java object.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onAgeVerificationPendingDialogDisplay);
			}

			/// <summary>
			/// Reference to the interface class itself, resolved once when the type initializes and
			/// used only by Validate for the instance-of check.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("com/chillingo/termsnativeplugin/TermsNative$Listener");
		}

		/// <summary>
		/// Managed listener with its own Java peer class under the registered name, so Java can
		/// hold it as a listener and its callbacks land on the three methods below.
		/// </summary>
		[global::Android.Runtime.Register ("mono/com/chillingo/termsnativeplugin/TermsNative_ListenerImplementor")]
		internal sealed class IListenerImplementor : global::Java.Lang.Object, global::GaldeLio.Android.TermsNative.IListener {
			/// <summary>
			/// Passed as the sender argument of every handler call.
			/// </summary>
			object sender;

			/// <summary>
			/// Plain public delegate fields rather than events, so owners add and remove handlers
			/// on them directly.
			/// </summary>
			public EventHandler OnAgeVerificationCriteriaMetHandler;
			public EventHandler OnAgeVerificationCriteriaNotMetHandler;
			public EventHandler OnAgeVerificationPendingDialogDisplayHandler;

			/// <summary>
			/// The Java peer is created by class name and handed to the base as a local reference
			/// it takes over; FinishCreateInstance then runs the Java constructor.
			/// </summary>
			public IListenerImplementor (object sender) : base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/com/chillingo/termsnativeplugin/TermsNative_ListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
			}

			public void OnAgeVerificationCriteriaMet ()
			{
				// Copies the field to a local first, so a handler removed between the null check
				// and the call cannot cause a null invocation.
				var __h = OnAgeVerificationCriteriaMetHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			public void OnAgeVerificationCriteriaNotMet ()
			{
				// Same copy-then-check pattern as OnAgeVerificationCriteriaMet.
				var __h = OnAgeVerificationCriteriaNotMetHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			public void OnAgeVerificationPendingDialogDisplay ()
			{
				// Same copy-then-check pattern as OnAgeVerificationCriteriaMet.
				var __h = OnAgeVerificationPendingDialogDisplayHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			/// <summary>
			/// True only when all three handler fields are null, which tells a caller that no
			/// subscriber is left on this implementor.
			/// </summary>
			internal static bool __IsEmpty (IListenerImplementor value)
			{
				return value.OnAgeVerificationCriteriaMetHandler == null &&
					value.OnAgeVerificationCriteriaNotMetHandler == null &&
					value.OnAgeVerificationPendingDialogDisplayHandler == null;
			}
		}

		/// <summary>
		/// Binds a Java listener class nested in the bound class; it follows the outer class's
		/// pattern, so managed subclasses can override the three callbacks and calls from managed
		/// code go to Java.
		/// </summary>
		[global::Android.Runtime.Register ("com/chillingo/termsnativeplugin/TermsNative$NativeListener", DoNotGenerateAcw=true)]
		public class NativeListener : global::Java.Lang.Object, global::GaldeLio.Android.TermsNative.IListener {
			/// <summary>
			/// Class reference for the nested class, cached separately from the outer class's
			/// handle.
			/// </summary>
			internal static IntPtr java_class_handle;
			internal static IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("com/chillingo/termsnativeplugin/TermsNative$NativeListener", ref java_class_handle);
				}
			}

			/// <summary>
			/// Marks the nested class as the boundary for choosing virtual or nonvirtual calls.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (NativeListener); }
			}

		        /// <summary>
		        /// The only constructor wraps an existing Java reference; nothing here creates a
		        /// new Java instance of this class.
		        /// </summary>
		        protected NativeListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{}
	
#pragma warning disable 0169
			/// <summary>
			/// Callback delegate for onAgeVerificationCriteriaMet, built once by the getter below.
			/// </summary>
			static Delegate cb_onAgeVerificationCriteriaMet;
#pragma warning restore 0169

#pragma warning disable 0169
			/// <summary>
			/// Named in the Register attribute on OnAgeVerificationCriteriaMet, so a managed
			/// override can be reached from Java.
			/// </summary>
			static Delegate GetOnAgeVerificationCriteriaMetHandler ()
			{
				if (cb_onAgeVerificationCriteriaMet == null)
					cb_onAgeVerificationCriteriaMet = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAgeVerificationCriteriaMet);
				return cb_onAgeVerificationCriteriaMet;
			}

			/// <summary>
			/// Looks up the peer as NativeListener and calls the virtual method, reaching any
			/// managed override.
			/// </summary>
			static void n_OnAgeVerificationCriteriaMet (IntPtr jnienv, IntPtr native__this)
			{
				global::GaldeLio.Android.TermsNative.NativeListener __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative.NativeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnAgeVerificationCriteriaMet ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Static, shared ID resolved against the nested class.
			/// </summary>
			static IntPtr id_onAgeVerificationCriteriaMet;
			[Register ("onAgeVerificationCriteriaMet", "()V", "GetOnAgeVerificationCriteriaMetHandler")]
			public virtual void OnAgeVerificationCriteriaMet ()
			{
				if (id_onAgeVerificationCriteriaMet == IntPtr.Zero)
					id_onAgeVerificationCriteriaMet = JNIEnv.GetMethodID (class_ref, "onAgeVerificationCriteriaMet", "()V");
				// Nonvirtual for subclasses, so an override that calls its base runs the Java
				// implementation instead of recursing.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onAgeVerificationCriteriaMet);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onAgeVerificationCriteriaMet", "()V"));
			}

#pragma warning disable 0169
			/// <summary>
			/// Callback delegate for onAgeVerificationCriteriaNotMet.
			/// </summary>
			static Delegate cb_onAgeVerificationCriteriaNotMet;
#pragma warning restore 0169

#pragma warning disable 0169
			/// <summary>
			/// Named in the Register attribute on OnAgeVerificationCriteriaNotMet.
			/// </summary>
			static Delegate GetOnAgeVerificationCriteriaNotMetHandler ()
			{
				if (cb_onAgeVerificationCriteriaNotMet == null)
					cb_onAgeVerificationCriteriaNotMet = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAgeVerificationCriteriaNotMet);
				return cb_onAgeVerificationCriteriaNotMet;
			}

			/// <summary>
			/// Same forwarding as n_OnAgeVerificationCriteriaMet.
			/// </summary>
			static void n_OnAgeVerificationCriteriaNotMet (IntPtr jnienv, IntPtr native__this)
			{
				global::GaldeLio.Android.TermsNative.NativeListener __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative.NativeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnAgeVerificationCriteriaNotMet ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Shared method ID for onAgeVerificationCriteriaNotMet.
			/// </summary>
			static IntPtr id_onAgeVerificationCriteriaNotMet;
			[Register ("onAgeVerificationCriteriaNotMet", "()V", "GetOnAgeVerificationCriteriaNotMetHandler")]
			public virtual void OnAgeVerificationCriteriaNotMet ()
			{
				if (id_onAgeVerificationCriteriaNotMet == IntPtr.Zero)
					id_onAgeVerificationCriteriaNotMet = JNIEnv.GetMethodID (class_ref, "onAgeVerificationCriteriaNotMet", "()V");
				// Same virtual or nonvirtual choice as OnAgeVerificationCriteriaMet.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onAgeVerificationCriteriaNotMet);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onAgeVerificationCriteriaNotMet", "()V"));
			}

#pragma warning disable 0169
			/// <summary>
			/// Callback delegate for onAgeVerificationPendingDialogDisplay.
			/// </summary>
			static Delegate cb_onAgeVerificationPendingDialogDisplay;
#pragma warning restore 0169

#pragma warning disable 0169
			/// <summary>
			/// Named in the Register attribute on OnAgeVerificationPendingDialogDisplay.
			/// </summary>
			static Delegate GetOnAgeVerificationPendingDialogDisplayHandler ()
			{
				if (cb_onAgeVerificationPendingDialogDisplay == null)
					cb_onAgeVerificationPendingDialogDisplay = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnAgeVerificationPendingDialogDisplay);
				return cb_onAgeVerificationPendingDialogDisplay;
			}

			/// <summary>
			/// Same forwarding as the other NativeListener callbacks.
			/// </summary>
			static void n_OnAgeVerificationPendingDialogDisplay (IntPtr jnienv, IntPtr native__this)
			{
				global::GaldeLio.Android.TermsNative.NativeListener __this = global::Java.Lang.Object.GetObject<global::GaldeLio.Android.TermsNative.NativeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnAgeVerificationPendingDialogDisplay ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Shared method ID for onAgeVerificationPendingDialogDisplay.
			/// </summary>
			static IntPtr id_onAgeVerificationPendingDialogDisplay;
			[Register ("onAgeVerificationPendingDialogDisplay", "()V", "GetOnAgeVerificationPendingDialogDisplayHandler")]
			public virtual void OnAgeVerificationPendingDialogDisplay ()
			{
				if (id_onAgeVerificationPendingDialogDisplay == IntPtr.Zero)
					id_onAgeVerificationPendingDialogDisplay = JNIEnv.GetMethodID (class_ref, "onAgeVerificationPendingDialogDisplay", "()V");
				// Same virtual or nonvirtual choice as the other NativeListener methods.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_onAgeVerificationPendingDialogDisplay);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onAgeVerificationPendingDialogDisplay", "()V"));
			}

		}
	}

}
