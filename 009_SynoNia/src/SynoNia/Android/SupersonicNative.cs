/*
 * Binds a Java class that is constructed from an activity, a listener, two strings and a string
 * map, and exposes its showBrandConnect method. Managed calls go out through JNI using method IDs
 * that are looked up once and cached in fields. Calls coming in from Java go through static n_
 * methods, whose delegates are created lazily by the Get...Handler methods named in Register
 * attributes. IListenerInvoker lets managed code call a Java object that implements Listener, and
 * also hosts the entry points for Java calls into managed IListener implementations. Local JNI
 * references created for string and map arguments are released after use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Runtime;
using Android.Support.V4.App;

namespace SynoNia.Android
{
	// Metadata.xml XPath class reference: path="/api/package[@name='SynoNia.Android']/class[@name='SupersonicNative']"
	[global::Android.Runtime.Register ("SynoNia/Android/SupersonicNative", DoNotGenerateAcw=true)]
	public partial class SupersonicNative : global::Java.Lang.Object {

		/// <summary>
		/// Cached Java class handle, filled on first use by FindClass through class_ref and reused
		/// afterwards.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("SynoNia/Android/SupersonicNative", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType tell the base wrapper which Java class and managed type
		/// this binding stands for; ShowBrandConnect compares against them to decide how to call.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SupersonicNative); }
		}

		protected SupersonicNative (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Landroid_support_v4_app_FragmentActivity_LSynoNia_Android_SupersonicNative_Listener_Ljava_lang_String_Ljava_lang_String_Ljava_util_Map_;
		// Metadata.xml XPath constructor reference: path="/api/package[@name='SynoNia.Android']/class[@name='SupersonicNative']/constructor[@name='SupersonicNative' and count(parameter)=5 and parameter[1][@type='android.support.v4.app.FragmentActivity'] and parameter[2][@type='SynoNia.Android.SupersonicNative.Listener'] and parameter[3][@type='java.lang.String'] and parameter[4][@type='java.lang.String'] and parameter[5][@type='java.util.Map']]"
		[global::Android.Runtime.Register (".ctor", "(Landroid/support/v4/app/FragmentActivity;LSynoNia/Android/SupersonicNative$Listener;Ljava/lang/String;Ljava/lang/String;Ljava/util/Map;)V", "")]
		public unsafe SupersonicNative (global::Android.Support.V4.App.FragmentActivity p0, global::SynoNia.Android.SupersonicNative.IListener p1, string applicationKey, string applicationUserId, global::System.Collections.Generic.IDictionary<string, string> extraParameters)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// If a handle is already attached when the body runs, the Java object exists and
			// nothing more is created.
			if (Handle != IntPtr.Zero)
				return;

			// The strings and the dictionary become JNI local references; the finally block
			// releases all three whether construction succeeds or throws.
			IntPtr native_applicationKey = JNIEnv.NewString (applicationKey);
			IntPtr native_applicationUserId = JNIEnv.NewString (applicationUserId);
			IntPtr native_extraParameters = global::Android.Runtime.JavaDictionary<string, string>.ToLocalJniHandle (extraParameters);
			try {
				// Five JValue slots hold the arguments in the order of the JNI constructor
				// signature; the activity and the listener are passed as their own Java objects.
				JValue* __args = stackalloc JValue [5];
				__args [0] = new JValue (p0);
				__args [1] = new JValue (p1);
				__args [2] = new JValue (native_applicationKey);
				__args [3] = new JValue (native_applicationUserId);
				__args [4] = new JValue (native_extraParameters);
				// A managed subclass is created through its own Java type with the same signature,
				// so the Java object matches the subclass rather than this base class.
				if (GetType () != typeof (SupersonicNative)) {
					SetHandle (JNIEnv.StartCreateInstance (GetType (), "(Landroid/support/v4/app/FragmentActivity;LSynoNia/Android/SupersonicNative$Listener;Ljava/lang/String;Ljava/lang/String;Ljava/util/Map;)V", __args), JniHandleOwnership.TransferLocalRef);
					JNIEnv.FinishCreateInstance (Handle, "(Landroid/support/v4/app/FragmentActivity;LSynoNia/Android/SupersonicNative$Listener;Ljava/lang/String;Ljava/lang/String;Ljava/util/Map;)V", __args);
					return;
				}

				// On the exact-type path, the constructor ID is looked up once on class_ref and
				// kept in the static field for later instances.
				if (id_ctor_Landroid_support_v4_app_FragmentActivity_LSynoNia_Android_SupersonicNative_Listener_Ljava_lang_String_Ljava_lang_String_Ljava_util_Map_ == IntPtr.Zero)
					id_ctor_Landroid_support_v4_app_FragmentActivity_LSynoNia_Android_SupersonicNative_Listener_Ljava_lang_String_Ljava_lang_String_Ljava_util_Map_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/support/v4/app/FragmentActivity;LSynoNia/Android/SupersonicNative$Listener;Ljava/lang/String;Ljava/lang/String;Ljava/util/Map;)V");
				// StartCreateInstance allocates the object and FinishCreateInstance runs the Java
				// constructor with the same arguments; SetHandle with TransferLocalRef makes this
				// wrapper own the returned reference.
				SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_support_v4_app_FragmentActivity_LSynoNia_Android_SupersonicNative_Listener_Ljava_lang_String_Ljava_lang_String_Ljava_util_Map_, __args), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_support_v4_app_FragmentActivity_LSynoNia_Android_SupersonicNative_Listener_Ljava_lang_String_Ljava_lang_String_Ljava_util_Map_, __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_applicationKey);
				JNIEnv.DeleteLocalRef (native_applicationUserId);
				JNIEnv.DeleteLocalRef (native_extraParameters);
			}
		}

		/// <summary>
		/// Cached delegate for Java calls into ShowBrandConnect, created once by
		/// GetShowBrandConnectHandler, which the Register attribute below names as the connector.
		/// </summary>
		static Delegate cb_showBrandConnect;
#pragma warning disable 0169
		static Delegate GetShowBrandConnectHandler ()
		{
			if (cb_showBrandConnect == null)
				cb_showBrandConnect = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ShowBrandConnect);
			return cb_showBrandConnect;
		}

		/// <summary>
		/// Entry point Java uses to reach a managed override. It finds the managed wrapper for the
		/// borrowed handle (DoNotTransfer, so Java keeps ownership) and calls the virtual method.
		/// </summary>
		static void n_ShowBrandConnect (IntPtr jnienv, IntPtr native__this)
		{
			global::SynoNia.Android.SupersonicNative __this = global::Java.Lang.Object.GetObject<global::SynoNia.Android.SupersonicNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ShowBrandConnect ();
		}
#pragma warning restore 0169

		static IntPtr id_showBrandConnect;
		// Metadata.xml XPath method reference: path="/api/package[@name='SynoNia.Android']/class[@name='SupersonicNative']/method[@name='showBrandConnect' and count(parameter)=0]"
		[global::Android.Runtime.Register ("showBrandConnect", "()V", "GetShowBrandConnectHandler")]
		public virtual unsafe void ShowBrandConnect ()
		{
			if (id_showBrandConnect == IntPtr.Zero)
				id_showBrandConnect = JNIEnv.GetMethodID (class_ref, "showBrandConnect", "()V");
			// For the exact binding type a normal virtual Java call is made. For a managed
			// subclass, the Java base implementation is called non-virtually, so
			// base.ShowBrandConnect from an override reaches Java instead of being dispatched back
			// into the override.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_showBrandConnect);
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "showBrandConnect", "()V"));
		}

		/// <summary>
		/// Invoker for Java objects implementing Listener, named by the Register attribute on
		/// IListener; GetObject returns the managed wrapper for a handle.
		/// </summary>
		[global::Android.Runtime.Register ("SynoNia/Android/SupersonicNative$Listener", DoNotGenerateAcw=true)]
		internal class IListenerInvoker : global::Java.Lang.Object, IListener {

			static IntPtr java_class_ref = JNIEnv.FindClass ("SynoNia/Android/SupersonicNative$Listener");

			/// <summary>
			/// Global reference to this object's actual Java class; the method IDs below are looked
			/// up on it and cached per instance.
			/// </summary>
			IntPtr class_ref;

			public static IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IListener> (handle, transfer);
			}

			static IntPtr Validate (IntPtr handle)
			{
				// Rejects handles whose object does not implement Listener, throwing
				// InvalidCastException with both class names before the base constructor takes the
				// handle.
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.", 
							JNIEnv.GetClassNameFromInstance (handle), "SynoNia.Android.SupersonicNative.Listener"));
				return handle;
			}

			protected override void Dispose (bool disposing)
			{
				// Releases the global class reference once and clears the field, so a second
				// Dispose does not delete it again.
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// Validate runs first inside the base call. The local class reference from
			/// GetObjectClass is promoted to a global one so it outlives this JNI frame, and then
			/// the local reference is freed.
			/// </summary>
			public IListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref  = JNIEnv.GetObjectClass (Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IListenerInvoker); }
			}

			static Delegate cb_onAdFinished_I;
			static Delegate GetOnAdFinished_IHandler ()
			{
				if (cb_onAdFinished_I == null)
					cb_onAdFinished_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int>) n_OnAdFinished_I);
				return cb_onAdFinished_I;
			}

			/// <summary>
			/// Called from Java on a managed IListener such as IListenerImplementor; the borrowed
			/// handle is resolved to its managed object and the int is passed straight through.
			/// </summary>
			static void n_OnAdFinished_I (IntPtr jnienv, IntPtr native__this, int receivedCredits)
			{
				global::SynoNia.Android.SupersonicNative.IListener __this = global::Java.Lang.Object.GetObject<global::SynoNia.Android.SupersonicNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnAdFinished (receivedCredits);
			}

			IntPtr id_onAdFinished_I;
			/// <summary>
			/// Calls onAdFinished on the wrapped Java object. For 5 received credits, one JValue
			/// holding 5 is passed with signature "(I)V".
			/// </summary>
			public unsafe void OnAdFinished (int receivedCredits)
			{
				if (id_onAdFinished_I == IntPtr.Zero)
					id_onAdFinished_I = JNIEnv.GetMethodID (class_ref, "onAdFinished", "(I)V");
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (receivedCredits);
					JNIEnv.CallVoidMethod  (Handle, id_onAdFinished_I, __args);
			}

			static Delegate cb_onInitFail_Ljava_lang_String_;
			static Delegate GetOnInitFail_Ljava_lang_String_Handler ()
			{
				if (cb_onInitFail_Ljava_lang_String_ == null)
					cb_onInitFail_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnInitFail_Ljava_lang_String_);
				return cb_onInitFail_Ljava_lang_String_;
			}

			static void n_OnInitFail_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_description)
			{
				global::SynoNia.Android.SupersonicNative.IListener __this = global::Java.Lang.Object.GetObject<global::SynoNia.Android.SupersonicNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string description = JNIEnv.GetString (native_description, JniHandleOwnership.DoNotTransfer);
				__this.OnInitFail (description);
			}

			IntPtr id_onInitFail_Ljava_lang_String_;
			public unsafe void OnInitFail (string description)
			{
				if (id_onInitFail_Ljava_lang_String_ == IntPtr.Zero)
					id_onInitFail_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onInitFail", "(Ljava/lang/String;)V");
				// The description becomes a Java string local reference for the call and is
				// released right after it.
				IntPtr native_description = JNIEnv.NewString (description);
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_description);
					JNIEnv.CallVoidMethod  (Handle, id_onInitFail_Ljava_lang_String_, __args);
				JNIEnv.DeleteLocalRef (native_description);
			}

			static Delegate cb_onInitSuccess_III;
			static Delegate GetOnInitSuccess_IIIHandler ()
			{
				if (cb_onInitSuccess_III == null)
					cb_onInitSuccess_III = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, int, int, int>) n_OnInitSuccess_III);
				return cb_onInitSuccess_III;
			}

			/// <summary>
			/// Arguments arrive in the order given by the signature "(III)V". For example, 3, 100
			/// and 10 reach OnInitSuccess as availableAds 3, totalCredits 100 and firstAdCredit 10.
			/// </summary>
			static void n_OnInitSuccess_III (IntPtr jnienv, IntPtr native__this, int availableAds, int totalCredits, int firstAdCredit)
			{
				global::SynoNia.Android.SupersonicNative.IListener __this = global::Java.Lang.Object.GetObject<global::SynoNia.Android.SupersonicNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnInitSuccess (availableAds, totalCredits, firstAdCredit);
			}

			IntPtr id_onInitSuccess_III;
			public unsafe void OnInitSuccess (int availableAds, int totalCredits, int firstAdCredit)
			{
				if (id_onInitSuccess_III == IntPtr.Zero)
					id_onInitSuccess_III = JNIEnv.GetMethodID (class_ref, "onInitSuccess", "(III)V");
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (availableAds);
				__args [1] = new JValue (totalCredits);
				__args [2] = new JValue (firstAdCredit);
					JNIEnv.CallVoidMethod  (Handle, id_onInitSuccess_III, __args);
			}

			static Delegate cb_onNoMoreOffers;
			static Delegate GetOnNoMoreOffersHandler ()
			{
				if (cb_onNoMoreOffers == null)
					cb_onNoMoreOffers = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnNoMoreOffers);
				return cb_onNoMoreOffers;
			}

			static void n_OnNoMoreOffers (IntPtr jnienv, IntPtr native__this)
			{
				global::SynoNia.Android.SupersonicNative.IListener __this = global::Java.Lang.Object.GetObject<global::SynoNia.Android.SupersonicNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnNoMoreOffers ();
			}

			IntPtr id_onNoMoreOffers;
			public unsafe void OnNoMoreOffers ()
			{
				if (id_onNoMoreOffers == IntPtr.Zero)
					id_onNoMoreOffers = JNIEnv.GetMethodID (class_ref, "onNoMoreOffers", "()V");
				JNIEnv.CallVoidMethod  (Handle, id_onNoMoreOffers);
			}

		}
	}
}
