/*
 * Binds a Java class so .NET code can drive it: setting it up with an activity and a listener,
 * signing in and out, submitting, loading and resetting scores, unlocking, loading and resetting
 * achievements, showing leaderboards, and reading player data. Each instance method looks up its
 * Java method ID once into a static field, turns its arguments into JNI values, and calls the Java
 * method. When the .NET object is a subclass, the call goes non-virtually to this class's Java
 * code, so a .NET override that calls base does not loop back into itself. Each method also has a
 * static n_ entry point and a stored delegate, through which Java reaches .NET overrides.
 */
using System;
using Android.Runtime;
using Java.Interop;

namespace RenlaRex.Android {
	/// <summary>
	///     <para>Java class for <c>RenlaRex.Android.GoogleGames</c>.</para>
	/// </summary>
	/// <java-name>
	///     RenlaRex/Android/GoogleGames
	/// </java-name>
	[global::Android.Runtime.Register ("RenlaRex/Android/GoogleGames", DoNotGenerateAcw=true)]
	public partial class GoogleGames : global::Java.Lang.Object {
		/// <summary>
		/// Zero until class_ref is first read, then holds the class reference that FindClass found.
		/// </summary>
		internal static IntPtr java_class_handle;

		/// <summary>
		/// FindClass with a ref field only looks the class up while java_class_handle is zero, then
		/// keeps returning the stored handle. Every static method ID in this class is looked up
		/// against it.
		/// </summary>
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("RenlaRex/Android/GoogleGames", ref java_class_handle);
			}
		}

		/// <summary>
		/// ThresholdClass and ThresholdType together mark the binding boundary. A .NET object whose
		/// type equals ThresholdType is this binding itself; any other type is a .NET subclass, and
		/// methods use that to pick virtual or non-virtual calls.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (GoogleGames); }
		}

		/// <summary>
		/// Method ID of the Java no-argument constructor, shared by all instances and filled in on
		/// first use.
		/// </summary>
		static IntPtr id_ctor;
		// This constructor is meant to be used from Java, so don't expose it.
		protected GoogleGames (IntPtr javaReference, JniHandleOwnership transfer) : 
				base (javaReference, transfer)
		{
		}

		/// <java-name>
		///     &lt;init&gt;
		/// </java-name>
		[global::Android.Runtime.Register (".ctor", "()V", "")]
		public GoogleGames ()
			: base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// JNI signature of a constructor with no parameters and a void return.
			const string __id = "()V";

			// A non-zero Handle means the Java object already exists, for example when Java
			// started construction and is now building the .NET wrapper, so no second Java object
			// is created.
			if (Handle != IntPtr.Zero)
				return;

			// For a .NET subclass the Java object has to be of the subclass's own Java class, so
			// it is created from GetType() rather than from this class's constructor ID.
			if (GetType () != typeof (GoogleGames)) {
				SetHandle (
						global::Android.Runtime.JNIEnv.StartCreateInstance (GetType (), __id),
						JniHandleOwnership.TransferLocalRef);
				// Creation happens in two steps: allocate and attach the handle first, then run
				// the constructor. The wrapper already holds the handle if the Java constructor
				// calls back into .NET.
				global::Android.Runtime.JNIEnv.FinishCreateInstance (Handle, __id);
				return;
			}
			// Only an exact GoogleGames instance gets here; it uses the binding class's
			// constructor, with its ID stored in id_ctor.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			SetHandle (
					global::Android.Runtime.JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}

		static IntPtr id_onActivityResult_IILandroid_content_Intent_;
		/// <java-name>
		///     onActivityResult
		/// </java-name>
		[global::Android.Runtime.Register ("onActivityResult", "(IILandroid/content/Intent;)Z", "")]
		public static unsafe bool OnActivityResult (int p0, [global::Android.Runtime.GeneratedEnum] global::Android.App.Result p1, global::Android.Content.Intent p2)
		{
			// Static call: no ThresholdType check, because static methods have no .NET override to
			// avoid.
			if (id_onActivityResult_IILandroid_content_Intent_ == IntPtr.Zero)
				id_onActivityResult_IILandroid_content_Intent_ = JNIEnv.GetStaticMethodID (class_ref, "onActivityResult", "(IILandroid/content/Intent;)Z");
			try {
				JValue* __args = stackalloc JValue [3];
				__args [0] = new JValue (p0);
				__args [1] = new JValue ((int) p1);
				__args [2] = new JValue (p2);
				// Returns the Java method's boolean unchanged.
				bool __rm = JNIEnv.CallStaticBooleanMethod  (class_ref, id_onActivityResult_IILandroid_content_Intent_, __args);
				return __rm;
			} finally {
			}
		}

		/// <summary>
		/// Stored delegate for Java-to-.NET calls of this method, created at most once per process
		/// unless two threads race on first use.
		/// </summary>
		static Delegate cb_renlaRex_beginUserInitiatedSignIn;
#pragma warning disable 0169
		/// <summary>
		/// The Register attribute on RenlaRex_beginUserInitiatedSignIn names this method, and the
		/// runtime calls it through reflection. Warning 0169 is turned off because the compiler
		/// never sees a direct call to it.
		/// </summary>
		static Delegate GetRenlaRex_beginUserInitiatedSignInHandler ()
		{
			if (cb_renlaRex_beginUserInitiatedSignIn == null)
				cb_renlaRex_beginUserInitiatedSignIn = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RenlaRex_beginUserInitiatedSignIn);
			return cb_renlaRex_beginUserInitiatedSignIn;
		}

		/// <summary>
		/// Java calls on a .NET subclass land here. GetObject finds the .NET wrapper without taking
		/// the reference, and the call is dispatched virtually, so the override runs.
		/// </summary>
		static void n_RenlaRex_beginUserInitiatedSignIn (IntPtr jnienv, IntPtr native__this)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_beginUserInitiatedSignIn ();
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_beginUserInitiatedSignIn;
		/// <java-name>
		///     renlaRex_beginUserInitiatedSignIn
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_beginUserInitiatedSignIn", "()V", "GetRenlaRex_beginUserInitiatedSignInHandler")]
		public virtual unsafe void RenlaRex_beginUserInitiatedSignIn ()
		{
			// Looked up once against class_ref and reused for every instance.
			if (id_renlaRex_beginUserInitiatedSignIn == IntPtr.Zero)
				id_renlaRex_beginUserInitiatedSignIn = JNIEnv.GetMethodID (class_ref, "renlaRex_beginUserInitiatedSignIn", "()V");
			try {
				// An exact GoogleGames instance calls virtually with the stored ID. A subclass
				// calls non-virtually on ThresholdClass, so the Java code of this class runs
				// instead of going back into the .NET override. The ID in that branch is looked up
				// on every call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_beginUserInitiatedSignIn);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_beginUserInitiatedSignIn", "()V"));
			} finally {
			}
		}

		static Delegate cb_renlaRex_displayAchievements;
#pragma warning disable 0169
		static Delegate GetRenlaRex_displayAchievementsHandler ()
		{
			if (cb_renlaRex_displayAchievements == null)
				cb_renlaRex_displayAchievements = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RenlaRex_displayAchievements);
			return cb_renlaRex_displayAchievements;
		}

		/// <summary>
		/// Same dispatch as the other parameterless entry points: find the wrapper for
		/// native__this, then call the virtual method.
		/// </summary>
		static void n_RenlaRex_displayAchievements (IntPtr jnienv, IntPtr native__this)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_displayAchievements ();
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_displayAchievements;
		/// <java-name>
		///     renlaRex_displayAchievements
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_displayAchievements", "()V", "GetRenlaRex_displayAchievementsHandler")]
		public virtual unsafe void RenlaRex_displayAchievements ()
		{
			// The method ID is stored statically, so every instance after the first skips the
			// GetMethodID lookup.
			if (id_renlaRex_displayAchievements == IntPtr.Zero)
				id_renlaRex_displayAchievements = JNIEnv.GetMethodID (class_ref, "renlaRex_displayAchievements", "()V");
			try {
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_displayAchievements);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_displayAchievements", "()V"));
			} finally {
			}
		}

		static Delegate cb_renlaRex_displayAllLeaderboards;
#pragma warning disable 0169
		static Delegate GetRenlaRex_displayAllLeaderboardsHandler ()
		{
			if (cb_renlaRex_displayAllLeaderboards == null)
				cb_renlaRex_displayAllLeaderboards = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RenlaRex_displayAllLeaderboards);
			return cb_renlaRex_displayAllLeaderboards;
		}

		/// <summary>
		/// Java-side entry point; with no arguments to convert, it only finds the wrapper and calls
		/// the virtual method.
		/// </summary>
		static void n_RenlaRex_displayAllLeaderboards (IntPtr jnienv, IntPtr native__this)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_displayAllLeaderboards ();
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_displayAllLeaderboards;
		/// <java-name>
		///     renlaRex_displayAllLeaderboards
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_displayAllLeaderboards", "()V", "GetRenlaRex_displayAllLeaderboardsHandler")]
		public virtual unsafe void RenlaRex_displayAllLeaderboards ()
		{
			if (id_renlaRex_displayAllLeaderboards == IntPtr.Zero)
				id_renlaRex_displayAllLeaderboards = JNIEnv.GetMethodID (class_ref, "renlaRex_displayAllLeaderboards", "()V");
			try {
				// The same virtual or non-virtual choice as in the other instance methods, with no
				// arguments.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_displayAllLeaderboards);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_displayAllLeaderboards", "()V"));
			} finally {
			}
		}

		static Delegate cb_renlaRex_displayLeaderboard_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetRenlaRex_displayLeaderboard_Ljava_lang_String_Handler ()
		{
			if (cb_renlaRex_displayLeaderboard_Ljava_lang_String_ == null)
				cb_renlaRex_displayLeaderboard_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RenlaRex_displayLeaderboard_Ljava_lang_String_);
			return cb_renlaRex_displayLeaderboard_Ljava_lang_String_;
		}

		/// <summary>
		/// The string handle is converted with DoNotTransfer, so the Java caller keeps its
		/// reference and only the .NET string copy is passed on.
		/// </summary>
		static void n_RenlaRex_displayLeaderboard_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_displayLeaderboard (p0);
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_displayLeaderboard_Ljava_lang_String_;
		/// <java-name>
		///     renlaRex_displayLeaderboard
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_displayLeaderboard", "(Ljava/lang/String;)V", "GetRenlaRex_displayLeaderboard_Ljava_lang_String_Handler")]
		public virtual unsafe void RenlaRex_displayLeaderboard (string p0)
		{
			if (id_renlaRex_displayLeaderboard_Ljava_lang_String_ == IntPtr.Zero)
				id_renlaRex_displayLeaderboard_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "renlaRex_displayLeaderboard", "(Ljava/lang/String;)V");
			// NewString creates a local reference for p0 before the try, so the finally block can
			// always delete it once the call returns or throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Both branches pass the same one-element argument array; only the dispatch mode
				// differs.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_displayLeaderboard_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_displayLeaderboard", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_renlaRex_getCurrentPlayer;
#pragma warning disable 0169
		static Delegate GetRenlaRex_getCurrentPlayerHandler ()
		{
			if (cb_renlaRex_getCurrentPlayer == null)
				cb_renlaRex_getCurrentPlayer = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_RenlaRex_getCurrentPlayer);
			return cb_renlaRex_getCurrentPlayer;
		}

		/// <summary>
		/// The returned player is turned into a local reference for Java. Java then owns that
		/// reference when the native method returns.
		/// </summary>
		static IntPtr n_RenlaRex_getCurrentPlayer (IntPtr jnienv, IntPtr native__this)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return JNIEnv.ToLocalJniHandle (__this.RenlaRex_getCurrentPlayer ());
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_getCurrentPlayer;
		/// <java-name>
		///     renlaRex_getCurrentPlayer
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_getCurrentPlayer", "()LRenlaRex/Android/GoogleGames$GooglePlayer;", "GetRenlaRex_getCurrentPlayerHandler")]
		public virtual unsafe RenlaRex.Android.GoogleGames.GooglePlayer RenlaRex_getCurrentPlayer ()
		{
			// The method ID is stored here; the subclass branch below still looks its own ID up on
			// each call.
			if (id_renlaRex_getCurrentPlayer == IntPtr.Zero)
				id_renlaRex_getCurrentPlayer = JNIEnv.GetMethodID (class_ref, "renlaRex_getCurrentPlayer", "()LRenlaRex/Android/GoogleGames$GooglePlayer;");
			// TransferLocalRef lets the resulting GooglePlayer wrapper take over the local
			// reference that CallObjectMethod returned, so nothing is left for this method to
			// delete.
			if (GetType () == ThresholdType)
				return global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.GooglePlayer> (JNIEnv.CallObjectMethod  (Handle, id_renlaRex_getCurrentPlayer), JniHandleOwnership.TransferLocalRef);
			else
				return global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.GooglePlayer> (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_getCurrentPlayer", "()LRenlaRex/Android/GoogleGames$GooglePlayer;")), JniHandleOwnership.TransferLocalRef);
		}

		static Delegate cb_renlaRex_isSignedIn;
#pragma warning disable 0169
		static Delegate GetRenlaRex_isSignedInHandler ()
		{
			if (cb_renlaRex_isSignedIn == null)
				cb_renlaRex_isSignedIn = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, bool>) n_RenlaRex_isSignedIn);
			return cb_renlaRex_isSignedIn;
		}

		/// <summary>
		/// A boolean result needs no reference handling and goes back to Java as it is.
		/// </summary>
		static bool n_RenlaRex_isSignedIn (IntPtr jnienv, IntPtr native__this)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			return __this.RenlaRex_isSignedIn ();
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_isSignedIn;
		/// <java-name>
		///     renlaRex_isSignedIn
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_isSignedIn", "()Z", "GetRenlaRex_isSignedInHandler")]
		public virtual unsafe bool RenlaRex_isSignedIn ()
		{
			if (id_renlaRex_isSignedIn == IntPtr.Zero)
				id_renlaRex_isSignedIn = JNIEnv.GetMethodID (class_ref, "renlaRex_isSignedIn", "()Z");
			// CallBooleanMethod returns a JNI boolean already converted to bool.
			if (GetType () == ThresholdType)
				return JNIEnv.CallBooleanMethod  (Handle, id_renlaRex_isSignedIn);
			else
				return JNIEnv.CallNonvirtualBooleanMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_isSignedIn", "()Z"));
		}

		static Delegate cb_renlaRex_loadTopScoresSocial_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetRenlaRex_loadTopScoresSocial_Ljava_lang_String_Handler ()
		{
			if (cb_renlaRex_loadTopScoresSocial_Ljava_lang_String_ == null)
				cb_renlaRex_loadTopScoresSocial_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RenlaRex_loadTopScoresSocial_Ljava_lang_String_);
			return cb_renlaRex_loadTopScoresSocial_Ljava_lang_String_;
		}

		/// <summary>
		/// As with other string entry points, the Java string is read without taking ownership of
		/// its handle.
		/// </summary>
		static void n_RenlaRex_loadTopScoresSocial_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_loadTopScoresSocial (p0);
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_loadTopScoresSocial_Ljava_lang_String_;
		/// <java-name>
		///     renlaRex_loadTopScoresSocial
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_loadTopScoresSocial", "(Ljava/lang/String;)V", "GetRenlaRex_loadTopScoresSocial_Ljava_lang_String_Handler")]
		public virtual unsafe void RenlaRex_loadTopScoresSocial (string p0)
		{
			if (id_renlaRex_loadTopScoresSocial_Ljava_lang_String_ == IntPtr.Zero)
				id_renlaRex_loadTopScoresSocial_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "renlaRex_loadTopScoresSocial", "(Ljava/lang/String;)V");
			// Local string reference for p0, deleted in the finally block after the Java call.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_loadTopScoresSocial_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_loadTopScoresSocial", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_renlaRex_loadUnlockedAchievements;
#pragma warning disable 0169
		static Delegate GetRenlaRex_loadUnlockedAchievementsHandler ()
		{
			if (cb_renlaRex_loadUnlockedAchievements == null)
				cb_renlaRex_loadUnlockedAchievements = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RenlaRex_loadUnlockedAchievements);
			return cb_renlaRex_loadUnlockedAchievements;
		}

		/// <summary>
		/// Parameterless Java-to-.NET entry point, forwarded to the virtual method.
		/// </summary>
		static void n_RenlaRex_loadUnlockedAchievements (IntPtr jnienv, IntPtr native__this)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_loadUnlockedAchievements ();
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_loadUnlockedAchievements;
		/// <java-name>
		///     renlaRex_loadUnlockedAchievements
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_loadUnlockedAchievements", "()V", "GetRenlaRex_loadUnlockedAchievementsHandler")]
		public virtual unsafe void RenlaRex_loadUnlockedAchievements ()
		{
			if (id_renlaRex_loadUnlockedAchievements == IntPtr.Zero)
				id_renlaRex_loadUnlockedAchievements = JNIEnv.GetMethodID (class_ref, "renlaRex_loadUnlockedAchievements", "()V");
			try {
				// The same dispatch choice as elsewhere; the empty finally block frees nothing
				// because no reference was created.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_loadUnlockedAchievements);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_loadUnlockedAchievements", "()V"));
			} finally {
			}
		}

		static Delegate cb_renlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_;
#pragma warning disable 0169
		static Delegate GetRenlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_Handler ()
		{
			if (cb_renlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_ == null)
				cb_renlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_RenlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_);
			return cb_renlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_;
		}

		/// <summary>
		/// The player argument is found without taking ownership. The .NET result is turned into a
		/// new Java string, and that local reference is what Java receives as the return value.
		/// </summary>
		static IntPtr n_RenlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			RenlaRex.Android.GoogleGames.GooglePlayer p0 = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.GooglePlayer> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.NewString (__this.RenlaRex_playerGetDisplayName (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_;
		/// <java-name>
		///     renlaRex_playerGetDisplayName
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_playerGetDisplayName", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)Ljava/lang/String;", "GetRenlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_Handler")]
		public virtual unsafe string RenlaRex_playerGetDisplayName (RenlaRex.Android.GoogleGames.GooglePlayer p0)
		{
			if (id_renlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_ == IntPtr.Zero)
				id_renlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_ = JNIEnv.GetMethodID (class_ref, "renlaRex_playerGetDisplayName", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)Ljava/lang/String;");
			try {
				JValue* __args = stackalloc JValue [1];
				// p0 goes through its existing handle, so no local reference is created and there
				// is nothing to free afterwards.
				__args [0] = new JValue (p0);
				string __ret;
				// GetString with TransferLocalRef reads the returned Java string into a .NET
				// string and releases the local reference the call produced.
				if (GetType () == ThresholdType)
					__ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_renlaRex_playerGetDisplayName_LRenlaRex_Android_GoogleGames_GooglePlayer_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_playerGetDisplayName", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
			}
		}

		static Delegate cb_renlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_;
#pragma warning disable 0169
		static Delegate GetRenlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_Handler ()
		{
			if (cb_renlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_ == null)
				cb_renlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_ = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr, IntPtr>) n_RenlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_);
			return cb_renlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_;
		}

		/// <summary>
		/// Same pattern as the display-name entry point: resolve the player, call the virtual
		/// method, and hand Java a new string reference.
		/// </summary>
		static IntPtr n_RenlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			RenlaRex.Android.GoogleGames.GooglePlayer p0 = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.GooglePlayer> (native_p0, JniHandleOwnership.DoNotTransfer);
			IntPtr __ret = JNIEnv.NewString (__this.RenlaRex_playerGetId (p0));
			return __ret;
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_;
		/// <java-name>
		///     renlaRex_playerGetId
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_playerGetId", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)Ljava/lang/String;", "GetRenlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_Handler")]
		public virtual unsafe string RenlaRex_playerGetId (RenlaRex.Android.GoogleGames.GooglePlayer p0)
		{
			if (id_renlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_ == IntPtr.Zero)
				id_renlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_ = JNIEnv.GetMethodID (class_ref, "renlaRex_playerGetId", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)Ljava/lang/String;");
			try {
				JValue* __args = stackalloc JValue [1];
				// The player's own handle is passed, so ownership stays with the GooglePlayer
				// wrapper.
				__args [0] = new JValue (p0);
				string __ret;
				// The result string is read and its local reference released in one step, in
				// either branch.
				if (GetType () == ThresholdType)
					__ret = JNIEnv.GetString (JNIEnv.CallObjectMethod  (Handle, id_renlaRex_playerGetId_LRenlaRex_Android_GoogleGames_GooglePlayer_, __args), JniHandleOwnership.TransferLocalRef);
				else
					__ret = JNIEnv.GetString (JNIEnv.CallNonvirtualObjectMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_playerGetId", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)Ljava/lang/String;"), __args), JniHandleOwnership.TransferLocalRef);
				return __ret;
			} finally {
			}
		}

		static Delegate cb_renlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_;
#pragma warning disable 0169
		static Delegate GetRenlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_Handler ()
		{
			if (cb_renlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_ == null)
				cb_renlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RenlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_);
			return cb_renlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_;
		}

		/// <summary>
		/// Void entry point with one object argument, found with DoNotTransfer and passed to the
		/// virtual method.
		/// </summary>
		static void n_RenlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			RenlaRex.Android.GoogleGames.GooglePlayer p0 = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.GooglePlayer> (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_playerLoadPhoto (p0);
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_;
		/// <java-name>
		///     renlaRex_playerLoadPhoto
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_playerLoadPhoto", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)V", "GetRenlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_Handler")]
		public virtual unsafe void RenlaRex_playerLoadPhoto (RenlaRex.Android.GoogleGames.GooglePlayer p0)
		{
			if (id_renlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_ == IntPtr.Zero)
				id_renlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_ = JNIEnv.GetMethodID (class_ref, "renlaRex_playerLoadPhoto", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)V");
			try {
				JValue* __args = stackalloc JValue [1];
				// No local reference is created for the player, so the finally block has nothing
				// to delete.
				__args [0] = new JValue (p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_playerLoadPhoto_LRenlaRex_Android_GoogleGames_GooglePlayer_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_playerLoadPhoto", "(LRenlaRex/Android/GoogleGames$GooglePlayer;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_renlaRex_resetAchievements;
#pragma warning disable 0169
		static Delegate GetRenlaRex_resetAchievementsHandler ()
		{
			if (cb_renlaRex_resetAchievements == null)
				cb_renlaRex_resetAchievements = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RenlaRex_resetAchievements);
			return cb_renlaRex_resetAchievements;
		}

		/// <summary>
		/// Parameterless entry point, forwarded like the others.
		/// </summary>
		static void n_RenlaRex_resetAchievements (IntPtr jnienv, IntPtr native__this)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_resetAchievements ();
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_resetAchievements;
		/// <java-name>
		///     renlaRex_resetAchievements
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_resetAchievements", "()V", "GetRenlaRex_resetAchievementsHandler")]
		public virtual unsafe void RenlaRex_resetAchievements ()
		{
			if (id_renlaRex_resetAchievements == IntPtr.Zero)
				id_renlaRex_resetAchievements = JNIEnv.GetMethodID (class_ref, "renlaRex_resetAchievements", "()V");
			try {
				// The same virtual or non-virtual dispatch, with no arguments.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_resetAchievements);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_resetAchievements", "()V"));
			} finally {
			}
		}

		static Delegate cb_renlaRex_resetScores_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetRenlaRex_resetScores_Ljava_lang_String_Handler ()
		{
			if (cb_renlaRex_resetScores_Ljava_lang_String_ == null)
				cb_renlaRex_resetScores_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RenlaRex_resetScores_Ljava_lang_String_);
			return cb_renlaRex_resetScores_Ljava_lang_String_;
		}

		/// <summary>
		/// The string is converted and passed on; the Java caller keeps its handle.
		/// </summary>
		static void n_RenlaRex_resetScores_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_resetScores (p0);
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_resetScores_Ljava_lang_String_;
		/// <java-name>
		///     renlaRex_resetScores
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_resetScores", "(Ljava/lang/String;)V", "GetRenlaRex_resetScores_Ljava_lang_String_Handler")]
		public virtual unsafe void RenlaRex_resetScores (string p0)
		{
			if (id_renlaRex_resetScores_Ljava_lang_String_ == IntPtr.Zero)
				id_renlaRex_resetScores_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "renlaRex_resetScores", "(Ljava/lang/String;)V");
			// Local reference for p0, freed in the finally block below whether or not the call
			// throws.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_resetScores_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_resetScores", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_renlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_;
#pragma warning disable 0169
		static Delegate GetRenlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_Handler ()
		{
			if (cb_renlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_ == null)
				cb_renlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, IntPtr>) n_RenlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_);
			return cb_renlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_;
		}

		/// <summary>
		/// Both arguments are found from their handles. The listener is looked up as IListener, and
		/// the interface's Register attribute names IListenerInvoker, which serves as the wrapper
		/// when no .NET object already backs that Java object.
		/// </summary>
		static void n_RenlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, IntPtr native_p1)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			global::Android.Support.V4.App.FragmentActivity p0 = global::Java.Lang.Object.GetObject<global::Android.Support.V4.App.FragmentActivity> (native_p0, JniHandleOwnership.DoNotTransfer);
			RenlaRex.Android.GoogleGames.IListener p1 = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames.IListener> (native_p1, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_setup (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_;
		/// <java-name>
		///     renlaRex_setup
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_setup", "(Landroid/support/v4/app/FragmentActivity;LRenlaRex/Android/GoogleGames$Listener;)V", "GetRenlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_Handler")]
		public virtual unsafe void RenlaRex_setup (global::Android.Support.V4.App.FragmentActivity p0, RenlaRex.Android.GoogleGames.IListener p1)
		{
			if (id_renlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_ == IntPtr.Zero)
				id_renlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_ = JNIEnv.GetMethodID (class_ref, "renlaRex_setup", "(Landroid/support/v4/app/FragmentActivity;LRenlaRex/Android/GoogleGames$Listener;)V");
			try {
				JValue* __args = stackalloc JValue [2];
				// JValue takes the activity's handle; no local reference is made, so none is
				// freed.
				__args [0] = new JValue (p0);
				// The listener goes through its IJavaObject handle. A .NET implementation has to
				// be a Java peer, like IListenerImplementor, for Java to call it back.
				__args [1] = new JValue (p1);
				// The two-argument array order has to follow the signature: activity first,
				// listener second.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_setup_Landroid_support_v4_app_FragmentActivity_LRenlaRex_Android_GoogleGames_Listener_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_setup", "(Landroid/support/v4/app/FragmentActivity;LRenlaRex/Android/GoogleGames$Listener;)V"), __args);
			} finally {
			}
		}

		static Delegate cb_renlaRex_signOut;
#pragma warning disable 0169
		static Delegate GetRenlaRex_signOutHandler ()
		{
			if (cb_renlaRex_signOut == null)
				cb_renlaRex_signOut = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr>) n_RenlaRex_signOut);
			return cb_renlaRex_signOut;
		}

		/// <summary>
		/// Parameterless entry point that forwards a Java call to the virtual sign-out method.
		/// </summary>
		static void n_RenlaRex_signOut (IntPtr jnienv, IntPtr native__this)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_signOut ();
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_signOut;
		/// <java-name>
		///     renlaRex_signOut
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_signOut", "()V", "GetRenlaRex_signOutHandler")]
		public virtual unsafe void RenlaRex_signOut ()
		{
			if (id_renlaRex_signOut == IntPtr.Zero)
				id_renlaRex_signOut = JNIEnv.GetMethodID (class_ref, "renlaRex_signOut", "()V");
			try {
				// The same dispatch choice; a subclass gets this class's Java implementation
				// through the non-virtual call.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_signOut);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_signOut", "()V"));
			} finally {
			}
		}

		static Delegate cb_renlaRex_submitScore_Ljava_lang_String_J;
#pragma warning disable 0169
		static Delegate GetRenlaRex_submitScore_Ljava_lang_String_JHandler ()
		{
			if (cb_renlaRex_submitScore_Ljava_lang_String_J == null)
				cb_renlaRex_submitScore_Ljava_lang_String_J = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr, long>) n_RenlaRex_submitScore_Ljava_lang_String_J);
			return cb_renlaRex_submitScore_Ljava_lang_String_J;
		}

		/// <summary>
		/// The long arrives as a JNI J value, 64 bits wide like .NET long, so only the string needs
		/// converting.
		/// </summary>
		static void n_RenlaRex_submitScore_Ljava_lang_String_J (IntPtr jnienv, IntPtr native__this, IntPtr native_p0, long p1)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_submitScore (p0, p1);
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_submitScore_Ljava_lang_String_J;
		/// <java-name>
		///     renlaRex_submitScore
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_submitScore", "(Ljava/lang/String;J)V", "GetRenlaRex_submitScore_Ljava_lang_String_JHandler")]
		public virtual unsafe void RenlaRex_submitScore (string p0, long p1)
		{
			if (id_renlaRex_submitScore_Ljava_lang_String_J == IntPtr.Zero)
				id_renlaRex_submitScore_Ljava_lang_String_J = JNIEnv.GetMethodID (class_ref, "renlaRex_submitScore", "(Ljava/lang/String;J)V");
			// Only the string needs a local reference; the long is passed by value in the JValue
			// array.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [2];
				__args [0] = new JValue (native_p0);
				// p1 fills the J slot of (Ljava/lang/String;J)V, so the full 64-bit value goes to
				// Java unchanged.
				__args [1] = new JValue (p1);
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_submitScore_Ljava_lang_String_J, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_submitScore", "(Ljava/lang/String;J)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		static Delegate cb_renlaRex_unlockAchievement_Ljava_lang_String_;
#pragma warning disable 0169
		static Delegate GetRenlaRex_unlockAchievement_Ljava_lang_String_Handler ()
		{
			if (cb_renlaRex_unlockAchievement_Ljava_lang_String_ == null)
				cb_renlaRex_unlockAchievement_Ljava_lang_String_ = JNINativeWrapper.CreateDelegate ((Action<IntPtr, IntPtr, IntPtr>) n_RenlaRex_unlockAchievement_Ljava_lang_String_);
			return cb_renlaRex_unlockAchievement_Ljava_lang_String_;
		}

		/// <summary>
		/// String entry point, converted without ownership and forwarded to the virtual method.
		/// </summary>
		static void n_RenlaRex_unlockAchievement_Ljava_lang_String_ (IntPtr jnienv, IntPtr native__this, IntPtr native_p0)
		{
			RenlaRex.Android.GoogleGames __this = global::Java.Lang.Object.GetObject<RenlaRex.Android.GoogleGames> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			string p0 = JNIEnv.GetString (native_p0, JniHandleOwnership.DoNotTransfer);
			__this.RenlaRex_unlockAchievement (p0);
		}
#pragma warning restore 0169

		static IntPtr id_renlaRex_unlockAchievement_Ljava_lang_String_;
		/// <java-name>
		///     renlaRex_unlockAchievement
		/// </java-name>
		[global::Android.Runtime.Register ("renlaRex_unlockAchievement", "(Ljava/lang/String;)V", "GetRenlaRex_unlockAchievement_Ljava_lang_String_Handler")]
		public virtual unsafe void RenlaRex_unlockAchievement (string p0)
		{
			if (id_renlaRex_unlockAchievement_Ljava_lang_String_ == IntPtr.Zero)
				id_renlaRex_unlockAchievement_Ljava_lang_String_ = JNIEnv.GetMethodID (class_ref, "renlaRex_unlockAchievement", "(Ljava/lang/String;)V");
			// Local reference for p0, deleted in the finally block after whichever branch runs.
			IntPtr native_p0 = JNIEnv.NewString (p0);
			try {
				JValue* __args = stackalloc JValue [1];
				__args [0] = new JValue (native_p0);
				// Same dispatch as the other string methods; the argument array is shared by both
				// branches.
				if (GetType () == ThresholdType)
					JNIEnv.CallVoidMethod  (Handle, id_renlaRex_unlockAchievement_Ljava_lang_String_, __args);
				else
					JNIEnv.CallNonvirtualVoidMethod  (Handle, ThresholdClass, JNIEnv.GetMethodID (ThresholdClass, "renlaRex_unlockAchievement", "(Ljava/lang/String;)V"), __args);
			} finally {
				JNIEnv.DeleteLocalRef (native_p0);
			}
		}

		[global::Android.Runtime.Register ("RenlaRex/Android/GoogleGames$GooglePlayer", DoNotGenerateAcw=true)]
		public partial class GooglePlayer : global::Java.Lang.Object {
			/// <summary>
			/// Only the handle-wrapping constructor exists, so .NET code cannot create a
			/// GooglePlayer itself. It gets one from Java, for example from
			/// RenlaRex_getCurrentPlayer through GetObject.
			/// </summary>
			protected GooglePlayer (IntPtr javaReference, JniHandleOwnership transfer) : 
					base (javaReference, transfer)
			{
			}
		}
	}
}
