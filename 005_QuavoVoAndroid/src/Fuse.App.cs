/*
 * Exposes a Java class and its nested listener types to managed code through JNI. Static lifecycle
 * methods pass an Activity's create, pause, resume, result, save and destroy events to static Java
 * methods. Instance methods put strings, dictionaries and Java objects into JValue arrays, call
 * the matching Java instance method, then delete the local references they created. Each virtual
 * method also has a static n_ callback and a handler getter named in its Register attribute, so
 * Java calls reach a managed override. Class handles and method IDs are looked up on first use and
 * kept in static fields, and instance methods choose virtual dispatch for the bound type and
 * non-virtual dispatch for subclasses. The listener is covered by an interface, an invoker that
 * wraps Java implementations, an implementor that turns callbacks into EventHandler calls, and a
 * bound concrete Java listener class.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace QuavoVo.Android
{
    /// <summary>
    /// Binding of the Java class QuavoVo/Android/Fuse. DoNotGenerateAcw is set because the Java
    /// class already exists, so no Java wrapper is generated for this type.
    /// </summary>
    [Register("QuavoVo/Android/Fuse", DoNotGenerateAcw = true)]
    public class Fuse : Java.Lang.Object
    {
        /// <summary>
        /// Cache for the global class reference that class_ref fills on its first read; it stays
        /// zero until then.
        /// </summary>
        internal static IntPtr java_class_handle;
        /// <summary>
        /// Method IDs stay zero until the first call that needs them. Each method then checks for
        /// zero, looks the ID up against class_ref and keeps it for every later call.
        /// </summary>
        private static IntPtr id_ctor;
        private static IntPtr id_onActivityResult_IILandroid_content_Intent_;
        private static IntPtr id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_;
        private static IntPtr id_onDestroyActivity_Landroid_app_Activity_;
        private static IntPtr id_onPauseActivity;
        private static IntPtr id_onResumeActivity;
        private static IntPtr id_onSaveInstanceState_Landroid_os_Bundle_;
        /// <summary>
        /// Each cb_ field holds the delegate that its Get...Handler method builds once. The
        /// matching id_ field holds the Java method ID used when a plain Fuse calls into Java.
        /// Every pair below follows this pattern.
        /// </summary>
        private static Delegate cb_quavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_;
        private static IntPtr id_quavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_;
        private static Delegate cb_quavoVo_displayAdForZone_Ljava_lang_String_;
        private static IntPtr id_quavoVo_displayAdForZone_Ljava_lang_String_;
        private static Delegate cb_quavoVo_displayNotifications;
        private static IntPtr id_quavoVo_displayNotifications;
        private static Delegate cb_quavoVo_getConfiguration;
        private static IntPtr id_quavoVo_getConfiguration;
        private static Delegate cb_quavoVo_isAdAvailableForZone_Ljava_lang_String_;
        private static IntPtr id_quavoVo_isAdAvailableForZone_Ljava_lang_String_;
        private static Delegate cb_quavoVo_isSessionStarted;
        private static IntPtr id_quavoVo_isSessionStarted;
        private static Delegate cb_quavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_;
        private static IntPtr id_quavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_;
        private static Delegate cb_quavoVo_registerCurrency_II;
        private static IntPtr id_quavoVo_registerCurrency_II;
        private static Delegate cb_quavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_;
        private static IntPtr id_quavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_;
        private static Delegate cb_quavoVo_registerLevel_I;
        private static IntPtr id_quavoVo_registerLevel_I;
        private static Delegate cb_quavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_;
        private static IntPtr id_quavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_;

        /// <summary>
        /// Looks up the Java class by its JNI name. The ref overload stores the handle in
        /// java_class_handle, so only the first read does the lookup. Every method ID in this class
        /// is resolved against it.
        /// </summary>
        internal static IntPtr class_ref
        {
            get { return JNIEnv.FindClass("QuavoVo/Android/Fuse", ref java_class_handle); }
        }

        /// <summary>
        /// Java class at which this binding stops. Instance methods call its implementation
        /// non-virtually when the runtime type is a managed subclass.
        /// </summary>
        protected override IntPtr ThresholdClass
        {
            get { return class_ref; }
        }

        /// <summary>
        /// Every instance method compares this with GetType(). If they are equal the object is a
        /// plain Fuse and a normal virtual Java call is used. Any other type is a subclass whose
        /// override a virtual call could reach again.
        /// </summary>
        protected override Type ThresholdType
        {
            get { return typeof(Fuse); }
        }

        /// <summary>
        /// Used by the runtime to wrap an existing Java object. transfer says whether this wrapper
        /// takes over the reference it is given or only borrows it.
        /// </summary>
        protected Fuse(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        /// <summary>
        /// Creates a new Java object. The base call starts with no handle, and the steps below set
        /// it exactly once.
        /// </summary>
        [Register(".ctor", "()V", "")]
        public Fuse() : base(IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
        {
            // A handle is already present when the runtime built this object in answer to a
            // Java-side construction. In that case a second Java instance must not be created.
            if (Handle != IntPtr.Zero)
                return;

            // For a managed subclass, the Java class to instantiate is the one generated for that
            // subclass, found from GetType(). Instantiating it lets Java calls to overridden
            // methods reach the managed overrides.
            if (GetType() != typeof(Fuse))
            {
                // StartCreateInstance allocates the object and returns a local reference that
                // SetHandle takes over (TransferLocalRef). FinishCreateInstance then runs the
                // no-argument constructor, so the wrapper already holds its handle when Java
                // constructor code runs.
                SetHandle(JNIEnv.StartCreateInstance(GetType(), "()V", new JValue[0]), JniHandleOwnership.TransferLocalRef);
                JNIEnv.FinishCreateInstance(Handle, "()V", new JValue[0]);
                return;
            }

            // For a plain Fuse, the constructor ID for signature ()V is looked up once and reused.
            // The same allocate-then-construct sequence then runs against class_ref.
            if (id_ctor == IntPtr.Zero)
                id_ctor = JNIEnv.GetMethodID(class_ref, "<init>", "()V");
            SetHandle(JNIEnv.StartCreateInstance(class_ref, id_ctor, new JValue[0]), JniHandleOwnership.TransferLocalRef);
            JNIEnv.FinishCreateInstance(Handle, class_ref, id_ctor, new JValue[0]);
        }

        /// <summary>
        /// Passes an activity result to the static Java method and returns its boolean. The Result
        /// enum is sent as its int value because the JNI signature takes an int in that slot.
        /// Arguments must stay in signature order: int, int, Intent.
        /// </summary>
        [Register("onActivityResult", "(IILandroid/content/Intent;)Z", "")]
        public static bool OnActivityResult(int p0, [GeneratedEnum] Result p1, Intent p2)
        {
            if (id_onActivityResult_IILandroid_content_Intent_ == IntPtr.Zero)
                id_onActivityResult_IILandroid_content_Intent_ = JNIEnv.GetStaticMethodID(class_ref, "onActivityResult", "(IILandroid/content/Intent;)Z");
            JValue[] args = new JValue[3];
            args[0] = new JValue(p0);
            args[1] = new JValue((int)p1);
            args[2] = new JValue(p2);
            // Static call on class_ref. p2 goes in by its existing handle, so no local reference
            // is created here and none needs deleting.
            return JNIEnv.CallStaticBooleanMethod(class_ref, id_onActivityResult_IILandroid_content_Intent_, args);
        }

        /// <summary>
        /// Passes the Activity and its Bundle to the static Java method. Both are wrapped Java
        /// objects, so their JValues carry their existing handles.
        /// </summary>
        [Register("onCreateActivity", "(Landroid/app/Activity;Landroid/os/Bundle;)V", "")]
        public static void OnCreateActivity(Activity p0, Bundle p1)
        {
            if (id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_ == IntPtr.Zero)
                id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID(class_ref, "onCreateActivity", "(Landroid/app/Activity;Landroid/os/Bundle;)V");
            JValue[] args = new JValue[2];
            args[0] = new JValue(p0);
            args[1] = new JValue(p1);
            JNIEnv.CallStaticVoidMethod(class_ref, id_onCreateActivity_Landroid_app_Activity_Landroid_os_Bundle_, args);
        }

        /// <summary>
        /// Same static-call pattern with a single Activity argument. The method ID is cached on
        /// first use.
        /// </summary>
        [Register("onDestroyActivity", "(Landroid/app/Activity;)V", "")]
        public static void OnDestroyActivity(Activity p0)
        {
            if (id_onDestroyActivity_Landroid_app_Activity_ == IntPtr.Zero)
                id_onDestroyActivity_Landroid_app_Activity_ = JNIEnv.GetStaticMethodID(class_ref, "onDestroyActivity", "(Landroid/app/Activity;)V");
            JValue[] args = new JValue[1];
            args[0] = new JValue(p0);
            JNIEnv.CallStaticVoidMethod(class_ref, id_onDestroyActivity_Landroid_app_Activity_, args);
        }

        /// <summary>
        /// Takes no arguments, so it uses the CallStaticVoidMethod overload that has no argument
        /// array.
        /// </summary>
        [Register("onPauseActivity", "()V", "")]
        public static void OnPauseActivity()
        {
            if (id_onPauseActivity == IntPtr.Zero)
                id_onPauseActivity = JNIEnv.GetStaticMethodID(class_ref, "onPauseActivity", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_onPauseActivity);
        }

        /// <summary>
        /// Mirror of OnPauseActivity for the resume event, with its own cached ID.
        /// </summary>
        [Register("onResumeActivity", "()V", "")]
        public static void OnResumeActivity()
        {
            if (id_onResumeActivity == IntPtr.Zero)
                id_onResumeActivity = JNIEnv.GetStaticMethodID(class_ref, "onResumeActivity", "()V");
            JNIEnv.CallStaticVoidMethod(class_ref, id_onResumeActivity);
        }

        /// <summary>
        /// Hands the Bundle to the static Java method by its existing handle, so nothing needs
        /// releasing afterwards.
        /// </summary>
        [Register("onSaveInstanceState", "(Landroid/os/Bundle;)V", "")]
        public static void OnSaveInstanceState(Bundle p0)
        {
            if (id_onSaveInstanceState_Landroid_os_Bundle_ == IntPtr.Zero)
                id_onSaveInstanceState_Landroid_os_Bundle_ = JNIEnv.GetStaticMethodID(class_ref, "onSaveInstanceState", "(Landroid/os/Bundle;)V");
            JValue[] args = new JValue[1];
            args[0] = new JValue(p0);
            JNIEnv.CallStaticVoidMethod(class_ref, id_onSaveInstanceState_Landroid_os_Bundle_, args);
        }

        // In-app purchase reporting

        private static Delegate GetQuavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_Handler()
        {
            // Builds the native callback once and keeps it in the cb_ field. The Register
            // attribute on QuavoVo_AndroidGPlayRegisterInAppPurchase names this getter, and the
            // runtime asks for it when a managed subclass overrides that method. CreateDelegate
            // wraps the callback so managed exceptions are handled at the JNI boundary instead of
            // unwinding through Java frames.
            if (cb_quavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_ == null)
                cb_quavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int, IntPtr, IntPtr, IntPtr, long, IntPtr, float, IntPtr>(n_QuavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_));
            return cb_quavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_;
        }

        /// <summary>
        /// Entry point for Java calls on an overriding subclass. jnienv and native__this come
        /// first, as in the JNI native method layout. The remaining parameters follow the Java
        /// signature, with long for J and float for F.
        /// </summary>
        private static void n_QuavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_(IntPtr jnienv, IntPtr native__this, int purchaseState, IntPtr native_purchaseToken, IntPtr native_sku, IntPtr native_orderId, long purchaseTime, IntPtr native_developerPayload, float price, IntPtr native_currency)
        {
            // Finds or creates the managed peer for the Java object. DoNotTransfer is used because
            // the reference belongs to the calling JNI frame.
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Each Java string is copied into a managed string without taking ownership of its
            // reference.
            string purchaseToken = JNIEnv.GetString(native_purchaseToken, JniHandleOwnership.DoNotTransfer);
            string sku = JNIEnv.GetString(native_sku, JniHandleOwnership.DoNotTransfer);
            string orderId = JNIEnv.GetString(native_orderId, JniHandleOwnership.DoNotTransfer);
            string developerPayload = JNIEnv.GetString(native_developerPayload, JniHandleOwnership.DoNotTransfer);
            string currency = JNIEnv.GetString(native_currency, JniHandleOwnership.DoNotTransfer);
            // Virtual call, so a subclass override runs.
            __this.QuavoVo_AndroidGPlayRegisterInAppPurchase(purchaseState, purchaseToken, sku, orderId, purchaseTime, developerPayload, price, currency);
        }

        /// <summary>
        /// The Java name and signature must match the Java method exactly: int, three Strings,
        /// long, String, float, String, returning void. The third argument names the handler getter
        /// above.
        /// </summary>
        [Register("quavoVo_AndroidGPlayRegisterInAppPurchase", "(ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;JLjava/lang/String;FLjava/lang/String;)V", "GetQuavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_Handler")]
        public virtual void QuavoVo_AndroidGPlayRegisterInAppPurchase(int purchaseState, string purchaseToken, string sku, string orderId, long purchaseTime, string developerPayload, float price, string currency)
        {
            // Instance method ID, resolved once against class_ref and used only on the plain-Fuse
            // path.
            if (id_quavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_ == IntPtr.Zero)
                id_quavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_ = JNIEnv.GetMethodID(class_ref, "quavoVo_AndroidGPlayRegisterInAppPurchase", "(ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;JLjava/lang/String;FLjava/lang/String;)V");
            // Each NewString creates a JNI local reference that must be released after the call.
            // Five are created here, and the same five are deleted at the end.
            IntPtr native_purchaseToken = JNIEnv.NewString(purchaseToken);
            IntPtr native_sku = JNIEnv.NewString(sku);
            IntPtr native_orderId = JNIEnv.NewString(orderId);
            IntPtr native_developerPayload = JNIEnv.NewString(developerPayload);
            IntPtr native_currency = JNIEnv.NewString(currency);

            // Slot order must follow the Java signature: state, token, sku, order id, time,
            // payload, price, currency. Primitive values go in directly, and strings go in as
            // their local references.
            JValue[] args = new JValue[8];
            args[0] = new JValue(purchaseState);
            args[1] = new JValue(native_purchaseToken);
            args[2] = new JValue(native_sku);
            args[3] = new JValue(native_orderId);
            args[4] = new JValue(purchaseTime);
            args[5] = new JValue(native_developerPayload);
            args[6] = new JValue(price);
            args[7] = new JValue(native_currency);

            // A plain Fuse gets a normal virtual call. A subclass gets a non-virtual call to the
            // Java implementation on ThresholdClass instead. A virtual call would dispatch to the
            // Java method generated for the subclass and come straight back to the managed
            // override, recursing without end. The method ID for that path is looked up on each
            // call.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_quavoVo_AndroidGPlayRegisterInAppPurchase_ILjava_lang_String_Ljava_lang_String_Ljava_lang_String_JLjava_lang_String_FLjava_lang_String_, args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_AndroidGPlayRegisterInAppPurchase", "(ILjava/lang/String;Ljava/lang/String;Ljava/lang/String;JLjava/lang/String;FLjava/lang/String;)V"), args);

            // Local references are only freed on their own when control returns to Java. A managed
            // loop calling this method would otherwise fill the local reference table.
            JNIEnv.DeleteLocalRef(native_purchaseToken);
            JNIEnv.DeleteLocalRef(native_sku);
            JNIEnv.DeleteLocalRef(native_orderId);
            JNIEnv.DeleteLocalRef(native_developerPayload);
            JNIEnv.DeleteLocalRef(native_currency);
        }

        // Ads

        private static Delegate GetQuavoVo_displayAdForZone_Ljava_lang_String_Handler()
        {
            // Builds the callback for quavoVo_displayAdForZone once, with the same caching as the
            // purchase handler.
            if (cb_quavoVo_displayAdForZone_Ljava_lang_String_ == null)
                cb_quavoVo_displayAdForZone_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr>(n_QuavoVo_displayAdForZone_Ljava_lang_String_));
            return cb_quavoVo_displayAdForZone_Ljava_lang_String_;
        }

        /// <summary>
        /// Copies the zone string out of its Java reference and dispatches to the managed method,
        /// which a subclass may override.
        /// </summary>
        private static void n_QuavoVo_displayAdForZone_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_zone)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string zone = JNIEnv.GetString(native_zone, JniHandleOwnership.DoNotTransfer);
            __this.QuavoVo_displayAdForZone(zone);
        }

        /// <summary>
        /// Asks the Java object to show an ad for the given zone. The single string becomes a local
        /// reference and is released after the call.
        /// </summary>
        [Register("quavoVo_displayAdForZone", "(Ljava/lang/String;)V", "GetQuavoVo_displayAdForZone_Ljava_lang_String_Handler")]
        public virtual void QuavoVo_displayAdForZone(string zone)
        {
            if (id_quavoVo_displayAdForZone_Ljava_lang_String_ == IntPtr.Zero)
                id_quavoVo_displayAdForZone_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "quavoVo_displayAdForZone", "(Ljava/lang/String;)V");
            IntPtr native_zone = JNIEnv.NewString(zone);

            JValue[] args = new JValue[1];
            args[0] = new JValue(native_zone);

            // Same dispatch rule as every instance method: virtual for a plain Fuse, non-virtual
            // on ThresholdClass for subclasses.
            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_quavoVo_displayAdForZone_Ljava_lang_String_, args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_displayAdForZone", "(Ljava/lang/String;)V"), args);

            JNIEnv.DeleteLocalRef(native_zone);
        }

        private static Delegate GetQuavoVo_displayNotificationsHandler()
        {
            // Callback for a method with no arguments, so the delegate takes only the environment
            // and the object reference.
            if (cb_quavoVo_displayNotifications == null)
                cb_quavoVo_displayNotifications = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_QuavoVo_displayNotifications));
            return cb_quavoVo_displayNotifications;
        }

        private static void n_QuavoVo_displayNotifications(IntPtr jnienv, IntPtr native__this)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.QuavoVo_displayNotifications();
        }

        /// <summary>
        /// Takes no arguments, so the call overloads without an argument array are used and no
        /// references need freeing.
        /// </summary>
        [Register("quavoVo_displayNotifications", "()V", "GetQuavoVo_displayNotificationsHandler")]
        public virtual void QuavoVo_displayNotifications()
        {
            if (id_quavoVo_displayNotifications == IntPtr.Zero)
                id_quavoVo_displayNotifications = JNIEnv.GetMethodID(class_ref, "quavoVo_displayNotifications", "()V");

            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_quavoVo_displayNotifications);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_displayNotifications", "()V"));
        }

        // Configuration

        private static Delegate GetQuavoVo_getConfigurationHandler()
        {
            // The callback returns IntPtr because a Java object result crosses JNI as a reference.
            if (cb_quavoVo_getConfiguration == null)
                cb_quavoVo_getConfiguration = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr>(n_QuavoVo_getConfiguration));
            return cb_quavoVo_getConfiguration;
        }

        private static IntPtr n_QuavoVo_getConfiguration(IntPtr jnienv, IntPtr native__this)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            // Turns the managed dictionary returned by the override into a Java map. It is handed
            // back as a new local reference, which Java receives as the method's return value.
            return JavaDictionary<string, string>.ToLocalJniHandle(__this.QuavoVo_getConfiguration());
        }

        /// <summary>
        /// Returns the Java HashMap as a managed IDictionary of string to string. The wrapper takes
        /// over the returned local reference (TransferLocalRef), so nothing is deleted here.
        /// </summary>
        [Register("quavoVo_getConfiguration", "()Ljava/util/HashMap;", "GetQuavoVo_getConfigurationHandler")]
        public virtual IDictionary<string, string> QuavoVo_getConfiguration()
        {
            if (id_quavoVo_getConfiguration == IntPtr.Zero)
                id_quavoVo_getConfiguration = JNIEnv.GetMethodID(class_ref, "quavoVo_getConfiguration", "()Ljava/util/HashMap;");

            if (GetType() == ThresholdType)
                return JavaDictionary<string, string>.FromJniHandle(JNIEnv.CallObjectMethod(Handle, id_quavoVo_getConfiguration), JniHandleOwnership.TransferLocalRef);
            // Subclass path: non-virtual call on ThresholdClass, with the same ownership of the
            // result.
            return JavaDictionary<string, string>.FromJniHandle(JNIEnv.CallNonvirtualObjectMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_getConfiguration", "()Ljava/util/HashMap;")), JniHandleOwnership.TransferLocalRef);
        }

        private static Delegate GetQuavoVo_isAdAvailableForZone_Ljava_lang_String_Handler()
        {
            if (cb_quavoVo_isAdAvailableForZone_Ljava_lang_String_ == null)
                cb_quavoVo_isAdAvailableForZone_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, IntPtr, bool>(n_QuavoVo_isAdAvailableForZone_Ljava_lang_String_));
            return cb_quavoVo_isAdAvailableForZone_Ljava_lang_String_;
        }

        /// <summary>
        /// The bool result goes straight back to Java as the method's boolean return.
        /// </summary>
        private static bool n_QuavoVo_isAdAvailableForZone_Ljava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_zone)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string zone = JNIEnv.GetString(native_zone, JniHandleOwnership.DoNotTransfer);
            return __this.QuavoVo_isAdAvailableForZone(zone);
        }

        /// <summary>
        /// Returns whether the Java object reports an ad for the zone.
        /// </summary>
        [Register("quavoVo_isAdAvailableForZone", "(Ljava/lang/String;)Z", "GetQuavoVo_isAdAvailableForZone_Ljava_lang_String_Handler")]
        public virtual bool QuavoVo_isAdAvailableForZone(string zone)
        {
            if (id_quavoVo_isAdAvailableForZone_Ljava_lang_String_ == IntPtr.Zero)
                id_quavoVo_isAdAvailableForZone_Ljava_lang_String_ = JNIEnv.GetMethodID(class_ref, "quavoVo_isAdAvailableForZone", "(Ljava/lang/String;)Z");
            IntPtr native_zone = JNIEnv.NewString(zone);

            JValue[] args = new JValue[1];
            args[0] = new JValue(native_zone);

            // The result is stored first so the zone reference can be released before returning,
            // on either dispatch path.
            bool result;
            if (GetType() == ThresholdType)
                result = JNIEnv.CallBooleanMethod(Handle, id_quavoVo_isAdAvailableForZone_Ljava_lang_String_, args);
            else
                result = JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_isAdAvailableForZone", "(Ljava/lang/String;)Z"), args);

            JNIEnv.DeleteLocalRef(native_zone);
            return result;
        }

        // Session

        private static Delegate GetQuavoVo_isSessionStartedHandler()
        {
            if (cb_quavoVo_isSessionStarted == null)
                cb_quavoVo_isSessionStarted = JNINativeWrapper.CreateDelegate(new Func<IntPtr, IntPtr, bool>(n_QuavoVo_isSessionStarted));
            return cb_quavoVo_isSessionStarted;
        }

        private static bool n_QuavoVo_isSessionStarted(IntPtr jnienv, IntPtr native__this)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            return __this.QuavoVo_isSessionStarted();
        }

        /// <summary>
        /// Asks the Java object whether a session has started. There are no arguments and nothing
        /// to free.
        /// </summary>
        [Register("quavoVo_isSessionStarted", "()Z", "GetQuavoVo_isSessionStartedHandler")]
        public virtual bool QuavoVo_isSessionStarted()
        {
            if (id_quavoVo_isSessionStarted == IntPtr.Zero)
                id_quavoVo_isSessionStarted = JNIEnv.GetMethodID(class_ref, "quavoVo_isSessionStarted", "()Z");

            if (GetType() == ThresholdType)
                return JNIEnv.CallBooleanMethod(Handle, id_quavoVo_isSessionStarted);
            return JNIEnv.CallNonvirtualBooleanMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_isSessionStarted", "()Z"));
        }

        // Social login

        private static Delegate GetQuavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_Handler()
        {
            if (cb_quavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ == null)
                cb_quavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr, IntPtr, int, IntPtr>(n_QuavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_));
            return cb_quavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_;
        }

        /// <summary>
        /// Parameters keep their p0 to p3 names. p2 is the only primitive and passes through as an
        /// int, and the three strings are copied out of their Java references.
        /// </summary>
        private static void n_QuavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_(IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1, int p2, IntPtr native_p3)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string p0 = JNIEnv.GetString(native_p0, JniHandleOwnership.DoNotTransfer);
            string p1 = JNIEnv.GetString(native_p1, JniHandleOwnership.DoNotTransfer);
            string p3 = JNIEnv.GetString(native_p3, JniHandleOwnership.DoNotTransfer);
            __this.QuavoVo_loginFacebook(p0, p1, p2, p3);
        }

        /// <summary>
        /// The int is third in the Java signature, so args[2] carries it between the string
        /// references.
        /// </summary>
        [Register("quavoVo_loginFacebook", "(Ljava/lang/String;Ljava/lang/String;ILjava/lang/String;)V", "GetQuavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_Handler")]
        public virtual void QuavoVo_loginFacebook(string p0, string p1, int p2, string p3)
        {
            if (id_quavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ == IntPtr.Zero)
                id_quavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_ = JNIEnv.GetMethodID(class_ref, "quavoVo_loginFacebook", "(Ljava/lang/String;Ljava/lang/String;ILjava/lang/String;)V");
            // One local reference is made per string, three in all, and each is released after the
            // call.
            IntPtr native_p0 = JNIEnv.NewString(p0);
            IntPtr native_p1 = JNIEnv.NewString(p1);
            IntPtr native_p3 = JNIEnv.NewString(p3);

            JValue[] args = new JValue[4];
            args[0] = new JValue(native_p0);
            args[1] = new JValue(native_p1);
            args[2] = new JValue(p2);
            args[3] = new JValue(native_p3);

            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_quavoVo_loginFacebook_Ljava_lang_String_Ljava_lang_String_ILjava_lang_String_, args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_loginFacebook", "(Ljava/lang/String;Ljava/lang/String;ILjava/lang/String;)V"), args);

            JNIEnv.DeleteLocalRef(native_p0);
            JNIEnv.DeleteLocalRef(native_p1);
            JNIEnv.DeleteLocalRef(native_p3);
        }

        // Game state reporting

        private static Delegate GetQuavoVo_registerCurrency_IIHandler()
        {
            if (cb_quavoVo_registerCurrency_II == null)
                cb_quavoVo_registerCurrency_II = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int, int>(n_QuavoVo_registerCurrency_II));
            return cb_quavoVo_registerCurrency_II;
        }

        /// <summary>
        /// Both ints arrive as plain JNI ints, so nothing needs converting.
        /// </summary>
        private static void n_QuavoVo_registerCurrency_II(IntPtr jnienv, IntPtr native__this, int type, int balance)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.QuavoVo_registerCurrency(type, balance);
        }

        /// <summary>
        /// Sends two ints in signature order (type, balance). No references are created.
        /// </summary>
        [Register("quavoVo_registerCurrency", "(II)V", "GetQuavoVo_registerCurrency_IIHandler")]
        public virtual void QuavoVo_registerCurrency(int type, int balance)
        {
            if (id_quavoVo_registerCurrency_II == IntPtr.Zero)
                id_quavoVo_registerCurrency_II = JNIEnv.GetMethodID(class_ref, "quavoVo_registerCurrency", "(II)V");

            JValue[] args = new JValue[2];
            args[0] = new JValue(type);
            args[1] = new JValue(balance);

            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_quavoVo_registerCurrency_II, args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_registerCurrency", "(II)V"), args);
        }

        private static Delegate GetQuavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_Handler()
        {
            if (cb_quavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_ == null)
                cb_quavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>(n_QuavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_));
            return cb_quavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_;
        }

        /// <summary>
        /// The map argument is wrapped with DoNotTransfer. The managed dictionary reads the Java
        /// map while the calling frame keeps ownership of its reference.
        /// </summary>
        private static void n_QuavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_(IntPtr jnienv, IntPtr native__this, IntPtr native_eventName, IntPtr native_paramName, IntPtr native_paramValue, IntPtr native_variables)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string eventName = JNIEnv.GetString(native_eventName, JniHandleOwnership.DoNotTransfer);
            string paramName = JNIEnv.GetString(native_paramName, JniHandleOwnership.DoNotTransfer);
            string paramValue = JNIEnv.GetString(native_paramValue, JniHandleOwnership.DoNotTransfer);
            IDictionary<string, Java.Lang.Number> variables = JavaDictionary<string, Java.Lang.Number>.FromJniHandle(native_variables, JniHandleOwnership.DoNotTransfer);
            __this.QuavoVo_registerEventParam(eventName, paramName, paramValue, variables);
        }

        /// <summary>
        /// Sends three strings and a map of string to Java Number to the Java method.
        /// </summary>
        [Register("quavoVo_registerEventParam", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/util/HashMap;)V", "GetQuavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_Handler")]
        public virtual void QuavoVo_registerEventParam(string eventName, string paramName, string paramValue, IDictionary<string, Java.Lang.Number> variables)
        {
            if (id_quavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_ == IntPtr.Zero)
                id_quavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_ = JNIEnv.GetMethodID(class_ref, "quavoVo_registerEventParam", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/util/HashMap;)V");
            IntPtr native_eventName = JNIEnv.NewString(eventName);
            IntPtr native_paramName = JNIEnv.NewString(paramName);
            IntPtr native_paramValue = JNIEnv.NewString(paramValue);
            // ToLocalJniHandle builds a Java map for the dictionary as a local reference. It is
            // released with the strings after the call, four deletions in all.
            IntPtr native_variables = JavaDictionary<string, Java.Lang.Number>.ToLocalJniHandle(variables);

            JValue[] args = new JValue[4];
            args[0] = new JValue(native_eventName);
            args[1] = new JValue(native_paramName);
            args[2] = new JValue(native_paramValue);
            args[3] = new JValue(native_variables);

            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_quavoVo_registerEventParam_Ljava_lang_String_Ljava_lang_String_Ljava_lang_String_Ljava_util_HashMap_, args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_registerEventParam", "(Ljava/lang/String;Ljava/lang/String;Ljava/lang/String;Ljava/util/HashMap;)V"), args);

            JNIEnv.DeleteLocalRef(native_eventName);
            JNIEnv.DeleteLocalRef(native_paramName);
            JNIEnv.DeleteLocalRef(native_paramValue);
            JNIEnv.DeleteLocalRef(native_variables);
        }

        private static Delegate GetQuavoVo_registerLevel_IHandler()
        {
            if (cb_quavoVo_registerLevel_I == null)
                cb_quavoVo_registerLevel_I = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, int>(n_QuavoVo_registerLevel_I));
            return cb_quavoVo_registerLevel_I;
        }

        /// <summary>
        /// The level passes straight through as an int.
        /// </summary>
        private static void n_QuavoVo_registerLevel_I(IntPtr jnienv, IntPtr native__this, int level)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            __this.QuavoVo_registerLevel(level);
        }

        /// <summary>
        /// Sends one int. There are no references to free.
        /// </summary>
        [Register("quavoVo_registerLevel", "(I)V", "GetQuavoVo_registerLevel_IHandler")]
        public virtual void QuavoVo_registerLevel(int level)
        {
            if (id_quavoVo_registerLevel_I == IntPtr.Zero)
                id_quavoVo_registerLevel_I = JNIEnv.GetMethodID(class_ref, "quavoVo_registerLevel", "(I)V");

            JValue[] args = new JValue[1];
            args[0] = new JValue(level);

            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_quavoVo_registerLevel_I, args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_registerLevel", "(I)V"), args);
        }

        private static Delegate GetQuavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_Handler()
        {
            if (cb_quavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_ == null)
                cb_quavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_ = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr, IntPtr, IntPtr, IntPtr>(n_QuavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_));
            return cb_quavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_;
        }

        /// <summary>
        /// The Activity and listener become managed objects with DoNotTransfer. For the listener,
        /// GetObject&lt;IListener&gt; returns an existing managed peer if there is one. Otherwise
        /// the runtime wraps the Java object in the IListenerInvoker named on the interface's
        /// Register attribute.
        /// </summary>
        private static void n_QuavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_(IntPtr jnienv, IntPtr native__this, IntPtr native_apiKey, IntPtr native_activity, IntPtr native_listener)
        {
            Fuse __this = Java.Lang.Object.GetObject<Fuse>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
            string apiKey = JNIEnv.GetString(native_apiKey, JniHandleOwnership.DoNotTransfer);
            Activity activity = Java.Lang.Object.GetObject<Activity>(native_activity, JniHandleOwnership.DoNotTransfer);
            IListener listener = Java.Lang.Object.GetObject<IListener>(native_listener, JniHandleOwnership.DoNotTransfer);
            __this.QuavoVo_startSession(apiKey, activity, listener);
        }

        /// <summary>
        /// Starts a session with a key string, an Activity and a listener. Only the key needs a new
        /// local reference, because the Activity and listener are already Java objects and are
        /// passed by their own handles.
        /// </summary>
        [Register("quavoVo_startSession", "(Ljava/lang/String;Landroid/app/Activity;LQuavoVo/Android/Fuse$Listener;)V", "GetQuavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_Handler")]
        public virtual void QuavoVo_startSession(string apiKey, Activity activity, IListener listener)
        {
            if (id_quavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_ == IntPtr.Zero)
                id_quavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_ = JNIEnv.GetMethodID(class_ref, "quavoVo_startSession", "(Ljava/lang/String;Landroid/app/Activity;LQuavoVo/Android/Fuse$Listener;)V");
            IntPtr native_apiKey = JNIEnv.NewString(apiKey);

            JValue[] args = new JValue[3];
            args[0] = new JValue(native_apiKey);
            args[1] = new JValue(activity);
            args[2] = new JValue(listener);

            if (GetType() == ThresholdType)
                JNIEnv.CallVoidMethod(Handle, id_quavoVo_startSession_Ljava_lang_String_Landroid_app_Activity_LQuavoVo_Android_Fuse_Listener_, args);
            else
                JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "quavoVo_startSession", "(Ljava/lang/String;Landroid/app/Activity;LQuavoVo/Android/Fuse$Listener;)V"), args);

            // One deletion, matching the single NewString above.
            JNIEnv.DeleteLocalRef(native_apiKey);
        }

        // listener

        [Register("QuavoVo/Android/Fuse$Listener", DoNotGenerateAcw = true)]
        internal class IListenerInvoker : Java.Lang.Object, IListener
        {
            /// <summary>
            /// The invoker wraps a Java object that implements the listener interface but has no
            /// managed peer, so managed code can call it through IListener. This class reference is
            /// found once when the type initializes and is used by Validate to check handles.
            /// </summary>
            private static IntPtr java_class_ref = JNIEnv.FindClass("QuavoVo/Android/Fuse$Listener");

            /// <summary>
            /// Per-instance global reference to the wrapped object's runtime class, so method IDs
            /// are looked up on the actual implementing class. It is released in Dispose.
            /// </summary>
            private IntPtr class_ref;
            private static Delegate cb_onAdWillClose;
            /// <summary>
            /// Method IDs are instance fields here, not static ones, because each wrapped object
            /// may belong to a different Java class.
            /// </summary>
            private IntPtr id_onAdWillClose;
            private static Delegate cb_onGameConfigurationReceived;
            private IntPtr id_onGameConfigurationReceived;

            /// <summary>
            /// Returns the managed view of a Java listener handle. transfer decides who owns the
            /// reference.
            /// </summary>
            public static IListener GetObject(IntPtr handle, JniHandleOwnership transfer)
            {
                return Java.Lang.Object.GetObject<IListener>(handle, transfer);
            }

            /// <summary>
            /// Runs before the base constructor. A handle of the wrong Java type is rejected with
            /// an InvalidCastException naming both types before any wrapper is set up.
            /// </summary>
            private static IntPtr Validate(IntPtr handle)
            {
                if (!JNIEnv.IsInstanceOf(handle, java_class_ref))
                    throw new InvalidCastException(string.Format("Unable to convert instance of type '{0}' to type '{1}'.", JNIEnv.GetClassNameFromInstance(handle), "QuavoVo.Android.Fuse.Listener"));
                return handle;
            }

            /// <summary>
            /// Deletes the global class reference and zeroes the field, so a second Dispose does
            /// not delete it again.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (class_ref != IntPtr.Zero)
                    JNIEnv.DeleteGlobalRef(class_ref);
                class_ref = IntPtr.Zero;
                base.Dispose(disposing);
            }

            /// <summary>
            /// GetObjectClass returns a local reference. It is promoted to a global one that lives
            /// as long as this wrapper, and the local one is freed straight away.
            /// </summary>
            public IListenerInvoker(IntPtr handle, JniHandleOwnership transfer) : base(Validate(handle), transfer)
            {
                IntPtr local_ref = JNIEnv.GetObjectClass(Handle);
                class_ref = JNIEnv.NewGlobalRef(local_ref);
                JNIEnv.DeleteLocalRef(local_ref);
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            /// <summary>
            /// Reports the invoker type itself. Its methods call Java virtually, without the
            /// subclass check used elsewhere.
            /// </summary>
            protected override Type ThresholdType
            {
                get { return typeof(IListenerInvoker); }
            }

            /// <summary>
            /// Callback getter named in the IListener interface's Register attribute. For a managed
            /// class implementing IListener, Java's onAdWillClose is routed through n_OnAdWillClose
            /// to that class's OnAdWillClose.
            /// </summary>
            private static Delegate GetOnAdWillCloseHandler()
            {
                if (cb_onAdWillClose == null)
                    cb_onAdWillClose = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_OnAdWillClose));
                return cb_onAdWillClose;
            }

            private static void n_OnAdWillClose(IntPtr jnienv, IntPtr native__this)
            {
                // Resolves the managed object that implements IListener for this Java handle and
                // calls its method.
                IListener __this = Java.Lang.Object.GetObject<IListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.OnAdWillClose();
            }

            /// <summary>
            /// Calls onAdWillClose on the wrapped Java object. The method ID is resolved against
            /// this object's class on first use.
            /// </summary>
            public void OnAdWillClose()
            {
                if (id_onAdWillClose == IntPtr.Zero)
                    id_onAdWillClose = JNIEnv.GetMethodID(class_ref, "onAdWillClose", "()V");
                JNIEnv.CallVoidMethod(Handle, id_onAdWillClose);
            }

            private static Delegate GetOnGameConfigurationReceivedHandler()
            {
                // Same once-only callback construction as for onAdWillClose.
                if (cb_onGameConfigurationReceived == null)
                    cb_onGameConfigurationReceived = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_OnGameConfigurationReceived));
                return cb_onGameConfigurationReceived;
            }

            private static void n_OnGameConfigurationReceived(IntPtr jnienv, IntPtr native__this)
            {
                IListener __this = Java.Lang.Object.GetObject<IListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.OnGameConfigurationReceived();
            }

            /// <summary>
            /// Same pattern as OnAdWillClose, for onGameConfigurationReceived.
            /// </summary>
            public void OnGameConfigurationReceived()
            {
                if (id_onGameConfigurationReceived == IntPtr.Zero)
                    id_onGameConfigurationReceived = JNIEnv.GetMethodID(class_ref, "onGameConfigurationReceived", "()V");
                JNIEnv.CallVoidMethod(Handle, id_onGameConfigurationReceived);
            }
        }

        /// <summary>
        /// Managed implementation backed by the Java class registered under this mono/ name. It
        /// turns each listener callback into an EventHandler call, with the stored sender as the
        /// source.
        /// </summary>
        [Register("mono/QuavoVo/Android/Fuse_ListenerImplementor")]
        internal sealed class IListenerImplementor : Java.Lang.Object, IListener
        {
            /// <summary>
            /// Object passed as sender to every handler. It is set once in the constructor.
            /// </summary>
            private object sender;
            /// <summary>
            /// Public delegate fields. Either may be null, in which case that callback does
            /// nothing.
            /// </summary>
            public EventHandler OnAdWillCloseHandler;
            public EventHandler OnGameConfigurationReceivedHandler;

            /// <summary>
            /// Allocates the registered Java class and takes over its local reference, then runs
            /// its no-argument constructor before storing sender.
            /// </summary>
            public IListenerImplementor(object sender)
                : base(JNIEnv.StartCreateInstance("mono/QuavoVo/Android/Fuse_ListenerImplementor", "()V", new JValue[0]), JniHandleOwnership.TransferLocalRef)
            {
                JNIEnv.FinishCreateInstance(Handle, "()V", new JValue[0]);
                this.sender = sender;
            }

            public void OnAdWillClose()
            {
                // The delegate is copied into a local first, so the null check and the call see
                // the same value even if the field changes between them.
                EventHandler handler = OnAdWillCloseHandler;
                if (handler != null)
                    handler(sender, new EventArgs());
            }

            public void OnGameConfigurationReceived()
            {
                // Same copy-then-check pattern for the configuration callback.
                EventHandler handler = OnGameConfigurationReceivedHandler;
                if (handler != null)
                    handler(sender, new EventArgs());
            }

            /// <summary>
            /// True only when neither handler is set, meaning this implementor would forward
            /// nothing.
            /// </summary>
            internal static bool __IsEmpty(IListenerImplementor value)
            {
                return value.OnAdWillCloseHandler == null && value.OnGameConfigurationReceivedHandler == null;
            }
        }

        /// <summary>
        /// Binding of a concrete Java listener class nested in Fuse. It implements IListener
        /// through that class's own onAdWillClose and onGameConfigurationReceived, with the same
        /// caching and dispatch rules as Fuse.
        /// </summary>
        [Register("QuavoVo/Android/Fuse$NativeListener", DoNotGenerateAcw = true)]
        public class NativeListener : Java.Lang.Object, IListener
        {
            /// <summary>
            /// Filled by class_ref on first use, like Fuse's own class cache.
            /// </summary>
            internal static IntPtr java_class_handle;
            private static Delegate cb_onAdWillClose;
            private static IntPtr id_onAdWillClose;
            private static Delegate cb_onGameConfigurationReceived;
            private static IntPtr id_onGameConfigurationReceived;

            internal static IntPtr class_ref
            {
                get { return JNIEnv.FindClass("QuavoVo/Android/Fuse$NativeListener", ref java_class_handle); }
            }

            protected override IntPtr ThresholdClass
            {
                get { return class_ref; }
            }

            protected override Type ThresholdType
            {
                get { return typeof(NativeListener); }
            }

            /// <summary>
            /// The only constructor is protected and wraps an existing reference. Managed code
            /// therefore gets instances from the runtime or through a subclass.
            /// </summary>
            protected NativeListener(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
            {
            }

            private static Delegate GetOnAdWillCloseHandler()
            {
                if (cb_onAdWillClose == null)
                    cb_onAdWillClose = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_OnAdWillClose));
                return cb_onAdWillClose;
            }

            private static void n_OnAdWillClose(IntPtr jnienv, IntPtr native__this)
            {
                NativeListener __this = Java.Lang.Object.GetObject<NativeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.OnAdWillClose();
            }

            /// <summary>
            /// Calls the Java method virtually for NativeListener itself. For subclasses it calls
            /// non-virtually on ThresholdClass, so an override is not re-entered.
            /// </summary>
            [Register("onAdWillClose", "()V", "GetOnAdWillCloseHandler")]
            public virtual void OnAdWillClose()
            {
                if (id_onAdWillClose == IntPtr.Zero)
                    id_onAdWillClose = JNIEnv.GetMethodID(class_ref, "onAdWillClose", "()V");

                if (GetType() == ThresholdType)
                    JNIEnv.CallVoidMethod(Handle, id_onAdWillClose);
                else
                    JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "onAdWillClose", "()V"));
            }

            private static Delegate GetOnGameConfigurationReceivedHandler()
            {
                if (cb_onGameConfigurationReceived == null)
                    cb_onGameConfigurationReceived = JNINativeWrapper.CreateDelegate(new Action<IntPtr, IntPtr>(n_OnGameConfigurationReceived));
                return cb_onGameConfigurationReceived;
            }

            private static void n_OnGameConfigurationReceived(IntPtr jnienv, IntPtr native__this)
            {
                NativeListener __this = Java.Lang.Object.GetObject<NativeListener>(jnienv, native__this, JniHandleOwnership.DoNotTransfer);
                __this.OnGameConfigurationReceived();
            }

            /// <summary>
            /// Same caching and dispatch as OnAdWillClose, for the configuration callback.
            /// </summary>
            [Register("onGameConfigurationReceived", "()V", "GetOnGameConfigurationReceivedHandler")]
            public virtual void OnGameConfigurationReceived()
            {
                if (id_onGameConfigurationReceived == IntPtr.Zero)
                    id_onGameConfigurationReceived = JNIEnv.GetMethodID(class_ref, "onGameConfigurationReceived", "()V");

                if (GetType() == ThresholdType)
                    JNIEnv.CallVoidMethod(Handle, id_onGameConfigurationReceived);
                else
                    JNIEnv.CallNonvirtualVoidMethod(Handle, ThresholdClass, JNIEnv.GetMethodID(ThresholdClass, "onGameConfigurationReceived", "()V"));
            }
        }

        /// <summary>
        /// Managed side of the Java listener interface. The third Register argument names
        /// IListenerInvoker, which the runtime uses to wrap Java implementations that have no
        /// managed peer.
        /// </summary>
        [Register("QuavoVo/Android/Fuse$Listener", "", "QuavoVo.Android.Fuse/IListenerInvoker")]
        public interface IListener : IJavaObject, IDisposable
        {
            /// <summary>
            /// Each method's connector points at the handler getter inside IListenerInvoker,
            /// qualified with the assembly name, so managed implementations receive the Java
            /// callbacks.
            /// </summary>
            [Register("onAdWillClose", "()V", "GetOnAdWillCloseHandler:QuavoVo.Android.Fuse/IListenerInvoker, QuavoVo.Android")]
            void OnAdWillClose();

            [Register("onGameConfigurationReceived", "()V", "GetOnGameConfigurationReceivedHandler:QuavoVo.Android.Fuse/IListenerInvoker, QuavoVo.Android")]
            void OnGameConfigurationReceived();
        }
    }
}
