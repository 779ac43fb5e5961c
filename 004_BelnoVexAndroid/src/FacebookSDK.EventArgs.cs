/*
 * Event-argument types that carry the values passed to the listener callbacks. Each constructor
 * stores its arguments in private fields that are exposed only through get-only properties, so
 * handlers cannot change what later handlers of the same event receive.
 */
using System;

using Android.Runtime;

namespace BelnoVex.Android {
	public partial class FacebookSDK {
		public class FeedDialogFinishedEventArgs : global::System.EventArgs {
			public FeedDialogFinishedEventArgs (bool p0)
			{
				this.p0 = p0;
			}

			bool p0;
			public bool P0 {
				get { return p0; }
			}
		}

		public class FriendsSelectedEventArgs : global::System.EventArgs {
			public FriendsSelectedEventArgs (int p0, string p1)
			{
				this.p0 = p0;
				this.p1 = p1;
			}

			int p0;
			public int P0 {
				get { return p0; }
			}

			string p1;
			public string P1 {
				get { return p1; }
			}
		}

		public class RequestsDialogFinishedEventArgs : global::System.EventArgs {
			public RequestsDialogFinishedEventArgs (bool p0)
			{
				this.p0 = p0;
			}

			bool p0;
			public bool P0 {
				get { return p0; }
			}
		}
	}
}
