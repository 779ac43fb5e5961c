/*
 * Lets managed code drive a Java class through JNI and lets that Java class call back into managed
 * overrides. Each Java method gets a cached method ID and a handler delegate. The public virtual
 * wrapper calls into Java, while the static n_ method receives Java's call, turns the raw handles
 * into managed objects and invokes the virtual member. The nested listener types cover both
 * directions: one invoker calls an existing Java listener, one implementor raises managed
 * EventHandler fields when Java calls it, and NativeListener wraps a concrete Java listener class.
 * StoreType exposes a Java enum's constants, valueOf and values.
 */
using System;
using Android.Runtime;
using Android.Support.V4.App;

namespace ElmeRia.Android {

	/// <summary>
	/// Binds this managed type to the named Java class, and DoNotGenerateAcw stops a Java wrapper
	/// class from being produced, because the Java class already exists and is used as it is.
	/// </summary>
	[global::Android.Runtime.Register ("ElmeRia/Android/OffersNative", DoNotGenerateAcw=true)]
	public class OffersNative : global::Java.Lang.Object {

		/// <summary>
		/// Holds the cached JNI class reference and starts at zero; `new` hides the base member of
		/// the same name so this class keeps its own cache.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				// FindClass with a ref argument looks the class up on the first read, stores it in
				// java_class_handle, and returns the stored value on later reads.
				return JNIEnv.FindClass ("ElmeRia/Android/OffersNative", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType are compared against GetType() in every wrapper below
		/// to choose between virtual and non-virtual Java calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (OffersNative); }
		}

		/// <summary>
		/// Used by the runtime to wrap a Java object that already exists; transfer says whether
		/// this wrapper takes over the reference or only borrows it.
		/// </summary>
		protected OffersNative (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Zero means the no-argument constructor ID has not been looked up yet; it is filled once
		/// and then reused.
		/// </summary>
		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public OffersNative () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A handle is already set when the Java side created the object first, so creating a
			// second Java instance here would give the wrapper two peers.
			if (Handle != IntPtr.Zero)
				return;

			// For a managed subclass, the Java instance is created from the subclass's own type,
			// so the Java peer matches the subclass and its overrides can be reached from Java.
			if (GetType () != typeof (OffersNative)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// Lazy lookup: the ID is fetched on the first direct construction only.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// TransferLocalRef hands the new local reference to the wrapper, which then owns and
			// releases it.
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		/// <summary>
		/// The static field keeps the delegate reachable for as long as Java may call it, and the
		/// null check makes every call to the getter return the same delegate.
		/// </summary>
		static Delegate cb_activateUI;
		static IntPtr id_activateUI;
#pragma warning disable 0169
		/// <summary>
		/// The runtime finds this getter by the name given in the Register attribute on ActivateUI,
		/// and binds Java's native activateUI to the delegate it returns.
		/// </summary>
		static Delegate GetActivateUIHandler ()
		{
			if (cb_activateUI == null)
				cb_activateUI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_ActivateUI);
			return cb_activateUI;
		}

		/// <summary>
		/// Java enters managed code here; DoNotTransfer is used because Java still owns the this
		/// reference, and the virtual call lets a subclass override run.
		/// </summary>
		static void n_ActivateUI (IntPtr jnienv, IntPtr native__this)
		{
			ElmeRia.Android.OffersNative __this = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.ActivateUI ();
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("activateUI", "()V", "GetActivateUIHandler")]
		public virtual void ActivateUI ()
		{
			if (id_activateUI == IntPtr.Zero)
				id_activateUI = JNIEnv.GetMethodID (class_ref, "activateUI", "()V");
			// Exact type: a normal virtual Java call. Subclass: a non-virtual call on
			// ThresholdClass, so that a subclass override calling base.ActivateUI() runs Java's
			// own activateUI instead of being sent back to the same override. For example, with
			// MyOffers overriding ActivateUI, GetType() is MyOffers rather than OffersNative, so
			// the else branch is taken.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_activateUI);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "activateUI", "()V"));
		}

		/// <summary>
		/// Cached delegate and method ID for closeSession, filled lazily the same way as those for
		/// activateUI.
		/// </summary>
		static Delegate cb_closeSession;
		static IntPtr id_closeSession;
#pragma warning disable 0169
		static Delegate GetCloseSessionHandler ()
		{
			if (cb_closeSession == null)
				cb_closeSession = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_CloseSession);
			return cb_closeSession;
		}

		/// <summary>
		/// Entry point for Java's closeSession call; it resolves the existing managed wrapper and
		/// dispatches to the virtual CloseSession.
		/// </summary>
		static void n_CloseSession (IntPtr jnienv, IntPtr native__this)
		{
			ElmeRia.Android.OffersNative __this = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.CloseSession ();
		}
#pragma warning restore 0169

		[global::Android.Runtime.Register ("closeSession", "()V", "GetCloseSessionHandler")]
		public virtual void CloseSession ()
		{
			if (id_closeSession == IntPtr.Zero)
				id_closeSession = JNIEnv.GetMethodID (class_ref, "closeSession", "()V");
			// Same dispatch rule as in ActivateUI: only a subclass takes the non-virtual path.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_closeSession);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "closeSession", "()V"));
		}

		/// <summary>
		/// Cached delegate and method ID for deactivateUI; both stay null or zero until first use.
		/// </summary>
		static Delegate cb_deactivateUI;
		static IntPtr id_deactivateUI;
#pragma warning disable 0169
		static Delegate GetDeactivateUIHandler ()
		{
			if (cb_deactivateUI == null)
				cb_deactivateUI = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_DeactivateUI);
			return cb_deactivateUI;
		}

		static void n_DeactivateUI (IntPtr jnienv, IntPtr native__this)
		{
			ElmeRia.Android.OffersNative __this = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.DeactivateUI ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Calls Java's deactivateUI with no arguments, using the same virtual or non-virtual
		/// choice as the other wrappers.
		/// </summary>
		[global::Android.Runtime.Register ("deactivateUI", "()V", "GetDeactivateUIHandler")]
		public virtual void DeactivateUI ()
		{
			if (id_deactivateUI == IntPtr.Zero)
				id_deactivateUI = JNIEnv.GetMethodID (class_ref, "deactivateUI", "()V");
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (Handle, id_deactivateUI);
			else
				JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "deactivateUI", "()V"));
		}

		/// <summary>
		/// The long member names spell out init's JNI parameter list, which keeps them apart from
		/// any other init overload.
		/// </summary>
		static Delegate cb_init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_;
		static IntPtr id_init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_;
#pragma warning disable 0169
		static Delegate GetInit_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_Handler ()
		{
			if (cb_init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_ == null)
				cb_init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_Init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_);
			return cb_init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_;
		}

		/// <summary>
		/// Each raw argument is turned back into its managed form: the activity, the listener, the
		/// theme as a managed string and the StoreType wrapper. All use DoNotTransfer because the
		/// references belong to the Java caller.
		/// </summary>
		static void n_Init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, IntPtr native_theme, IntPtr native_p3)
		{
			ElmeRia.Android.OffersNative __this = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Support.V4.App.FragmentActivity p0 = global::Java.Lang.Object.GetObject<global::Android.Support.V4.App.FragmentActivity> (native_p0, JniHandleOwnership.DoNotTransfer);
			ElmeRia.Android.OffersNative.IListener p1 = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative.IListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			string theme = JNIEnv.GetString (native_theme, JniHandleOwnership.DoNotTransfer);
			ElmeRia.Android.OffersNative.StoreType p3 = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative.StoreType> (native_p3, JniHandleOwnership.DoNotTransfer);
			__this.Init (p0, p1, theme, p3);
		}
#pragma warning restore 0169

		/// <summary>
		/// The JNI signature fixes the argument order: activity, then listener, then theme string,
		/// then store type.
		/// </summary>
		[global::Android.Runtime.Register ("init", "(Landroid/support/v4/app/FragmentActivity;LElmeRia/Android/OffersNative$Listener;Ljava/lang/String;LElmeRia/Android/OffersNative$StoreType;)V", "GetInit_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_Handler")]
		public virtual void Init (global::Android.Support.V4.App.FragmentActivity p0, ElmeRia.Android.OffersNative.IListener p1, string theme, ElmeRia.Android.OffersNative.StoreType p3)
		{
			if (id_init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_ == IntPtr.Zero)
				id_init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_ = JNIEnv.GetMethodID (class_ref, "init", "(Landroid/support/v4/app/FragmentActivity;LElmeRia/Android/OffersNative$Listener;Ljava/lang/String;LElmeRia/Android/OffersNative$StoreType;)V");
			// Creates a Java string local reference for theme, which is released after the call
			// returns.
			IntPtr native_theme = JNIEnv.NewString (theme);
			// Each JValue carries the Java handle of its managed argument; the string is passed as
			// its raw handle.
			if (GetType () == ThresholdType)
				JNIEnv.CallVoidMethod  (Handle, id_init_Landroid_support_v4_app_FragmentActivity_LElmeRia_Android_OffersNative_Listener_Ljava_lang_String_LElmeRia_Android_OffersNative_StoreType_, new JValue (p0), new JValue (p1), new JValue (native_theme), new JValue (p3));
			else
				JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "init", "(Landroid/support/v4/app/FragmentActivity;LElmeRia/Android/OffersNative$Listener;Ljava/lang/String;LElmeRia/Android/OffersNative$StoreType;)V"), new JValue (p0), new JValue (p1), new JValue (native_theme), new JValue (p3));
			// Frees the string's local reference so that repeated Init calls do not build up
			// entries in the JNI local reference table.
			JNIEnv.DeleteLocalRef (native_theme);
		}

		/// <summary>
		/// Wraps a Java object that implements Listener but has no managed class of its own, so
		/// that managed calls on the interface reach the Java object.
		/// </summary>
		[global::Android.Runtime.Register ("ElmeRia/Android/OffersNative$Listener", DoNotGenerateAcw=true)]
		internal class IListenerInvoker : global::Java.Lang.Object, IListener {
			/// <summary>
			/// Reference to the Listener interface, read once when the type is first used, and used
			/// only by Validate to check incoming handles.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("ElmeRia/Android/OffersNative$Listener");
			/// <summary>
			/// Per-instance global reference to the wrapped object's own runtime class, so method
			/// IDs are looked up on the class the object actually has.
			/// </summary>
			IntPtr class_ref;

			public static IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<IListener> (handle, transfer);
			}

			/// <summary>
			/// Runs before the base constructor takes the handle, so an object that does not
			/// implement Listener is rejected with an InvalidCastException that names its Java
			/// class.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
							JNIEnv.GetClassNameFromInstance (handle), "ElmeRia.Android.OffersNative.Listener"));
				return handle;
			}

			/// <summary>
			/// Releases the global class reference and zeroes it, so a second Dispose skips the
			/// delete instead of freeing the same reference twice.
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
				// GetObjectClass returns a local reference that is only valid in the current JNI
				// frame; it is promoted to a global reference and the local one is freed.
				IntPtr local_ref = JNIEnv.GetObjectClass (Handle);
				class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IListenerInvoker); }
			}

			/// <summary>
			/// The delegate is static and shared, but the method ID is per instance, because each
			/// invoker looks it up on its own object's class_ref.
			/// </summary>
			static Delegate cb_onOffersClosed;
			IntPtr id_onOffersClosed;
#pragma warning disable 0169
			static Delegate GetOnOffersClosedHandler ()
			{
				if (cb_onOffersClosed == null)
					cb_onOffersClosed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnOffersClosed);
				return cb_onOffersClosed;
			}

			/// <summary>
			/// Java callback entry: it resolves the IListener for the Java object and forwards the
			/// call to it.
			/// </summary>
			static void n_OnOffersClosed (IntPtr jnienv, IntPtr native__this)
			{
				global::ElmeRia.Android.OffersNative.IListener __this = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnOffersClosed ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Always a plain virtual call, so Java dispatches to whatever class the wrapped object
			/// really is.
			/// </summary>
			public void OnOffersClosed ()
			{
				if (id_onOffersClosed == IntPtr.Zero)
					id_onOffersClosed = JNIEnv.GetMethodID (class_ref, "onOffersClosed", "()V");
				JNIEnv.CallVoidMethod (Handle, id_onOffersClosed);
			}

			/// <summary>
			/// Same pattern as onOffersClosed: a shared delegate and a per-instance method ID.
			/// </summary>
			static Delegate cb_onOffersReleased;
			IntPtr id_onOffersReleased;
#pragma warning disable 0169
			static Delegate GetOnOffersReleasedHandler ()
			{
				if (cb_onOffersReleased == null)
					cb_onOffersReleased = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnOffersReleased);
				return cb_onOffersReleased;
			}

			static void n_OnOffersReleased (IntPtr jnienv, IntPtr native__this)
			{
				global::ElmeRia.Android.OffersNative.IListener __this = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnOffersReleased ();
			}
#pragma warning restore 0169

			/// <summary>
			/// The method ID is looked up on this object's class the first time and reused after
			/// that.
			/// </summary>
			public void OnOffersReleased ()
			{
				if (id_onOffersReleased == IntPtr.Zero)
					id_onOffersReleased = JNIEnv.GetMethodID (class_ref, "onOffersReleased", "()V");
				JNIEnv.CallVoidMethod (Handle, id_onOffersReleased);
			}

			/// <summary>
			/// Delegate and per-instance ID for onPauseDrawing.
			/// </summary>
			static Delegate cb_onPauseDrawing;
			IntPtr id_onPauseDrawing;
#pragma warning disable 0169
			static Delegate GetOnPauseDrawingHandler ()
			{
				if (cb_onPauseDrawing == null)
					cb_onPauseDrawing = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnPauseDrawing);
				return cb_onPauseDrawing;
			}

			static void n_OnPauseDrawing (IntPtr jnienv, IntPtr native__this)
			{
				global::ElmeRia.Android.OffersNative.IListener __this = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnPauseDrawing ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Forwards to the wrapped Java object's onPauseDrawing.
			/// </summary>
			public void OnPauseDrawing ()
			{
				if (id_onPauseDrawing == IntPtr.Zero)
					id_onPauseDrawing = JNIEnv.GetMethodID (class_ref, "onPauseDrawing", "()V");
				JNIEnv.CallVoidMethod (Handle, id_onPauseDrawing);
			}

			/// <summary>
			/// Delegate and per-instance ID for onRestartDrawing.
			/// </summary>
			static Delegate cb_onRestartDrawing;
			IntPtr id_onRestartDrawing;
#pragma warning disable 0169
			static Delegate GetOnRestartDrawingHandler ()
			{
				if (cb_onRestartDrawing == null)
					cb_onRestartDrawing = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnRestartDrawing);
				return cb_onRestartDrawing;
			}

			static void n_OnRestartDrawing (IntPtr jnienv, IntPtr native__this)
			{
				global::ElmeRia.Android.OffersNative.IListener __this = global::Java.Lang.Object.GetObject<ElmeRia.Android.OffersNative.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnRestartDrawing ();
			}
#pragma warning restore 0169

			/// <summary>
			/// Forwards to the wrapped Java object's onRestartDrawing.
			/// </summary>
			public void OnRestartDrawing ()
			{
				if (id_onRestartDrawing == IntPtr.Zero)
					id_onRestartDrawing = JNIEnv.GetMethodID (class_ref, "onRestartDrawing", "()V");
				JNIEnv.CallVoidMethod (Handle, id_onRestartDrawing);
			}

		}

		/// <summary>
		/// Managed implementation of Listener backed by a Java peer class of the registered name;
		/// Java calls on that peer arrive in the methods below, which raise EventHandler fields.
		/// </summary>
		[global::Android.Runtime.Register ("mono/ElmeRia/Android/OffersNative_ListenerImplementor")]
		internal sealed class IListenerImplementor : global::Java.Lang.Object, IListener {
	/// <summary>
	/// Passed as the event source to every handler this implementor raises.
	/// </summary>
	object sender;

	public IListenerImplementor (object sender) : base (
		global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/ElmeRia/Android/OffersNative_ListenerImplementor", "()V"),
		JniHandleOwnership.TransferLocalRef) 
	{
		// Completes the Java instance only after the base constructor has attached the handle that
		// StartCreateInstance returned.
		global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, "()V");
		this.sender = sender;
	}

	public void OnOffersClosed ()
	{
		// Copying the field to a local first means a handler cleared between the check and the
		// call cannot cause a null call.
		var __h = OnOffersClosedHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	/// <summary>
	/// While this is null, an onOffersClosed call from Java does nothing.
	/// </summary>
	public EventHandler OnOffersClosedHandler;

	public void OnOffersReleased ()
	{
		// Same null-safe raise as OnOffersClosed, with a fresh EventArgs for each call.
		var __h = OnOffersReleasedHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public EventHandler OnOffersReleasedHandler;

	public void OnPauseDrawing ()
	{
		// Raises OnPauseDrawingHandler only when one is attached.
		var __h = OnPauseDrawingHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public EventHandler OnPauseDrawingHandler;

	public void OnRestartDrawing ()
	{
		// Raises OnRestartDrawingHandler only when one is attached.
		var __h = OnRestartDrawingHandler;
		if (__h != null)
			__h (sender, new EventArgs ());
	}

	public EventHandler OnRestartDrawingHandler;

			/// <summary>
			/// True only when all four handler fields are null; with any one of them set, for
			/// example only OnPauseDrawingHandler, it returns false.
			/// </summary>
			internal static bool __IsEmpty (IListenerImplementor value)
			{
				return value.OnOffersClosedHandler == null && value.OnOffersReleasedHandler == null && value.OnPauseDrawingHandler == null && value.OnRestartDrawingHandler == null;
			}
		}

		/// <summary>
		/// The third Register argument names IListenerInvoker as the type used to wrap Java objects
		/// that must be seen as IListener.
		/// </summary>
		[global::Android.Runtime.Register ("ElmeRia/Android/OffersNative$Listener", "", "ElmeRia.Android.OffersNative/IListenerInvoker")]
		public interface IListener : IJavaObject {
			

			/// <summary>
			/// The connector string names the handler getter and the type that holds it, so a
			/// managed implementation can be bound to Java's onOffersClosed.
			/// </summary>
			[global::Android.Runtime.Register ("onOffersClosed", "()V", "GetOnOffersClosedHandler:ElmeRia.Android.OffersNative/IListenerInvoker, JalbeTix.Android")]
			void OnOffersClosed ();
			
			/// <summary>
			/// Bound through GetOnOffersReleasedHandler on IListenerInvoker.
			/// </summary>
			[global::Android.Runtime.Register ("onOffersReleased", "()V", "GetOnOffersReleasedHandler:ElmeRia.Android.OffersNative/IListenerInvoker, JalbeTix.Android")]
			void OnOffersReleased ();
			
			/// <summary>
			/// Bound through GetOnPauseDrawingHandler on IListenerInvoker.
			/// </summary>
			[global::Android.Runtime.Register ("onPauseDrawing", "()V", "GetOnPauseDrawingHandler:ElmeRia.Android.OffersNative/IListenerInvoker, JalbeTix.Android")]
			void OnPauseDrawing ();
			
			/// <summary>
			/// Bound through GetOnRestartDrawingHandler on IListenerInvoker.
			/// </summary>
			[global::Android.Runtime.Register ("onRestartDrawing", "()V", "GetOnRestartDrawingHandler:ElmeRia.Android.OffersNative/IListenerInvoker, JalbeTix.Android")]
			void OnRestartDrawing ();
			
		}

		/// <summary>
		/// Wraps a concrete Java class that implements Listener; its methods are virtual so that
		/// managed subclasses can override them, and it uses the same threshold dispatch as
		/// OffersNative.
		/// </summary>
		[global::Android.Runtime.Register ("ElmeRia/Android/OffersNative$NativeListener", DoNotGenerateAcw=true)]
		public class NativeListener : global::Java.Lang.Object, global::ElmeRia.Android.OffersNative.IListener {

			/// <summary>
			/// Class reference cache for NativeListener, separate from the outer class's cache.
			/// </summary>
			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("ElmeRia/Android/OffersNative$NativeListener", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (NativeListener); }
			}

			/// <summary>
			/// This constructor takes an existing Java reference, so instances come from wrapping
			/// Java objects or from subclasses that pass a handle.
			/// </summary>
			protected NativeListener (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			/// <summary>
			/// Unlike in the invoker, the method ID here is static, because it is always looked up
			/// on the fixed NativeListener class.
			/// </summary>
			static Delegate cb_onOffersClosed;
			static IntPtr id_onOffersClosed;
#pragma warning disable 0169
			static Delegate GetOnOffersClosedHandler ()
			{
				if (cb_onOffersClosed == null)
					cb_onOffersClosed = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnOffersClosed);
				return cb_onOffersClosed;
			}

			/// <summary>
			/// Java callback entry that resolves the NativeListener wrapper and dispatches to the
			/// virtual method.
			/// </summary>
			static void n_OnOffersClosed (IntPtr jnienv, IntPtr native__this)
			{
				global::ElmeRia.Android.OffersNative.NativeListener __this = global::Java.Lang.Object.GetObject<global::ElmeRia.Android.OffersNative.NativeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnOffersClosed ();
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("onOffersClosed", "()V", "GetOnOffersClosedHandler")]
			public virtual void OnOffersClosed ()
			{
				if (id_onOffersClosed == IntPtr.Zero)
					id_onOffersClosed = JNIEnv.GetMethodID (class_ref, "onOffersClosed", "()V");
				// A subclass calling base.OnOffersClosed() takes the non-virtual path and runs the
				// Java implementation rather than looping back into itself.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onOffersClosed);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onOffersClosed", "()V"));
			}

			/// <summary>
			/// Static delegate and method ID for onOffersReleased.
			/// </summary>
			static Delegate cb_onOffersReleased;
			static IntPtr id_onOffersReleased;
#pragma warning disable 0169
			static Delegate GetOnOffersReleasedHandler ()
			{
				if (cb_onOffersReleased == null)
					cb_onOffersReleased = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnOffersReleased);
				return cb_onOffersReleased;
			}

			static void n_OnOffersReleased (IntPtr jnienv, IntPtr native__this)
			{
				global::ElmeRia.Android.OffersNative.NativeListener __this = global::Java.Lang.Object.GetObject<global::ElmeRia.Android.OffersNative.NativeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnOffersReleased ();
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("onOffersReleased", "()V", "GetOnOffersReleasedHandler")]
			public virtual void OnOffersReleased ()
			{
				if (id_onOffersReleased == IntPtr.Zero)
					id_onOffersReleased = JNIEnv.GetMethodID (class_ref, "onOffersReleased", "()V");
				// Same exact-type check as the other wrappers.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onOffersReleased);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onOffersReleased", "()V"));
			}

			/// <summary>
			/// Static delegate and method ID for onPauseDrawing.
			/// </summary>
			static Delegate cb_onPauseDrawing;
			static IntPtr id_onPauseDrawing;
#pragma warning disable 0169
			static Delegate GetOnPauseDrawingHandler ()
			{
				if (cb_onPauseDrawing == null)
					cb_onPauseDrawing = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnPauseDrawing);
				return cb_onPauseDrawing;
			}

			static void n_OnPauseDrawing (IntPtr jnienv, IntPtr native__this)
			{
				global::ElmeRia.Android.OffersNative.NativeListener __this = global::Java.Lang.Object.GetObject<global::ElmeRia.Android.OffersNative.NativeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnPauseDrawing ();
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("onPauseDrawing", "()V", "GetOnPauseDrawingHandler")]
			public virtual void OnPauseDrawing ()
			{
				if (id_onPauseDrawing == IntPtr.Zero)
					id_onPauseDrawing = JNIEnv.GetMethodID (class_ref, "onPauseDrawing", "()V");
				// Virtual call for the exact type, non-virtual call for subclasses.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onPauseDrawing);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onPauseDrawing", "()V"));
			}

			/// <summary>
			/// Static delegate and method ID for onRestartDrawing.
			/// </summary>
			static Delegate cb_onRestartDrawing;
			static IntPtr id_onRestartDrawing;
#pragma warning disable 0169
			static Delegate GetOnRestartDrawingHandler ()
			{
				if (cb_onRestartDrawing == null)
					cb_onRestartDrawing = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnRestartDrawing);
				return cb_onRestartDrawing;
			}

			static void n_OnRestartDrawing (IntPtr jnienv, IntPtr native__this)
			{
				global::ElmeRia.Android.OffersNative.NativeListener __this = global::Java.Lang.Object.GetObject<global::ElmeRia.Android.OffersNative.NativeListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnRestartDrawing ();
			}
#pragma warning restore 0169

			[global::Android.Runtime.Register ("onRestartDrawing", "()V", "GetOnRestartDrawingHandler")]
			public virtual void OnRestartDrawing ()
			{
				if (id_onRestartDrawing == IntPtr.Zero)
					id_onRestartDrawing = JNIEnv.GetMethodID (class_ref, "onRestartDrawing", "()V");
				// Same dispatch rule as the other NativeListener methods.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod (Handle, id_onRestartDrawing);
				else
					JNIEnv.CallNonvirtualVoidMethod (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "onRestartDrawing", "()V"));
			}

		}

		/// <summary>
		/// Wraps a Java enum; each constant is read from a static field of the Java class rather
		/// than stored on the managed side.
		/// </summary>
		[global::Android.Runtime.Register ("ElmeRia/Android/OffersNative$StoreType", DoNotGenerateAcw=true)]
		public sealed class StoreType : global::Java.Lang.Enum {

			internal static new IntPtr java_class_handle;
			internal static new IntPtr class_ref {
				get {
					return JNIEnv.FindClass ("ElmeRia/Android/OffersNative$StoreType", ref java_class_handle);
				}
			}

			protected override IntPtr ThresholdClass {
				get { return class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (StoreType); }
			}

			/// <summary>
			/// Field ID for the AMAZON constant, looked up on first use by either accessor.
			/// </summary>
			static IntPtr AMAZON_jfieldId;
			[global::Android.Runtime.Register ("AMAZON")]
			public static global::ElmeRia.Android.OffersNative.StoreType Amazon {
				get {
					if (AMAZON_jfieldId == IntPtr.Zero)
						AMAZON_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AMAZON", "LElmeRia/Android/OffersNative$StoreType;");
					// GetStaticObjectField returns a local reference; TransferLocalRef lets
					// GetObject take it over and release it.
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, AMAZON_jfieldId);
					return global::Java.Lang.Object.GetObject<global::ElmeRia.Android.OffersNative.StoreType> (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					// The setter writes the Java static field: it converts value to a local
					// handle, stores it and frees the handle.
					if (AMAZON_jfieldId == IntPtr.Zero)
						AMAZON_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "AMAZON", "LElmeRia/Android/OffersNative$StoreType;");
					IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
					JNIEnv.SetStaticField (class_ref, AMAZON_jfieldId, native_value);
					JNIEnv.DeleteLocalRef (native_value);
				}
			}

			/// <summary>
			/// Field ID for GOOGLE_PLAY, cached like the others.
			/// </summary>
			static IntPtr GOOGLE_PLAY_jfieldId;
			[global::Android.Runtime.Register ("GOOGLE_PLAY")]
			public static global::ElmeRia.Android.OffersNative.StoreType GooglePlay {
				get {
					if (GOOGLE_PLAY_jfieldId == IntPtr.Zero)
						GOOGLE_PLAY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "GOOGLE_PLAY", "LElmeRia/Android/OffersNative$StoreType;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, GOOGLE_PLAY_jfieldId);
					return global::Java.Lang.Object.GetObject<global::ElmeRia.Android.OffersNative.StoreType> (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (GOOGLE_PLAY_jfieldId == IntPtr.Zero)
						GOOGLE_PLAY_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "GOOGLE_PLAY", "LElmeRia/Android/OffersNative$StoreType;");
					IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
					JNIEnv.SetStaticField (class_ref, GOOGLE_PLAY_jfieldId, native_value);
					JNIEnv.DeleteLocalRef (native_value);
				}
			}

			/// <summary>
			/// Field ID for SAMSUNG, cached like the others.
			/// </summary>
			static IntPtr SAMSUNG_jfieldId;
			[global::Android.Runtime.Register ("SAMSUNG")]
			public static global::ElmeRia.Android.OffersNative.StoreType Samsung {
				get {
					if (SAMSUNG_jfieldId == IntPtr.Zero)
						SAMSUNG_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SAMSUNG", "LElmeRia/Android/OffersNative$StoreType;");
					IntPtr __ret = JNIEnv.GetStaticObjectField (class_ref, SAMSUNG_jfieldId);
					return global::Java.Lang.Object.GetObject<global::ElmeRia.Android.OffersNative.StoreType> (__ret, JniHandleOwnership.TransferLocalRef);
				}
				set {
					if (SAMSUNG_jfieldId == IntPtr.Zero)
						SAMSUNG_jfieldId = JNIEnv.GetStaticFieldID (class_ref, "SAMSUNG", "LElmeRia/Android/OffersNative$StoreType;");
					IntPtr native_value = JNIEnv.ToLocalJniHandle (value);
					JNIEnv.SetStaticField (class_ref, SAMSUNG_jfieldId, native_value);
					JNIEnv.DeleteLocalRef (native_value);
				}
			}

			/// <summary>
			/// Internal, so wrappers are produced only when Java enum values are received, never
			/// built freely by callers.
			/// </summary>
			internal StoreType (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
			{
			}

			static IntPtr id_valueOf_Ljava_lang_String_;
			[global::Android.Runtime.Register ("valueOf", "(Ljava/lang/String;)LElmeRia/Android/OffersNative$StoreType;", "")]
			public static global::ElmeRia.Android.OffersNative.StoreType ValueOf (string p0)
			{
				if (id_valueOf_Ljava_lang_String_ == IntPtr.Zero)
					id_valueOf_Ljava_lang_String_ = JNIEnv.GetStaticMethodID (class_ref, "valueOf", "(Ljava/lang/String;)LElmeRia/Android/OffersNative$StoreType;");
				// The name's local string reference is freed once the static call has returned.
				IntPtr native_p0 = JNIEnv.NewString (p0);
				global::ElmeRia.Android.OffersNative.StoreType __ret = global::Java.Lang.Object.GetObject<global::ElmeRia.Android.OffersNative.StoreType> (JNIEnv.CallStaticObjectMethod  (class_ref, id_valueOf_Ljava_lang_String_, new JValue (native_p0)), JniHandleOwnership.TransferLocalRef);
				JNIEnv.DeleteLocalRef (native_p0);
				return __ret;
			}

			static IntPtr id_values;
			[global::Android.Runtime.Register ("values", "()[LElmeRia/Android/OffersNative$StoreType;", "")]
			public static global::ElmeRia.Android.OffersNative.StoreType[] Values ()
			{
				if (id_values == IntPtr.Zero)
					id_values = JNIEnv.GetStaticMethodID (class_ref, "values", "()[LElmeRia/Android/OffersNative$StoreType;");
				// values() returns a Java array; GetArray turns it into a managed StoreType array
				// and, through TransferLocalRef, takes over the array's local reference.
				return (global::ElmeRia.Android.OffersNative.StoreType[]) JNIEnv.GetArray (JNIEnv.CallStaticObjectMethod  (class_ref, id_values), JniHandleOwnership.TransferLocalRef, typeof (global::ElmeRia.Android.OffersNative.StoreType));
			}

		}
	}
}
