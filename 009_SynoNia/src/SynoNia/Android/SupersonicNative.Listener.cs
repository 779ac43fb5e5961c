/*
 * Bridges a Java listener with four callbacks to .NET events. IListener mirrors the Java
 * interface, and each member is registered with its JNI name, its signature and a connector naming
 * the invoker's static handler in SupersonicNative.cs. IListenerImplementor is a Java-visible
 * object that implements IListener. When Java calls one of its methods, it wraps the arguments in
 * the matching EventArgs class and raises that handler field, passing the stored sender. The three
 * EventArgs classes are immutable carriers whose values are set only through their constructors.
 */
using System;
using Android.Runtime;

namespace SynoNia.Android
{
	public partial class SupersonicNative
	{
		public class InitSuccessEventArgs : global::System.EventArgs {

			public InitSuccessEventArgs (int availableAds, int totalCredits, int firstAdCredit)
			{
				this.availableAds = availableAds;
				this.totalCredits = totalCredits;
				this.firstAdCredit = firstAdCredit;
			}

			int availableAds;
			public int AvailableAds {
				get { return availableAds; }
			}

			int totalCredits;
			public int TotalCredits {
				get { return totalCredits; }
			}

			int firstAdCredit;
			public int FirstAdCredit {
				get { return firstAdCredit; }
			}
		}

		public class InitFailEventArgs : global::System.EventArgs {

			public InitFailEventArgs (string description)
			{
				this.description = description;
			}

			string description;
			public string Description {
				get { return description; }
			}
		}

		public class AdFinishedEventArgs : global::System.EventArgs {

			public AdFinishedEventArgs (int receivedCredits)
			{
				this.receivedCredits = receivedCredits;
			}

			int receivedCredits;
			public int ReceivedCredits {
				get { return receivedCredits; }
			}
		}

		[global::Android.Runtime.Register ("mono/SynoNia/Android/SupersonicNative_ListenerImplementor")]
		internal sealed class IListenerImplementor : global::Java.Lang.Object, IListener {
			/// <summary>
			/// Object passed as the sender of every raised event; it is fixed at construction.
			/// </summary>
			object sender;

			public EventHandler<AdFinishedEventArgs> OnAdFinishedHandler;
			public EventHandler<InitFailEventArgs> OnInitFailHandler;
			public EventHandler<InitSuccessEventArgs> OnInitSuccessHandler;
			public EventHandler OnNoMoreOffersHandler;

			/// <summary>
			/// Creates the Java peer through its no-argument constructor "()V". TransferLocalRef
			/// hands the new local reference to this wrapper, and FinishCreateInstance then runs
			/// the Java constructor once the managed side exists.
			/// </summary>
			public IListenerImplementor (object sender)
				: base (
					global::Android.Runtime.JNIEnv.StartCreateInstance ("mono/SynoNia/Android/SupersonicNative_ListenerImplementor", "()V"),
					JniHandleOwnership.TransferLocalRef)
			{
				global::Android.Runtime.JNIEnv.FinishCreateInstance (((global::Java.Lang.Object) this).Handle,
					"()V");
				this.sender = sender;
			}

			public void OnAdFinished (int receivedCredits)
			{
				// Copying the field first means a handler removed between the null check and the
				// call cannot cause a null invocation; with no handler attached the callback is
				// silently ignored.
				var __h = OnAdFinishedHandler;
				if (__h != null)
					__h (sender, new AdFinishedEventArgs (receivedCredits));
			}

			public void OnInitFail (string description)
			{
				var __h = OnInitFailHandler;
				if (__h != null)
					__h (sender, new InitFailEventArgs (description));
			}

			public void OnInitSuccess (int availableAds, int totalCredits, int firstAdCredit)
			{
				var __h = OnInitSuccessHandler;
				if (__h != null)
					__h (sender, new InitSuccessEventArgs (availableAds, totalCredits, firstAdCredit));
			}

			public void OnNoMoreOffers ()
			{
				var __h = OnNoMoreOffersHandler;
				if (__h != null)
					__h (sender, new EventArgs ());
			}

			/// <summary>
			/// True only when all four handler fields are null, meaning the implementor would
			/// forward nothing.
			/// </summary>
			internal static bool __IsEmpty (IListenerImplementor value)
			{
				return value.OnAdFinishedHandler == null && value.OnInitFailHandler == null && value.OnInitSuccessHandler == null && value.OnNoMoreOffersHandler == null;
			}
		}


		[global::Android.Runtime.Register ("SynoNia/Android/SupersonicNative$Listener", "", "SynoNia.Android.SupersonicNative/IListenerInvoker")]
		public interface IListener : IJavaObject {

			/// <summary>
			/// Each entry gives the Java method name, its JNI signature and the connector. "(I)V"
			/// means one int argument and a void return, and the connector names the static method
			/// in IListenerInvoker that supplies the native callback.
			/// </summary>
			[global::Android.Runtime.Register ("onAdFinished", "(I)V", "GetOnAdFinished_IHandler:SynoNia.Android.SupersonicNative/IListenerInvoker, SynoNia.Android")]
			void OnAdFinished (int receivedCredits);

			[global::Android.Runtime.Register ("onInitFail", "(Ljava/lang/String;)V", "GetOnInitFail_Ljava_lang_String_Handler:SynoNia.Android.SupersonicNative/IListenerInvoker, SynoNia.Android")]
			void OnInitFail (string description);

			[global::Android.Runtime.Register ("onInitSuccess", "(III)V", "GetOnInitSuccess_IIIHandler:SynoNia.Android.SupersonicNative/IListenerInvoker, SynoNia.Android")]
			void OnInitSuccess (int availableAds, int totalCredits, int firstAdCredit);

			[global::Android.Runtime.Register ("onNoMoreOffers", "()V", "GetOnNoMoreOffersHandler:SynoNia.Android.SupersonicNative/IListenerInvoker, SynoNia.Android")]
			void OnNoMoreOffers ();
		}
	}
}
