/*
 * Lets managed code drive a Java billing helper class through JNI and lets Java call back into
 * managed code. Static methods pass activity lifecycle events to Java. Each instance method turns
 * its strings and arrays into local JNI references, calls the Java method, then releases those
 * references. In the other direction, Java reaches managed overrides through handler delegates
 * named in the Register attributes, which unwrap the native handles. Listener callbacks have two
 * adapters: IListenerInvoker wraps a Java listener for managed callers, and IListenerImplementor
 * turns Java's calls into .NET events. JNI method IDs and delegates are looked up once and then
 * cached in fields.
 */
using System;
using System.Text;
using Android.Runtime;

namespace AlbeTro
{
	/// <summary>
	/// Register ties this type to the Java class AlbeTro/AndroidBillingV3, and DoNotGenerateAcw
	/// marks it as binding that existing Java class rather than defining a new Java type.
	/// </summary>
	[global::Android.Runtime.Register ("AlbeTro/AndroidBillingV3", DoNotGenerateAcw=true)]
	public class AndroidBillingV3 : global::Java.Lang.Object {
		/// <summary>
		/// Starts at zero; FindClass fills it through the ref parameter on first use, so later
		/// reads of class_ref reuse the same class reference instead of searching again.
		/// </summary>
		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("AlbeTro/AndroidBillingV3", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType mark where this binding sits in the Java and managed
		/// hierarchies; the instance methods compare GetType() with ThresholdType to choose how to
		/// dispatch into Java.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (AndroidBillingV3); }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java instance that already exists; transfer says whether
		/// this wrapper takes over the given reference or leaves it with the caller.
		/// </summary>
		protected AndroidBillingV3 (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		static IntPtr id_ctor_Landroid_app_Activity_;
		[Register (".ctor", "(Landroid/app/Activity;)V", "")]
		public AndroidBillingV3 (global::Android.App.Activity activity)
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means the runtime is building the managed peer for a Java object
			// that already exists, so creating a second Java instance here would orphan one of
			// them.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the Java object must be an instance of the subclass's own
			// Java type, so it is created from GetType() and the signature string instead of the
			// cached method ID of the base class.
			if (GetType () != typeof (AndroidBillingV3)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "(Landroid/app/Activity;)V", new JValue (activity)),
						JniHandleOwnership.TransferLocalRef);
				// Allocation and the Java constructor run in separate steps, with SetHandle in
				// between. The managed peer is therefore registered before the Java constructor
				// body runs, so callbacks made during construction can find it.
				JNIEnv.FinishCreateInstance (Handle, "(Landroid/app/Activity;)V", new JValue (activity));
				return;
			}

			// The constructor's method ID is looked up once on the base Java class and kept in a
			// static field for every later construction of this exact type.
			if (id_ctor_Landroid_app_Activity_ == IntPtr.Zero)
				id_ctor_Landroid_app_Activity_ = JNIEnv.GetMethodID (class_ref, "<init>", "(Landroid/app/Activity;)V");
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor_Landroid_app_Activity_, new JValue (activity)),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor_Landroid_app_Activity_, new JValue (activity));
		}

		static IntPtr id_onActivityResult_IILandroid_content_Intent_;
		[Register ("onActivityResult", "(IILandroid/content/Intent;)Z", "")]
		public static unsafe bool OnActivityResult (int requestCode, [global::Android.Runtime.GeneratedEnum] global::Android.App.Result resultCode, global::Android.Content.Intent data)
		{
			// The static method ID is resolved on the first call only; it stays valid for as long
			// as class_ref does.
			if (id_onActivityResult_IILandroid_content_Intent_ == IntPtr.Zero)
				id_onActivityResult_IILandroid_content_Intent_ = JNIEnv.GetStaticMethodID (class_ref, "onActivityResult", "(IILandroid/content/Intent;)Z");
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (requestCode);
				// The JNI signature takes an int, so the Android Result enum is passed as its
				// underlying value; Result.Ok, for example, goes across as -1.
				__args [1] = new JValue ((int) resultCode);
				__args [2] = new JValue (data);
				// Returns whatever the Java method answers; this wrapper adds no logic of its own
				// to the boolean.
				bool __rm = JNIEnv.CallStaticBooleanMethod  (class_ref, id_onActivityResult_IILandroid_content_Intent_, __args);
				return __rm;
			} finally {
			}
		}

		static IntPtr id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_;
		[Register ("onCreateActivity", "(Landroid/app/Activity;Landroid/os/Bundle;)V", "")]
		public static unsafe void OnCreateActivity (global::Android.App.Activity activity, global::Android.OS.Bundle savedInstanceState)
		{
			// Forwards the activity's creation to the static Java method. savedInstanceState is
			// passed through as given, and Android supplies null for it on a first launch.
			if (id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_ == IntPtr.Zero)
				id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID (class_ref, "onCreateActivity", "(Landroid/app/Activity;Landroid/os/Bundle;)V");
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (activity);
				__args [1] = new JValue (savedInstanceState);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_, __args);
			} finally {
			}
		}

		static IntPtr id_onDestroyActivity_Landroid_app_Activity_;
		[Register ("onDestroyActivity", "(Landroid/app/Activity;)V", "")]
		public static unsafe void OnDestroyActivity (global::Android.App.Activity activity)
		{
			// Forwards the activity's destruction to Java in the same way as the creation hook,
			// with only the activity as argument.
			if (id_onDestroyActivity_Landroid_app_Activity_ == IntPtr.Zero)
				id_onDestroyActivity_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID (class_ref, "onDestroyActivity", "(Landroid/app/Activity;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (activity);
				JNIEnv.CallStaticVoidMethod  (class_ref, id_onDestroyActivity_Landroid_app_Activity_, __args);
			} finally {
			}
		}

		/// <summary>
		/// Holds the delegate Java uses to reach n_AlbeTro_enableDebugLogging_Z; it is built once,
		/// on first request, and then shared.
		/// </summary>
		static Delegate cb_albeTro_enableDebugLogging_Z;
#pragma warning disable 0169
		/// <summary>
		/// The third argument of the Register attribute on AlbeTro_enableDebugLogging names this
		/// method. The runtime calls it when a managed subclass overrides the method and a native
		/// entry point has to be bound.
		/// </summary>
		static Delegate GetAlbeTro_enableDebugLogging_ZHandler ()
		{
			if (cb_albeTro_enableDebugLogging_Z == null)
				cb_albeTro_enableDebugLogging_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, bool>) n_AlbeTro_enableDebugLogging_Z);
			return cb_albeTro_enableDebugLogging_Z;
		}

		/// <summary>
		/// Entry point when Java invokes the method on an object whose managed peer overrides it.
		/// The this handle is looked up without taking ownership, and the virtual call then runs
		/// the managed override.
		/// </summary>
		static void n_AlbeTro_enableDebugLogging_Z (IntPtr jnienv, IntPtr native__this, bool enable)
		{
			global::AlbeTro.AndroidBillingV3 __this = global::Java.Lang.Object.GetObject<global::AlbeTro.AndroidBillingV3> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.AlbeTro_enableDebugLogging (enable);
		}
#pragma warning restore 0169

		static IntPtr id_albeTro_enableDebugLogging_Z;
		[Register ("albeTro_enableDebugLogging", "(Z)V", "GetAlbeTro_enableDebugLogging_ZHandler")]
		public virtual unsafe void AlbeTro_enableDebugLogging (bool enable)
		{
			if (id_albeTro_enableDebugLogging_Z == IntPtr.Zero)
				id_albeTro_enableDebugLogging_Z = JNIEnv.GetMethodID (class_ref, "albeTro_enableDebugLogging", "(Z)V");
			try {

				// When the object is exactly AndroidBillingV3, a normal virtual JNI call reaches
				// the Java implementation. A managed subclass whose override calls base would
				// otherwise be dispatched by Java back into its own override through the native
				// entry point, recursing forever. The non-virtual call on ThresholdClass pins
				// execution to the Java class's implementation.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_albeTro_enableDebugLogging_Z, new JValue (enable));
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "albeTro_enableDebugLogging", "(Z)V"), new JValue (enable));
			} finally {
			}
		}

		/// <summary>
		/// Delegate cache for the init callback, filled the first time the handler getter below is
		/// asked for it.
		/// </summary>
		static Delegate cb_albeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z;
#pragma warning disable 0169
		static Delegate GetAlbeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_ZHandler ()
		{
			if (cb_albeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z == null)
				cb_albeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, bool>) n_AlbeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z);
			return cb_albeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z;
		}

		/// <summary>
		/// Unwraps each argument for a managed override. The two strings are copied into .NET
		/// strings, and the listener is looked up as an IListener; for a listener implemented in
		/// Java, the IListener Register attribute makes this an IListenerInvoker.
		/// </summary>
		static void n_AlbeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_activity, IntPtr native_listener, IntPtr native_appPublicKey, IntPtr native_developerPayloadPrefix, bool skipCheckIfPayloadIsEmpty)
		{
			global::AlbeTro.AndroidBillingV3 __this = global::Java.Lang.Object.GetObject<global::AlbeTro.AndroidBillingV3> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.App.Activity activity = global::Java.Lang.Object.GetObject<global::Android.App.Activity> (native_activity, JniHandleOwnership.DoNotTransfer);
			global::AlbeTro.AndroidBillingV3.IListener listener = global::Java.Lang.Object.GetObject<global::AlbeTro.AndroidBillingV3.IListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			string appPublicKey = JNIEnv.GetString (native_appPublicKey, JniHandleOwnership.DoNotTransfer);
			string developerPayloadPrefix = JNIEnv.GetString (native_developerPayloadPrefix, JniHandleOwnership.DoNotTransfer);
			__this.AlbeTro_init (activity, listener, appPublicKey, developerPayloadPrefix, skipCheckIfPayloadIsEmpty);
		}
#pragma warning restore 0169

		static IntPtr id_albeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z;
		/// <summary>
		/// Takes the activity, a listener for callbacks, two strings and a flag; the descriptor's
		/// final Z is the JNI code for the boolean parameter.
		/// </summary>
		[Register ("albeTro_init", "(Landroid/app/Activity;LAlbeTro/AndroidBillingV3$Listener;Ljava/lang/String;Ljava/lang/String;Z)V", "GetAlbeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_ZHandler")]
		public virtual unsafe void AlbeTro_init (global::Android.App.Activity activity, global::AlbeTro.AndroidBillingV3.IListener listener, string appPublicKey, string developerPayloadPrefix, bool skipCheckIfPayloadIsEmpty)
		{
			if (id_albeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z == IntPtr.Zero)
				id_albeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "albeTro_init", "(Landroid/app/Activity;LAlbeTro/AndroidBillingV3$Listener;Ljava/lang/String;Ljava/lang/String;Z)V");
			// NewString creates local references that Java does not free while this managed code
			// keeps running, so both are created before the try and released in its finally.
			IntPtr native_appPublicKey = JNIEnv.NewString (appPublicKey);
			IntPtr native_developerPayloadPrefix = JNIEnv.NewString (developerPayloadPrefix);
			try {
				// Five slots, one per Java parameter in declaration order; the order must match
				// the descriptor, because JNI reads the arguments by position.
				JValue* __args = stackalloc JValue [5];
				__args [0] = new JValue (activity);
				__args [1] = new JValue (listener);
				__args [2] = new JValue (native_appPublicKey);
				__args [3] = new JValue (native_developerPayloadPrefix);
				__args [4] = new JValue (skipCheckIfPayloadIsEmpty);

				// Same dispatch rule as AlbeTro_enableDebugLogging: virtual for the exact type,
				// non-virtual for a subclass so its override is not re-entered.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_albeTro_init_Landroid_app_Activity_LAlbeTro_AndroidBillingV3_Listener_Ljava_lang_String_Ljava_lang_String_Z, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "albeTro_init", "(Landroid/app/Activity;LAlbeTro/AndroidBillingV3$Listener;Ljava/lang/String;Ljava/lang/String;Z)V"), __args);
			} finally {
				// Local references otherwise stay alive until the current JNI frame ends, and the
				// local reference table is bounded. Releasing them here lets init be called
				// repeatedly without filling that table.
				JNIEnv.DeleteLocalRef (native_appPublicKey);
				JNIEnv.DeleteLocalRef (native_developerPayloadPrefix);
			}
		}

		/// <summary>
		/// Delegate cache for the purchase-flow callback, created on first request and then reused.
		/// </summary>
		static Delegate cb_albeTro_launchPurchaseFlow_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetAlbeTro_launchPurchaseFlow_Ljava_lang_String_Handler ()
		{
			if (cb_albeTro_launchPurchaseFlow_Ljava_lang_String_ == null)
				cb_albeTro_launchPurchaseFlow_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_AlbeTro_launchPurchaseFlow_Ljava_lang_String_);
			return cb_albeTro_launchPurchaseFlow_Ljava_lang_String_;
		}

		/// <summary>
		/// Converts the Java sku string to a .NET string and calls the virtual method, so a managed
		/// override receives ordinary managed arguments.
		/// </summary>
		static void n_AlbeTro_launchPurchaseFlow_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sku)
		{
			global::AlbeTro.AndroidBillingV3 __this = global::Java.Lang.Object.GetObject<global::AlbeTro.AndroidBillingV3> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string sku = JNIEnv.GetString (native_sku, JniHandleOwnership.DoNotTransfer);
			__this.AlbeTro_launchPurchaseFlow (sku);
		}
#pragma warning restore 0169

		static IntPtr id_albeTro_launchPurchaseFlow_Ljava_lang_String_;
		[Register ("albeTro_launchPurchaseFlow", "(Ljava/lang/String;)V", "GetAlbeTro_launchPurchaseFlow_Ljava_lang_String_Handler")]
		public virtual unsafe void AlbeTro_launchPurchaseFlow (string sku)
		{
			if (id_albeTro_launchPurchaseFlow_Ljava_lang_String_ == IntPtr.Zero)
				id_albeTro_launchPurchaseFlow_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "albeTro_launchPurchaseFlow", "(Ljava/lang/String;)V");
			// The sku is copied into a Java string before the call and released in the finally,
			// even when the Java method throws.
			IntPtr native_sku = JNIEnv.NewString (sku);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_sku);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_albeTro_launchPurchaseFlow_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "albeTro_launchPurchaseFlow", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_sku);
			}
		}

		/// <summary>
		/// Delegate cache for the inventory query callback, whose delegate type carries two extra
		/// handles, one per array parameter.
		/// </summary>
		static Delegate cb_albeTro_queryInventory_arrayLjava_lang_String_arrayZ;
#pragma warning disable 0169
		static Delegate GetAlbeTro_queryInventory_arrayLjava_lang_String_arrayZHandler ()
		{
			if (cb_albeTro_queryInventory_arrayLjava_lang_String_arrayZ == null)
				cb_albeTro_queryInventory_arrayLjava_lang_String_arrayZ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_AlbeTro_queryInventory_arrayLjava_lang_String_arrayZ);
			return cb_albeTro_queryInventory_arrayLjava_lang_String_arrayZ;
		}

		/// <summary>
		/// Arrays are copied both ways. Java's arrays are copied into managed arrays, the override
		/// runs, and then any element the override changed is copied back. Example: if the override
		/// sets consumableTypes[1] to true, Java sees true at index 1 once this returns.
		/// </summary>
		static void n_AlbeTro_queryInventory_arrayLjava_lang_String_arrayZ (IntPtr jnienv, IntPtr native__this, IntPtr native_skus, IntPtr native_consumableTypes)
		{
			global::AlbeTro.AndroidBillingV3 __this = global::Java.Lang.Object.GetObject<global::AlbeTro.AndroidBillingV3> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string[] skus = (string[]) JNIEnv.GetArray (native_skus, JniHandleOwnership.DoNotTransfer, typeof (string));
			bool[] consumableTypes = (bool[]) JNIEnv.GetArray (native_consumableTypes, JniHandleOwnership.DoNotTransfer, typeof (bool));
			__this.AlbeTro_queryInventory (skus, consumableTypes);
			// A null Java array yields a null managed array, and there is nothing to copy back in
			// that case.
			if (skus != null)
				JNIEnv.CopyArray (skus, native_skus);
			if (consumableTypes != null)
				JNIEnv.CopyArray (consumableTypes, native_consumableTypes);
		}
#pragma warning restore 0169

		static IntPtr id_albeTro_queryInventory_arrayLjava_lang_String_arrayZ;
		[Register ("albeTro_queryInventory", "([Ljava/lang/String;[Z)V", "GetAlbeTro_queryInventory_arrayLjava_lang_String_arrayZHandler")]
		public virtual unsafe void AlbeTro_queryInventory (string[] skus, bool[] consumableTypes)
		{
			if (id_albeTro_queryInventory_arrayLjava_lang_String_arrayZ == IntPtr.Zero)
				id_albeTro_queryInventory_arrayLjava_lang_String_arrayZ = JNIEnv.GetMethodID (class_ref, "albeTro_queryInventory", "([Ljava/lang/String;[Z)V");
			// NewArray copies the managed elements into new Java arrays; the two arrays are passed
			// separately and matched by index in the descriptor ([Ljava/lang/String; and [Z).
			IntPtr native_skus = JNIEnv.NewArray (skus);
			IntPtr native_consumableTypes = JNIEnv.NewArray (consumableTypes);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_skus);
				__args [1] = new JValue (native_consumableTypes);

				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_albeTro_queryInventory_arrayLjava_lang_String_arrayZ, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "albeTro_queryInventory", "([Ljava/lang/String;[Z)V"), __args);
			} finally {
				// Copying back after the call gives the arrays in-out behaviour: if Java writes
				// skus[0] = "x", the caller's skus[0] becomes "x". A null input array is neither
				// copied back nor deleted.
				if (skus != null) {
					JNIEnv.CopyArray (native_skus, skus);
					JNIEnv.DeleteLocalRef (native_skus);
				}
				if (consumableTypes != null) {
					JNIEnv.CopyArray (native_consumableTypes, consumableTypes);
					JNIEnv.DeleteLocalRef (native_consumableTypes);
				}
			}
		}

		/// <summary>
		/// Wraps a Java object that implements the Listener interface so managed code can call it
		/// through IListener; the Register attribute gives it the same Java name as that interface.
		/// </summary>
		[Register ("AlbeTro/AndroidBillingV3$Listener", DoNotGenerateAcw=true)]
		internal class IListenerInvoker : global::Java.Lang.Object, IListener {

			/// <summary>
			/// Class reference of the Listener interface, resolved once when the type initializes;
			/// Validate checks each wrapped handle against it.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("AlbeTro/AndroidBillingV3$Listener");
			/// <summary>
			/// Global reference to the concrete Java class of the wrapped object. Method IDs are
			/// resolved against it, so each invoker resolves its own.
			/// </summary>
			IntPtr class_ref;

			public static IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<AlbeTro.AndroidBillingV3.IListener> (handle, transfer);
			}

			/// <summary>
			/// Runs as the argument to the base constructor, so a handle that is not a Listener is
			/// rejected before any wrapper state exists; the message names the handle's real Java
			/// class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle), "AlbeTro.AndroidBillingV3.Listener"));
				return handle;
			}

			/// <summary>
			/// Releases the per-instance global class reference before the base disposal. Setting
			/// the field to zero makes a second Dispose skip the deletion, so the reference is not
			/// freed twice.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}

			/// <summary>
			/// GetObjectClass returns a local reference, which dies with the current JNI frame. It
			/// is promoted to a global reference so the invoker can use it in later calls, and the
			/// local copy is then dropped.
			/// </summary>
			public IListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Unlike the outer class, the threshold class here is the wrapped object's own runtime
			/// class, not the interface.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IListenerInvoker); }
			}

			/// <summary>
			/// Cached delegate for the Java-to-managed item data callback; the connector strings on
			/// IListener name its getter inside this invoker.
			/// </summary>
			static Delegate cb_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_;
#pragma warning disable 0169
			static Delegate GetOnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_Handler ()
			{
				if (cb_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ == null)
					cb_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, int, IntPtr>) n_OnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_);
				return cb_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_;
			}

			/// <summary>
			/// Called by Java on a managed IListener implementation. The five string handles become
			/// .NET strings, and priceAmountMicros arrives as a plain int with no conversion.
			/// </summary>
			static void n_OnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sku, IntPtr native_title, IntPtr native_description, IntPtr native_price, int priceAmountMicros, IntPtr native_priceCurrencyCode)
			{
				global::AlbeTro.AndroidBillingV3.IListener __this = global::Java.Lang.Object.GetObject<global::AlbeTro.AndroidBillingV3.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string sku = JNIEnv.GetString (native_sku, JniHandleOwnership.DoNotTransfer);
				string title = JNIEnv.GetString (native_title, JniHandleOwnership.DoNotTransfer);
				string description = JNIEnv.GetString (native_description, JniHandleOwnership.DoNotTransfer);
				string price = JNIEnv.GetString (native_price, JniHandleOwnership.DoNotTransfer);
				string priceCurrencyCode = JNIEnv.GetString (native_priceCurrencyCode, JniHandleOwnership.DoNotTransfer);
				__this.OnItemDataReceived (sku, title, description, price, priceAmountMicros, priceCurrencyCode);
			}
#pragma warning restore 0169

			/// <summary>
			/// An instance field rather than a static one, because it is resolved against this
			/// invoker's own class_ref, and another invoker may wrap a different Java class.
			/// </summary>
			IntPtr id_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_;

			[Register ("onItemDataReceived", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ILjava/lang/String;)V", "GetOnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_Handler:AlbeTro.AndroidBillingV3/IListenerInvoker, AlbeTro")]
			public unsafe void OnItemDataReceived (string sku, string title, string description, string price, int priceAmountMicros, string priceCurrencyCode)
			{
				// The lookup uses the object's concrete class, so the ID matches the
				// implementation that will actually run.
				if (id_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ == IntPtr.Zero)
					id_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onItemDataReceived", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ILjava/lang/String;)V");
				IntPtr native_sku = JNIEnv.NewString (sku);
				IntPtr native_title = JNIEnv.NewString (title);
				IntPtr native_description = JNIEnv.NewString (description);
				IntPtr native_price = JNIEnv.NewString (price);
				IntPtr native_priceCurrencyCode = JNIEnv.NewString (priceCurrencyCode);
				try {
					JValue* __args = stackalloc JValue [6];
					__args [0] = new JValue (native_sku);
					__args [1] = new JValue (native_title);
					__args [2] = new JValue (native_description);
					__args [3] = new JValue (native_price);
					__args [4] = new JValue (priceAmountMicros);
					__args [5] = new JValue (native_priceCurrencyCode);
					// A plain virtual call is enough here, because the Java object's
					// implementation is always the target and no managed override is involved.
					JNIEnv.CallVoidMethod (Handle, id_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_, __args);
				} finally {
					// Every local string reference made before the try is deleted, on success and
					// on failure alike.
					JNIEnv.DeleteLocalRef (native_sku);
					JNIEnv.DeleteLocalRef (native_title);
					JNIEnv.DeleteLocalRef (native_description);
					JNIEnv.DeleteLocalRef (native_price);
					JNIEnv.DeleteLocalRef (native_priceCurrencyCode);
				}
			}

			/// <summary>
			/// Delegate cache for the revocation callback, built on first request.
			/// </summary>
			static Delegate cb_onItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_;
#pragma warning disable 0169
			static Delegate GetOnItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_Handler ()
			{
				if (cb_onItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_ == null)
					cb_onItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, int, IntPtr, IntPtr, long, IntPtr>) n_OnItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_);
				return cb_onItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_;
			}

			/// <summary>
			/// purchaseState arrives as an int and purchaseTime as a long (J in the descriptor), so
			/// only the four strings need converting.
			/// </summary>
			static void n_OnItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sku, int purchaseState, IntPtr native_purchaseToken, IntPtr native_orderId, long purchaseTime, IntPtr native_developerPayload)
			{
				global::AlbeTro.AndroidBillingV3.IListener __this = global::Java.Lang.Object.GetObject<global::AlbeTro.AndroidBillingV3.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string sku = JNIEnv.GetString (native_sku, JniHandleOwnership.DoNotTransfer);
				string purchaseToken = JNIEnv.GetString (native_purchaseToken, JniHandleOwnership.DoNotTransfer);
				string orderId = JNIEnv.GetString (native_orderId, JniHandleOwnership.DoNotTransfer);
				string developerPayload = JNIEnv.GetString (native_developerPayload, JniHandleOwnership.DoNotTransfer);
				__this.OnItemRevoked (sku, purchaseState, purchaseToken, orderId, purchaseTime, developerPayload);
			}
#pragma warning restore 0169

			/// <summary>
			/// Method ID cached per invoker, for the same reason as the other listener IDs: it
			/// belongs to this instance's class_ref.
			/// </summary>
			IntPtr id_onItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_;

			[Register ("onItemRevoked", "(Ljava/lang/String;ILjava/lang/String;Ljava/lang/String;JLjava/lang/String;)V", "GetOnItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_Handler:AlbeTro.AndroidBillingV3/IListenerInvoker, AlbeTro")]
			public unsafe void OnItemRevoked (string sku, int purchaseState, string purchaseToken, string orderId, long purchaseTime, string developerPayload)
			{
				if (id_onItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_ == IntPtr.Zero)
					id_onItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onItemRevoked", "(Ljava/lang/String;ILjava/lang/String;Ljava/lang/String;JLjava/lang/String;)V");
				// Four strings become local references, while the int and the long go into their
				// JValue slots directly, at indices 1 and 4.
				IntPtr native_sku = JNIEnv.NewString (sku);
				IntPtr native_purchaseToken = JNIEnv.NewString (purchaseToken);
				IntPtr native_orderId = JNIEnv.NewString (orderId);
				IntPtr native_developerPayload = JNIEnv.NewString (developerPayload);
				try {
					JValue* __args = stackalloc JValue [6];
					__args [0] = new JValue (native_sku);
					__args [1] = new JValue (purchaseState);
					__args [2] = new JValue (native_purchaseToken);
					__args [3] = new JValue (native_orderId);
					__args [4] = new JValue (purchaseTime);
					__args [5] = new JValue (native_developerPayload);
					JNIEnv.CallVoidMethod (Handle, id_onItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_, __args);
				} finally {
					// Releases the four local strings whether or not the Java callback threw.
					JNIEnv.DeleteLocalRef (native_sku);
					JNIEnv.DeleteLocalRef (native_purchaseToken);
					JNIEnv.DeleteLocalRef (native_orderId);
					JNIEnv.DeleteLocalRef (native_developerPayload);
				}
			}

			/// <summary>
			/// Delegate cache for the purchase-result callback; its delegate type has a bool where
			/// the revocation callback has an int.
			/// </summary>
			static Delegate cb_onPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_;
#pragma warning disable 0169
			static Delegate GetOnPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_Handler ()
			{
				if (cb_onPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_ == null)
					cb_onPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool, IntPtr, IntPtr, long, IntPtr>) n_OnPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_);
				return cb_onPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_;
			}

			/// <summary>
			/// Same conversion as the revocation entry point, except that the second argument is a
			/// boolean (Z) instead of an int.
			/// </summary>
			static void n_OnPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_sku, bool isSuccess, IntPtr native_purchaseToken, IntPtr native_orderId, long purchaseTime, IntPtr native_developerPayload)
			{
				global::AlbeTro.AndroidBillingV3.IListener __this = global::Java.Lang.Object.GetObject<global::AlbeTro.AndroidBillingV3.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string sku = JNIEnv.GetString (native_sku, JniHandleOwnership.DoNotTransfer);
				string purchaseToken = JNIEnv.GetString (native_purchaseToken, JniHandleOwnership.DoNotTransfer);
				string orderId = JNIEnv.GetString (native_orderId, JniHandleOwnership.DoNotTransfer);
				string developerPayload = JNIEnv.GetString (native_developerPayload, JniHandleOwnership.DoNotTransfer);
				__this.OnPurchaseFinished (sku, isSuccess, purchaseToken, orderId, purchaseTime, developerPayload);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-invoker cache of the purchase-result method ID, resolved against class_ref the
			/// first time it is used.
			/// </summary>
			IntPtr id_onPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_;

			[Register ("onPurchaseFinished", "(Ljava/lang/String;ZLjava/lang/String;Ljava/lang/String;JLjava/lang/String;)V", "GetOnPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_Handler:AlbeTro.AndroidBillingV3/IListenerInvoker, AlbeTro")]
			public unsafe void OnPurchaseFinished (string sku, bool isSuccess, string purchaseToken, string orderId, long purchaseTime, string developerPayload)
			{
				// Resolved on the first call through this invoker and reused after that.
				if (id_onPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_ == IntPtr.Zero)
					id_onPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onPurchaseFinished", "(Ljava/lang/String;ZLjava/lang/String;Ljava/lang/String;JLjava/lang/String;)V");
				IntPtr native_sku = JNIEnv.NewString (sku);
				IntPtr native_purchaseToken = JNIEnv.NewString (purchaseToken);
				IntPtr native_orderId = JNIEnv.NewString (orderId);
				IntPtr native_developerPayload = JNIEnv.NewString (developerPayload);
				try {
					JValue* __args = stackalloc JValue [6];
					__args [0] = new JValue (native_sku);
					// isSuccess occupies slot 1, matching the Z that follows the first string in
					// the descriptor.
					__args [1] = new JValue (isSuccess);
					__args [2] = new JValue (native_purchaseToken);
					__args [3] = new JValue (native_orderId);
					__args [4] = new JValue (purchaseTime);
					__args [5] = new JValue (native_developerPayload);
					JNIEnv.CallVoidMethod (Handle, id_onPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_, __args);
				} finally {
					// Deletes the local string references in the same order in which they were
					// created.
					JNIEnv.DeleteLocalRef (native_sku);
					JNIEnv.DeleteLocalRef (native_purchaseToken);
					JNIEnv.DeleteLocalRef (native_orderId);
					JNIEnv.DeleteLocalRef (native_developerPayload);
				}
			}
		}

		/// <summary>
		/// Carries one item data callback to event handlers. Values are fixed in the constructor
		/// and exposed only through getters, so every handler sees the same data.
		/// </summary>
		public class ItemDataReceivedEventArgs : global::System.EventArgs {

			/// <summary>
			/// Arguments are stored unchanged, so a null string from Java stays null here.
			/// </summary>
			public ItemDataReceivedEventArgs (string sku, string title, string description, string price, int priceAmountMicros, string priceCurrencyCode)
			{
				this.sku = sku;
				this.title = title;
				this.description = description;
				this.price = price;
				this.priceAmountMicros = priceAmountMicros;
				this.priceCurrencyCode = priceCurrencyCode;
			}

			string sku;
			public string Sku {
				get { return sku; }
			}

			string title;
			public string Title {
				get { return title; }
			}

			string description;
			public string Description {
				get { return description; }
			}

			string price;
			public string Price {
				get { return price; }
			}

			int priceAmountMicros;
			public int PriceAmountMicros {
				get { return priceAmountMicros; }
			}

			string priceCurrencyCode;
			public string PriceCurrencyCode {
				get { return priceCurrencyCode; }
			}
		}

		/// <summary>
		/// Carries one revocation callback to event handlers; its fields are set once and cannot be
		/// changed afterwards.
		/// </summary>
		public class ItemRevokedEventArgs : global::System.EventArgs {

			public ItemRevokedEventArgs (string sku, int purchaseState, string purchaseToken, string orderId, long purchaseTime, string developerPayload)
			{
				this.sku = sku;
				this.purchaseState = purchaseState;
				this.purchaseToken = purchaseToken;
				this.orderId = orderId;
				this.purchaseTime = purchaseTime;
				this.developerPayload = developerPayload;
			}

			string sku;
			public string Sku {
				get { return sku; }
			}

			int purchaseState;
			public int PurchaseState {
				get { return purchaseState; }
			}

			string purchaseToken;
			public string PurchaseToken {
				get { return purchaseToken; }
			}

			string orderId;
			public string OrderId {
				get { return orderId; }
			}

			/// <summary>
			/// Kept as a long, so the 64-bit value from Java's J parameter is not truncated.
			/// </summary>
			long purchaseTime;
			public long PurchaseTime {
				get { return purchaseTime; }
			}

			string developerPayload;
			public string DeveloperPayload {
				get { return developerPayload; }
			}
		}

		/// <summary>
		/// Carries one purchase-result callback to event handlers; it differs from the revocation
		/// arguments only in having an IsSuccess flag in place of PurchaseState.
		/// </summary>
		public class PurchaseFinishedEventArgs : global::System.EventArgs {

			public PurchaseFinishedEventArgs (string sku, bool isSuccess, string purchaseToken, string orderId, long purchaseTime, string developerPayload)
			{
				this.sku = sku;
				this.isSuccess = isSuccess;
				this.purchaseToken = purchaseToken;
				this.orderId = orderId;
				this.purchaseTime = purchaseTime;
				this.developerPayload = developerPayload;
			}

			string sku;
			public string Sku {
				get { return sku; }
			}

			bool isSuccess;
			public bool IsSuccess {
				get { return isSuccess; }
			}

			string purchaseToken;
			public string PurchaseToken {
				get { return purchaseToken; }
			}

			string orderId;
			public string OrderId {
				get { return orderId; }
			}

			long purchaseTime;
			public long PurchaseTime {
				get { return purchaseTime; }
			}

			string developerPayload;
			public string DeveloperPayload {
				get { return developerPayload; }
			}
		}
		/// <summary>
		/// A Java object whose Listener calls land in these managed methods; each method raises the
		/// matching handler with the stored sender.
		/// </summary>
		[Register ("mono/AlbeTro/AndroidBillingV3_ListenerImplementor")]
		internal sealed class IListenerImplementor : global::Java.Lang.Object, IListener
		{
			/// <summary>
			/// Sent as the sender argument to every handler, and supplied once at construction.
			/// </summary>
			object sender;

			/// <summary>
			/// Creates the Java side through its no-argument constructor, registering the managed
			/// peer before that constructor runs.
			/// </summary>
			public IListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/AlbeTro/AndroidBillingV3_ListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
				this.sender = sender;
			}


#pragma warning disable 0169
			/// <summary>
			/// The handler is held as a public field, so callers combine or remove delegates on it
			/// directly.
			/// </summary>
			public EventHandler<global::AlbeTro.AndroidBillingV3.ItemDataReceivedEventArgs> OnItemDataReceivedHandler;
			public void OnItemDataReceived (string sku, string title, string description, string price, int priceAmountMicros, string priceCurrencyCode)
			{
				// The field is copied into a local before the null check, so a handler removed
				// between the check and the call cannot cause a null invocation.
				EventHandler<global::AlbeTro.AndroidBillingV3.ItemDataReceivedEventArgs> __h = OnItemDataReceivedHandler;
				if (__h != null)
					__h (sender, new global::AlbeTro.AndroidBillingV3.ItemDataReceivedEventArgs (sku, title, description, price, priceAmountMicros, priceCurrencyCode));
			}
#pragma warning restore 0169

#pragma warning disable 0169
			public EventHandler<global::AlbeTro.AndroidBillingV3.ItemRevokedEventArgs> OnItemRevokedHandler;
			public void OnItemRevoked (string sku, int purchaseState, string purchaseToken, string orderId, long purchaseTime, string developerPayload)
			{
				// Same copy-then-check pattern: if no handler is attached, the callback is dropped
				// and no EventArgs object is created.
				EventHandler<global::AlbeTro.AndroidBillingV3.ItemRevokedEventArgs> __h = OnItemRevokedHandler;
				if (__h != null)
					__h (sender, new global::AlbeTro.AndroidBillingV3.ItemRevokedEventArgs (sku, purchaseState, purchaseToken, orderId, purchaseTime, developerPayload));
			}
#pragma warning restore 0169

#pragma warning disable 0169
			public EventHandler<global::AlbeTro.AndroidBillingV3.PurchaseFinishedEventArgs> OnPurchaseFinishedHandler;
			public void OnPurchaseFinished (string sku, bool isSuccess, string purchaseToken, string orderId, long purchaseTime, string developerPayload)
			{
				// Raises the purchase-result handler only when one is attached; the arguments pass
				// straight into PurchaseFinishedEventArgs.
				EventHandler<global::AlbeTro.AndroidBillingV3.PurchaseFinishedEventArgs> __h = OnPurchaseFinishedHandler;
				if (__h != null)
					__h (sender, new global::AlbeTro.AndroidBillingV3.PurchaseFinishedEventArgs (sku, isSuccess, purchaseToken, orderId, purchaseTime, developerPayload));
			}
#pragma warning restore 0169

			/// <summary>
			/// True only when all three handler fields are null. After the last subscriber of the
			/// last event is removed, this lets a caller see that the implementor no longer serves
			/// anyone.
			/// </summary>
			internal static bool __IsEmpty (IListenerImplementor value)
			{
				return value.OnItemDataReceivedHandler == null && value.OnItemRevokedHandler == null && value.OnPurchaseFinishedHandler == null;
			}
		}

		/// <summary>
		/// The third Register argument names IListenerInvoker as the type used to wrap Java objects
		/// of this interface. Implementations must also be Java objects, as the IJavaObject base
		/// requires.
		/// </summary>
		[Register ("AlbeTro/AndroidBillingV3$Listener", "", "AlbeTro.AndroidBillingV3/IListenerInvoker")]
		public interface IListener : IJavaObject, IDisposable {

			/// <summary>
			/// Each connector string names a handler getter inside IListenerInvoker; Java uses it
			/// to reach a managed implementation of this method.
			/// </summary>
			[Register ("onItemDataReceived", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;ILjava/lang/String;)V", "GetOnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_Handler:AlbeTro.AndroidBillingV3/IListenerInvoker, AlbeTro")]
			void OnItemDataReceived (string sku, string title, string description, string price, int priceAmountMicros, string priceCurrencyCode);

			[Register ("onItemRevoked", "(Ljava/lang/String;ILjava/lang/String;Ljava/lang/String;JLjava/lang/String;)V", "GetOnItemRevoked_Ljava_lang_String_ILjava_lang_String_Ljava_lang_String_JLjava_lang_String_Handler:AlbeTro.AndroidBillingV3/IListenerInvoker, AlbeTro")]
			void OnItemRevoked (string sku, int purchaseState, string purchaseToken, string orderId, long purchaseTime, string developerPayload);

			/// <summary>
			/// Differs from the revocation callback only in its second parameter, a boolean (Z)
			/// that reports success.
			/// </summary>
			[Register ("onPurchaseFinished", "(Ljava/lang/String;ZLjava/lang/String;Ljava/lang/String;JLjava/lang/String;)V", "GetOnPurchaseFinished_Ljava_lang_String_ZLjava_lang_String_Ljava_lang_String_JLjava_lang_String_Handler:AlbeTro.AndroidBillingV3/IListenerInvoker, AlbeTro")]
			void OnPurchaseFinished (string sku, bool isSuccess, string purchaseToken, string orderId, long purchaseTime, string developerPayload);

		}
	}
}
