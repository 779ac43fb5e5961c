/*
 * Exposes a Java class to C# through JNI so C# code can call its `samsungIAP_*` methods and
 * receive its listener callbacks. Each public virtual method looks up its Java method ID once,
 * turns C# strings into Java local strings, calls the Java method, and then frees those strings.
 * The static `Get...Handler` and `n_...` pairs let Java call back into the same virtual methods,
 * so a C# subclass's overrides run. The nested listener interface is bridged both ways:
 * `IListenerInvoker` wraps a Java listener for C# callers, and `IListenerImplementor` is a
 * Java-visible listener that raises C# `EventHandler` fields with the event-argument classes
 * below.
 */
using Android.Runtime;
using Android.Support.V4.App;
using Java.Interop;
using Java.Lang;
using System;

namespace MobSamsungIAP
{
	[global::Android.Runtime.Register ("MobSamsungIAP/SamsungIAP", DoNotGenerateAcw=true)]
	public class SamsungIAP : global::Java.Lang.Object {
		/// <summary>
		/// Handle of the Java class `MobSamsungIAP/SamsungIAP`, passed by `ref` to `FindClass` so
		/// the lookup result is stored here and reused by every later `class_ref` read.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("MobSamsungIAP/SamsungIAP", ref java_class_handle);
			}
		}

		/// <summary>
		/// Read by each bound method to choose how to call Java: if the runtime type equals
		/// `ThresholdType`, it makes a normal virtual call; otherwise it makes a non-virtual call
		/// on this class.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (SamsungIAP); }
		}

		/// <summary>
		/// Used when a C# wrapper is needed for a Java object that already exists; `transfer` says
		/// whether this wrapper takes over the given JNI reference or leaves it with the caller.
		/// </summary>
		protected SamsungIAP (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer) {}

		/// <summary>
		/// Method ID of the Java no-argument constructor `()V`, looked up on first construction and
		/// kept for later ones.
		/// </summary>
		static IntPtr id_ctor;
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public SamsungIAP () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A nonzero handle means a Java peer is already attached, for example when the Java
			// side created this object, so creating a second Java instance is skipped.
			if (((global::Java.Lang.Object) this).Handle != IntPtr.Zero)
				return;

			// For a C# subclass, the Java instance is created from the subclass's own registered
			// Java type (`GetType()`), not from `SamsungIAP`, so the Java peer matches the
			// subclass and can route overridden methods back to C#.
			if (((object) this).GetType () != typeof (SamsungIAP)) {
				SetHandle (JNIEnv.StartCreateInstance (GetType (), "()V", new JValue [0]), JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V", new JValue [0]);
				return;
			}

			// Lazy lookup of the constructor ID; later constructions reuse the cached value.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// `StartCreateInstance` allocates the Java object and `FinishCreateInstance` runs its
			// constructor. `TransferLocalRef` hands the returned local reference to this wrapper
			// rather than leaving it for the caller to delete.
			SetHandle (JNIEnv.StartCreateInstance (class_ref, id_ctor, new JValue [0]), JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, class_ref, id_ctor, new JValue [0]);
		}

		/// <summary>
		/// Cached JNI callback delegate; keeping it in a static field creates it once and keeps it
		/// reachable for as long as Java may call it.
		/// </summary>
		private static Delegate cb_samsungIAP_finishSuccessfulPayment_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Named in the `Register` attribute above `SamsungIAP_finishSuccessfulPayment`; the
		/// runtime calls it to get the native entry point for the Java method.
		/// </summary>
		static Delegate GetSamsungIAP_finishSuccessfulPayment_Ljava_lang_String_Handler ()
		{
			if (cb_samsungIAP_finishSuccessfulPayment_Ljava_lang_String_ == null)
				cb_samsungIAP_finishSuccessfulPayment_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SamsungIAP_finishSuccessfulPayment_Ljava_lang_String_);
			return cb_samsungIAP_finishSuccessfulPayment_Ljava_lang_String_;
		}

		/// <summary>
		/// Entry point when Java calls `samsungIAP_finishSuccessfulPayment`: it finds the C#
		/// wrapper for the Java `this`, converts the Java string, and calls the virtual method so a
		/// C# override runs. `DoNotTransfer` leaves both JNI references owned by the Java caller.
		/// </summary>
		static void n_SamsungIAP_finishSuccessfulPayment_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_itemId)
		{
			SamsungIAP __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string itemId = JNIEnv.GetString (native_itemId, JniHandleOwnership.DoNotTransfer);
			__this.SamsungIAP_finishSuccessfulPayment (itemId);
		}
#pragma warning restore 0169

		static IntPtr id_samsungIAP_finishSuccessfulPayment_Ljava_lang_String_;
		/// <summary>
		/// The JNI signature `(Ljava/lang/String;)V` means one `String` argument and a `void`
		/// return; the third argument names the handler getter above.
		/// </summary>
		[Register ("samsungIAP_finishSuccessfulPayment", "(Ljava/lang/String;)V", "GetSamsungIAP_finishSuccessfulPayment_Ljava_lang_String_Handler")]
		public virtual void SamsungIAP_finishSuccessfulPayment (string itemId)
		{
			if (id_samsungIAP_finishSuccessfulPayment_Ljava_lang_String_ == IntPtr.Zero)
				id_samsungIAP_finishSuccessfulPayment_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "samsungIAP_finishSuccessfulPayment", "(Ljava/lang/String;)V");
			// `NewString` creates a Java local reference that must be released after the call;
			// without the `DeleteLocalRef` below, repeated calls would keep filling the thread's
			// local-reference table.
			IntPtr native_itemId = JNIEnv.NewString (itemId);
			JValue[] __args = new JValue [1];
			__args [0] = new JValue (native_itemId);
			// A plain virtual call is used only for an exact `SamsungIAP`. For a subclass, the
			// non-virtual call on `ThresholdClass` goes straight to the Java implementation
			// instead of dispatching back into a C# override that calls base, which would loop.
			// That branch looks up the method ID on every call.
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_samsungIAP_finishSuccessfulPayment_Ljava_lang_String_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "samsungIAP_finishSuccessfulPayment", "(Ljava/lang/String;)V"), __args);
			// Releases the string created above; this runs after either call branch.
			JNIEnv.DeleteLocalRef (native_itemId);
		}

		/// <summary>
		/// Cached callback delegate for `samsungIAP_getItemList`, built once by the getter below.
		/// </summary>
		private static Delegate cb_samsungIAP_getItemList;
#pragma warning disable 0169
		/// <summary>
		/// Handler getter named in the `Register` attribute on `SamsungIAP_getItemList`.
		/// </summary>
		static Delegate GetSamsungIAP_getItemListHandler ()
		{
			if (cb_samsungIAP_getItemList == null)
				cb_samsungIAP_getItemList = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SamsungIAP_getItemList);
			return cb_samsungIAP_getItemList;
		}

		/// <summary>
		/// Java-to-C# entry point with no arguments beyond `this`: it resolves the wrapper and
		/// calls the virtual method.
		/// </summary>
		static void n_SamsungIAP_getItemList (IntPtr jnienv, IntPtr native__this)
		{
			SamsungIAP __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SamsungIAP_getItemList ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for `samsungIAP_getItemList`, signature `()V`, cached on first call.
		/// </summary>
		static IntPtr id_samsungIAP_getItemList;
		[Register ("samsungIAP_getItemList", "()V", "GetSamsungIAP_getItemListHandler")]
		public virtual void SamsungIAP_getItemList ()
		{
			// There are no arguments, so no `JValue` array or local references are needed, unlike
			// the string-taking methods.
			if (id_samsungIAP_getItemList == IntPtr.Zero)
				id_samsungIAP_getItemList = JNIEnv.GetMethodID (class_ref, "samsungIAP_getItemList", "()V");
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_samsungIAP_getItemList);
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "samsungIAP_getItemList", "()V"));
		}

		/// <summary>
		/// Cached callback delegate for `samsungIAP_getItemsInbox`.
		/// </summary>
		private static Delegate cb_samsungIAP_getItemsInbox;
#pragma warning disable 0169
		/// <summary>
		/// Handler getter named in the `Register` attribute on `SamsungIAP_getItemsInbox`.
		/// </summary>
		static Delegate GetSamsungIAP_getItemsInboxHandler ()
		{
			if (cb_samsungIAP_getItemsInbox == null)
				cb_samsungIAP_getItemsInbox = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_SamsungIAP_getItemsInbox);
			return cb_samsungIAP_getItemsInbox;
		}

		/// <summary>
		/// Java-to-C# entry point for `samsungIAP_getItemsInbox`, dispatching to the virtual C#
		/// method.
		/// </summary>
		static void n_SamsungIAP_getItemsInbox (IntPtr jnienv, IntPtr native__this)
		{
			SamsungIAP __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.SamsungIAP_getItemsInbox ();
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for `samsungIAP_getItemsInbox`, cached on first use.
		/// </summary>
		static IntPtr id_samsungIAP_getItemsInbox;
		[Register ("samsungIAP_getItemsInbox", "()V", "GetSamsungIAP_getItemsInboxHandler")]
		public virtual void SamsungIAP_getItemsInbox ()
		{
			// Follows the same virtual or non-virtual choice as the other bound methods, with no
			// arguments to convert.
			if (id_samsungIAP_getItemsInbox == IntPtr.Zero)
				id_samsungIAP_getItemsInbox = JNIEnv.GetMethodID (class_ref, "samsungIAP_getItemsInbox", "()V");
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_samsungIAP_getItemsInbox);
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "samsungIAP_getItemsInbox", "()V"));
		}

		/// <summary>
		/// Cached callback delegate for the four-argument `samsungIAP_init`.
		/// </summary>
		private static Delegate cb_samsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I;
#pragma warning disable 0169
		/// <summary>
		/// Builds the delegate as `Action&lt;IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, int&gt;`: the
		/// JNI env, `this`, activity, listener and group id as references, then `mode` as a plain
		/// `int`.
		/// </summary>
		static Delegate GetSamsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_IHandler ()
		{
			if (cb_samsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I == null)
				cb_samsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, int>) n_SamsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I);
			return cb_samsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I;
		}

		/// <summary>
		/// Converts each Java argument to its C# form: the activity and listener become wrappers
		/// through `GetObject`, the group id becomes a string, and `mode` arrives as an `int`
		/// unchanged. It then calls the virtual `SamsungIAP_init`.
		/// </summary>
		static void n_SamsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I (IntPtr jnienv, IntPtr native__this, IntPtr native_activity, IntPtr native_listener, IntPtr native_itemGroupId, int mode)
		{
			SamsungIAP __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The listener is resolved as `IListener`; for a Java object with no C# peer, the
			// runtime wraps it in the invoker type named on `IListener`.
			MobSamsungIAP.SamsungIAP.IListener listener = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP.IListener> (native_listener, JniHandleOwnership.DoNotTransfer);
			string itemGroupId = JNIEnv.GetString (native_itemGroupId, JniHandleOwnership.DoNotTransfer);
			__this.SamsungIAP_init (global::Java.Lang.Object.GetObject<global::Android.Support.V4.App.FragmentActivity> (native_activity, JniHandleOwnership.DoNotTransfer), listener, itemGroupId, mode);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for `samsungIAP_init`, cached on first call.
		/// </summary>
		static IntPtr id_samsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I;
		/// <summary>
		/// `SamsungIAP$Listener` in the signature is the Java nested `Listener` interface, and the
		/// trailing `I` is the `int` mode.
		/// </summary>
		[Register ("samsungIAP_init", "(Landroid/support/v4/app/FragmentActivity;LMobSamsungIAP/SamsungIAP$Listener;Ljava/lang/String;I)V", "GetSamsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_IHandler")]
		public virtual void SamsungIAP_init (Android.Support.V4.App.FragmentActivity activity, MobSamsungIAP.SamsungIAP.IListener listener, string itemGroupId, int mode)
		{
			if (id_samsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I == IntPtr.Zero)
				id_samsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I = JNIEnv.GetMethodID (class_ref, "samsungIAP_init", "(Landroid/support/v4/app/FragmentActivity;LMobSamsungIAP/SamsungIAP$Listener;Ljava/lang/String;I)V");
			// Only the string needs a new Java local reference. The activity and listener are
			// already Java-backed objects and go into `JValue` as they are.
			IntPtr native_itemGroupId = JNIEnv.NewString (itemGroupId);
			// Argument order in this array must match the Java signature: activity, listener,
			// group id, mode.
			JValue[] __args = new JValue [4];
			__args [0] = new JValue (activity);
			__args [1] = new JValue (listener);
			__args [2] = new JValue (native_itemGroupId);
			__args [3] = new JValue (mode);
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_samsungIAP_init_Landroid_support_v4_app_FragmentActivity_LMobSamsungIAP_SamsungIAP_Listener_Ljava_lang_String_I, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "samsungIAP_init", "(Landroid/support/v4/app/FragmentActivity;LMobSamsungIAP/SamsungIAP$Listener;Ljava/lang/String;I)V"), __args);
			// Frees the only local reference this method created.
			JNIEnv.DeleteLocalRef (native_itemGroupId);
		}

		/// <summary>
		/// Cached callback delegate for `samsungIAP_startPurchase`.
		/// </summary>
		private static Delegate cb_samsungIAP_startPurchase_Ljava_lang_String_;
#pragma warning disable 0169
		/// <summary>
		/// Handler getter named in the `Register` attribute on `SamsungIAP_startPurchase`.
		/// </summary>
		static Delegate GetSamsungIAP_startPurchase_Ljava_lang_String_Handler ()
		{
			if (cb_samsungIAP_startPurchase_Ljava_lang_String_ == null)
				cb_samsungIAP_startPurchase_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_SamsungIAP_startPurchase_Ljava_lang_String_);
			return cb_samsungIAP_startPurchase_Ljava_lang_String_;
		}

		/// <summary>
		/// Java-to-C# entry point: it converts the item id string and calls the virtual C# method.
		/// </summary>
		static void n_SamsungIAP_startPurchase_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_itemId)
		{
			SamsungIAP __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string itemId = JNIEnv.GetString (native_itemId, JniHandleOwnership.DoNotTransfer);
			__this.SamsungIAP_startPurchase (itemId);
		}
#pragma warning restore 0169

		/// <summary>
		/// Method ID for `samsungIAP_startPurchase`, cached on first use.
		/// </summary>
		static IntPtr id_samsungIAP_startPurchase_Ljava_lang_String_;
		[Register ("samsungIAP_startPurchase", "(Ljava/lang/String;)V", "GetSamsungIAP_startPurchase_Ljava_lang_String_Handler")]
		public virtual void SamsungIAP_startPurchase (string itemId)
		{
			if (id_samsungIAP_startPurchase_Ljava_lang_String_ == IntPtr.Zero)
				id_samsungIAP_startPurchase_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "samsungIAP_startPurchase", "(Ljava/lang/String;)V");
			// Creates the Java string argument, which is released after the call as in
			// `SamsungIAP_finishSuccessfulPayment`.
			IntPtr native_itemId = JNIEnv.NewString (itemId);
			JValue[] __args = new JValue [1];
			__args [0] = new JValue (native_itemId);
			if (((object) this).GetType () == ThresholdType)
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_samsungIAP_startPurchase_Ljava_lang_String_, __args);
			else
				JNIEnv.CallNonvirtualVoidMethod (((global::Java.Lang.Object) this).Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "samsungIAP_startPurchase", "(Ljava/lang/String;)V"), __args);
			// Deletes the local string reference once the call has returned.
			JNIEnv.DeleteLocalRef (native_itemId);
		}

		/// <summary>
		/// Wraps a Java object that implements `SamsungIAP$Listener` so C# code can call it through
		/// `IListener`; the `Register` on `IListener` names this type as its invoker. Each C#
		/// method forwards to the Java method with a virtual call.
		/// </summary>
		[global::Android.Runtime.Register ("MobSamsungIAP/SamsungIAP$Listener", DoNotGenerateAcw=true)]
		internal class IListenerInvoker : global::Java.Lang.Object, IListener {

			/// <summary>
			/// Global reference to the wrapped object's concrete Java class, not the interface.
			/// Method IDs are looked up on it, and `Dispose` releases it.
			/// </summary>
			IntPtr class_ref;

			/// <summary>
			/// Resolves a handle to an `IListener`, reusing an existing C# peer when there is one.
			/// </summary>
			public static new IListener GetObject (IntPtr handle, JniHandleOwnership transfer)
			{
				return global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP.IListener> (handle, transfer);
			}


			/// <summary>
			/// Runs before the base constructor stores the handle, and throws
			/// `InvalidCastException` with both type names when the Java object does not implement
			/// the listener interface.
			/// </summary>
			static IntPtr Validate (IntPtr handle)
			{
				if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
					throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
								JNIEnv.GetClassNameFromInstance (handle),
								"MobSamsungIAP.SamsungIAP.Listener"));
				return handle;
			}

			/// <summary>
			/// Deletes the global class reference and then zeroes it, so a second `Dispose` does
			/// not delete it again, before the base class releases the object handle.
			/// </summary>
			protected override void Dispose (bool disposing)
			{
				if (this.class_ref != IntPtr.Zero)
					JNIEnv.DeleteGlobalRef (this.class_ref);
				this.class_ref = IntPtr.Zero;
				base.Dispose (disposing);
			}
			
			/// <summary>
			/// `GetObjectClass` returns a local reference, which is valid only until the current
			/// JNI frame ends. It is promoted to a global reference for the wrapper's lifetime, and
			/// the local one is then deleted.
			/// </summary>
			public IListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
			{
				IntPtr local_ref = JNIEnv.GetObjectClass (((global::Java.Lang.Object) this).Handle);
				this.class_ref = JNIEnv.NewGlobalRef (local_ref);
				JNIEnv.DeleteLocalRef (local_ref);
			}

			/// <summary>
			/// Returns the concrete class of the wrapped object rather than the interface.
			/// </summary>
			protected override IntPtr ThresholdClass {
				get { return this.class_ref; }
			}

			protected override global::System.Type ThresholdType {
				get { return typeof (IListenerInvoker); }
			}

			/// <summary>
			/// Cached callback delegate; the `Register` on `IListener.OnGetItemsInboxFinished`
			/// names the getter below and this type.
			/// </summary>
			private static Delegate cb_onGetItemsInboxFinished;
#pragma warning disable 0169
			/// <summary>
			/// Gives Java a native entry point for `onGetItemsInboxFinished` when it is implemented
			/// by a C# `IListener`, such as `IListenerImplementor`.
			/// </summary>
			private static Delegate GetOnGetItemsInboxFinishedHandler ()
			{
				if (cb_onGetItemsInboxFinished == null)
					cb_onGetItemsInboxFinished = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_OnGetItemsInboxFinished);
				return cb_onGetItemsInboxFinished;
			}

			/// <summary>
			/// Resolves the C# `IListener` behind the Java object and calls its method; this is how
			/// Java listener callbacks reach C# handlers.
			/// </summary>
			private static void n_OnGetItemsInboxFinished (IntPtr jnienv, IntPtr native__this)
			{
				IListener __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				__this.OnGetItemsInboxFinished ();
			}
#pragma warning restore 0169

			/// <summary>
			/// The ID cache is per instance because it is looked up on this instance's own
			/// `class_ref`, which can differ between wrapped objects.
			/// </summary>
			IntPtr id_onGetItemsInboxFinished;
			public void OnGetItemsInboxFinished ()
			{
				if (id_onGetItemsInboxFinished == IntPtr.Zero)
					id_onGetItemsInboxFinished = JNIEnv.GetMethodID (class_ref, "onGetItemsInboxFinished", "()V");
				// Always a virtual call, so the Java object's own implementation runs.
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onGetItemsInboxFinished);
			}

			/// <summary>
			/// Cached callback delegate for the three-string `onItemDataReceived`.
			/// </summary>
			private static Delegate cb_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
#pragma warning disable 0169
			/// <summary>
			/// Handler getter referenced by the `Register` on `IListener.OnItemDataReceived`.
			/// </summary>
			private static Delegate GetOnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler ()
			{
				if (cb_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == null)
					cb_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>) n_OnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_);
				return cb_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
			}

			/// <summary>
			/// Converts each of the three Java strings, all still owned by the caller, before
			/// calling the C# listener.
			/// </summary>
			private static void n_OnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_itemId, IntPtr native_itemName, IntPtr native_price)
			{
				IListener __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string itemId = JNIEnv.GetString (native_itemId, JniHandleOwnership.DoNotTransfer);
				string itemName = JNIEnv.GetString (native_itemName, JniHandleOwnership.DoNotTransfer);
				string price = JNIEnv.GetString (native_price, JniHandleOwnership.DoNotTransfer);
				__this.OnItemDataReceived (itemId, itemName, price);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance method ID for `onItemDataReceived`, signature
			/// `(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V`.
			/// </summary>
			IntPtr id_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_;
			public void OnItemDataReceived (string itemId, string itemName, string price)
			{
				if (id_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ == IntPtr.Zero)
					id_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onItemDataReceived", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V");
				// Creates three local Java strings in argument order: id, name, price.
				IntPtr native_itemId = JNIEnv.NewString (itemId);
				IntPtr native_itemName = JNIEnv.NewString (itemName);
				IntPtr native_price = JNIEnv.NewString (price);
				JValue[] __args = new JValue [3];
				__args [0] = new JValue (native_itemId);
				__args [1] = new JValue (native_itemName);
				__args [2] = new JValue (native_price);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_, __args);
				// Releases all three local strings after the Java call returns.
				JNIEnv.DeleteLocalRef (native_itemId);
				JNIEnv.DeleteLocalRef (native_itemName);
				JNIEnv.DeleteLocalRef (native_price);
			}

			/// <summary>
			/// Cached callback delegate for `onItemRevoked`.
			/// </summary>
			private static Delegate cb_onItemRevoked_Ljava_lang_String_;
#pragma warning disable 0169
			/// <summary>
			/// Handler getter referenced by the `Register` on `IListener.OnItemRevoked`.
			/// </summary>
			private static Delegate GetOnItemRevoked_Ljava_lang_String_Handler ()
			{
				if (cb_onItemRevoked_Ljava_lang_String_ == null)
					cb_onItemRevoked_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_OnItemRevoked_Ljava_lang_String_);
				return cb_onItemRevoked_Ljava_lang_String_;
			}

			/// <summary>
			/// Converts the revoked item id and passes it to the C# listener.
			/// </summary>
			private static void n_OnItemRevoked_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_itemId)
			{
				IListener __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string itemId = JNIEnv.GetString (native_itemId, JniHandleOwnership.DoNotTransfer);
				__this.OnItemRevoked (itemId);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance method ID for `onItemRevoked`, taking one `String`.
			/// </summary>
			IntPtr id_onItemRevoked_Ljava_lang_String_;
			public void OnItemRevoked (string itemId)
			{
				if (id_onItemRevoked_Ljava_lang_String_ == IntPtr.Zero)
					id_onItemRevoked_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "onItemRevoked", "(Ljava/lang/String;)V");
				// Local Java string for the id, deleted after the call.
				IntPtr native_itemId = JNIEnv.NewString (itemId);
				JValue[] __args = new JValue [1];
				__args [0] = new JValue (native_itemId);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onItemRevoked_Ljava_lang_String_, __args);
				JNIEnv.DeleteLocalRef (native_itemId);
			}

			/// <summary>
			/// Cached callback delegate for `onPurchaseFinished`; `Z` is the JNI code for
			/// `boolean`.
			/// </summary>
			private static Delegate cb_onPurchaseFinished_Ljava_lang_String_Z;
#pragma warning disable 0169
			/// <summary>
			/// The delegate type carries the `boolean` as a C# `bool`, with no extra conversion
			/// step.
			/// </summary>
			private static Delegate GetOnPurchaseFinished_Ljava_lang_String_ZHandler ()
			{
				if (cb_onPurchaseFinished_Ljava_lang_String_Z == null)
					cb_onPurchaseFinished_Ljava_lang_String_Z = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, bool>) n_OnPurchaseFinished_Ljava_lang_String_Z);
				return cb_onPurchaseFinished_Ljava_lang_String_Z;
			}

			/// <summary>
			/// Converts only the item id; `isSuccess` is passed through as it arrives.
			/// </summary>
			private static void n_OnPurchaseFinished_Ljava_lang_String_Z (IntPtr jnienv, IntPtr native__this, IntPtr native_itemId, bool isSuccess)
			{
				IListener __this = global::Java.Lang.Object.GetObject<MobSamsungIAP.SamsungIAP.IListener> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
				string itemId = JNIEnv.GetString (native_itemId, JniHandleOwnership.DoNotTransfer);
				__this.OnPurchaseFinished (itemId, isSuccess);
			}
#pragma warning restore 0169

			/// <summary>
			/// Per-instance method ID for `onPurchaseFinished`, signature `(Ljava/lang/String;Z)V`.
			/// </summary>
			IntPtr id_onPurchaseFinished_Ljava_lang_String_Z;
			public void OnPurchaseFinished (string itemId, bool isSuccess)
			{
				if (id_onPurchaseFinished_Ljava_lang_String_Z == IntPtr.Zero)
					id_onPurchaseFinished_Ljava_lang_String_Z = JNIEnv.GetMethodID (class_ref, "onPurchaseFinished", "(Ljava/lang/String;Z)V");
				// Only the string needs a local reference; the `bool` is packed directly into its
				// `JValue`.
				IntPtr native_itemId = JNIEnv.NewString (itemId);
				JValue[] __args = new JValue [2];
				__args [0] = new JValue (native_itemId);
				__args [1] = new JValue (isSuccess);
				JNIEnv.CallVoidMethod (((global::Java.Lang.Object) this).Handle, id_onPurchaseFinished_Ljava_lang_String_Z, __args);
				JNIEnv.DeleteLocalRef (native_itemId);
			}

			/// <summary>
			/// Class handle of the listener interface, looked up once when this type is first used;
			/// `Validate` checks handles against it.
			/// </summary>
			static IntPtr java_class_ref = JNIEnv.FindClass ("MobSamsungIAP/SamsungIAP$Listener");
		}

		/// <summary>
		/// Carries the values of an `OnItemDataReceived` callback; set only in the constructor and
		/// read-only afterwards.
		/// </summary>
		public class ItemDataReceivedEventArgs : global::System.EventArgs {

			public ItemDataReceivedEventArgs (string itemId, string itemName, string price)
			{
				this.itemId = itemId;
				this.itemName = itemName;
				this.price = price;
			}
			string itemId;
			public string ItemId {
				get { return itemId; }
			}

			string itemName;
			public string ItemName {
				get { return itemName; }
			}

			string price;
			public string Price {
				get { return price; }
			}
		}

		/// <summary>
		/// Carries the item id from an `OnItemRevoked` callback.
		/// </summary>
		public class ItemRevokedEventArgs : global::System.EventArgs {

			public ItemRevokedEventArgs (string itemId)
			{
				this.itemId = itemId;
			}
			string itemId;
			public string ItemId {
				get { return itemId; }
			}
		}

		/// <summary>
		/// Carries the item id and success flag from an `OnPurchaseFinished` callback.
		/// </summary>
		public class PurchaseFinishedEventArgs : global::System.EventArgs {

			public PurchaseFinishedEventArgs (string itemId, bool isSuccess)
			{
				this.itemId = itemId;
				this.isSuccess = isSuccess;
			}
			string itemId;
			public string ItemId {
				get { return itemId; }
			}

			bool isSuccess;
			public bool IsSuccess {
				get { return isSuccess; }
			}
		}

		/// <summary>
		/// A Java-visible listener, registered as
		/// `mono/MobSamsungIAP/SamsungIAP_ListenerImplementor`, that turns each callback into a
		/// call of the matching `EventHandler` field with the stored `sender`. A callback whose
		/// field is null is ignored.
		/// </summary>
		[global::Android.Runtime.Register ("mono/MobSamsungIAP/SamsungIAP_ListenerImplementor")]
		internal sealed class IListenerImplementor : global::Java.Lang.Object, IListener {
			object sender;

			/// <summary>
			/// The base constructor allocates the Java instance of the registered type, and the
			/// body then runs its Java constructor before storing `sender`.
			/// </summary>
			public IListenerImplementor (object sender) : base (
				global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/MobSamsungIAP/SamsungIAP_ListenerImplementor", "()V", new JValue [0]),
				JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle, "()V", new JValue [0]);
				this.sender = sender;
			}

			/// <summary>
			/// Public field, not an event, so callers can assign or combine handlers directly; null
			/// means the callback is ignored.
			/// </summary>
			public EventHandler OnGetItemsInboxFinishedHandler;

			public void OnGetItemsInboxFinished ()
			{
				// Copies the field to a local first, so a handler removed between the null check
				// and the call cannot cause a null invocation.
				var __h = OnGetItemsInboxFinishedHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			/// <summary>
			/// Handler invoked with the item's id, name and price.
			/// </summary>
			public EventHandler<ItemDataReceivedEventArgs> OnItemDataReceivedHandler;

			public void OnItemDataReceived (string itemId, string itemName, string price)
			{
				// Same local-copy pattern as `OnGetItemsInboxFinished`; the arguments are wrapped
				// in `ItemDataReceivedEventArgs`.
				var __h = OnItemDataReceivedHandler;
				if (__h != null)
					__h (sender, new ItemDataReceivedEventArgs (itemId, itemName, price));
			}

			/// <summary>
			/// Handler invoked with the revoked item's id.
			/// </summary>
			public EventHandler<ItemRevokedEventArgs> OnItemRevokedHandler;

			public void OnItemRevoked (string itemId)
			{
				var __h = OnItemRevokedHandler;
				if (__h != null)
					__h (sender, new ItemRevokedEventArgs (itemId));
			}

			/// <summary>
			/// Handler invoked with the item id and whether the purchase succeeded.
			/// </summary>
			public EventHandler<PurchaseFinishedEventArgs> OnPurchaseFinishedHandler;

			public void OnPurchaseFinished (string itemId, bool isSuccess)
			{
				var __h = OnPurchaseFinishedHandler;
				if (__h != null)
					__h (sender, new PurchaseFinishedEventArgs (itemId, isSuccess));
			}

			/// <summary>
			/// Returns true only when all four handler fields are null.
			/// </summary>
			internal static bool __IsEmpty (IListenerImplementor value)
			{
				return value.OnGetItemsInboxFinishedHandler == null && value.OnItemDataReceivedHandler == null && value.OnItemRevokedHandler == null && value.OnPurchaseFinishedHandler == null;
			}
		}

		/// <summary>
		/// The third argument names `IListenerInvoker` as the type used to wrap Java objects that
		/// implement this interface.
		/// </summary>
		[Register("MobSamsungIAP/SamsungIAP$Listener", "", "MobSamsungIAP.SamsungIAP/IListenerInvoker")]
		public interface IListener : global::Android.Runtime.IJavaObject, IDisposable {

		/// <summary>
		/// Each method's `Register` gives the Java name, the JNI signature, and the handler getter
		/// together with the type and assembly it lives in.
		/// </summary>
		[global::Android.Runtime.Register ("onGetItemsInboxFinished", "()V", "GetOnGetItemsInboxFinishedHandler:MobSamsungIAP.SamsungIAP/IListenerInvoker, XmnSamsungIAP")]
			void OnGetItemsInboxFinished ();

		[global::Android.Runtime.Register ("onItemDataReceived", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;)V", "GetOnItemDataReceived_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Handler:MobSamsungIAP.SamsungIAP/IListenerInvoker, XmnSamsungIAP")]
			void OnItemDataReceived (string itemId, string itemName, string price);

		[global::Android.Runtime.Register ("onItemRevoked", "(Ljava/lang/String;)V", "GetOnItemRevoked_Ljava_lang_String_Handler:MobSamsungIAP.SamsungIAP/IListenerInvoker, XmnSamsungIAP")]
			void OnItemRevoked (string itemId);

		[global::Android.Runtime.Register ("onPurchaseFinished", "(Ljava/lang/String;Z)V", "GetOnPurchaseFinished_Ljava_lang_String_ZHandler:MobSamsungIAP.SamsungIAP/IListenerInvoker, XmnSamsungIAP")]
			void OnPurchaseFinished (string itemId, bool isSuccess);

		}
	}
}
