/*
 * Adapts an Android Facebook SDK binding to the game's IFacebook interface. Each session and
 * permission member forwards straight to one FacebookSDK call, and a nested Listener receives the
 * SDK's callbacks. Init has to run before sessions are opened, because it gives the SDK the app ID
 * and the listener. Of those callbacks, only session state changes reach the game, through
 * RaiseSessionStateChanged.
 */
using System;

using Android.App;

using Ixrivan.Engine;

using Microsoft.Xna.Framework;

using BelnoVex.Android;

namespace ParkingMania.Services.Facebook
{
	class FacebookAndroid : IFacebook
	{
		#region Variables

		private FacebookSDK _facebook;
		private Listener _listener;

		#endregion

		#region Constructors

		/// <summary>
		/// Game.Activity must already exist here, because the SDK wrapper is built around it.
		/// </summary>
		public FacebookAndroid()
		{
			_listener = new Listener(this);
			_facebook = new FacebookSDK(Game.Activity);
		}

		#endregion

		#region Public

		public override void Init(string appID)
		{
			_facebook.BelnoVex_setDefaultAppID(appID, Game.Activity, _listener);
		}

		public override bool OpenActiveSession(bool allowLoginUI, string readPermissions, string publishPermissions)
		{
			return _facebook.BelnoVex_openActiveSession(allowLoginUI, readPermissions, publishPermissions);
		}

		public override bool HasPermission(string permission)
		{
			return _facebook.BelnoVex_hasPermission(permission);
		}

		public override void ReauthorizeWithPermissions(string readPermissions, string publishPermissions)
		{
			_facebook.BelnoVex_reauthorizeWithPermissions(readPermissions, publishPermissions);
		}

		public override void CloseActiveSession()
		{
			_facebook.BelnoVex_closeActiveSession();
		}

		public override void CloseActiveSessionAndClearTokenInformation()
		{
			_facebook.BelnoVex_closeActiveSessionAndClearTokenInformation();
		}

		public override bool IsActiveSessionOpen { get { return _facebook.BelnoVex_isActiveSessionOpen(); } }
		public override bool IsActiveSessionOpening { get { return _facebook.BelnoVex_isActiveSessionOpening(); } }
		public override string AccessToken { get { return _facebook.BelnoVex_getAccessToken(); } }

		#endregion

		#region Listener

		/// <summary>
		/// Inherits Java.Lang.Object so the Java side can call it through IListener. It keeps a
		/// back reference so it can raise events on the owning adapter.
		/// </summary>
		class Listener : Java.Lang.Object, FacebookSDK.IListener
		{
			#region Variables

			private FacebookAndroid _facebookAndroid;

			#endregion

			#region Constructors

			public Listener(FacebookAndroid facebookAndroid)
			{
				_facebookAndroid = facebookAndroid;
			}

			#endregion

			#region Public

			/// <summary>
			/// Feed dialog, friend selection and request dialog results arrive here and are
			/// ignored.
			/// </summary>
			public void OnFeedDialogFinished(bool success)
			{
			}

			public void OnFriendsSelected(int friendsSelectedCount, string friendName)
			{
			}

			public void OnRequestsDialogFinished(bool success)
			{
			}

			public void OnSessionStateChanged()
			{
				_facebookAndroid.RaiseSessionStateChanged();
			}

			#endregion
		}

		#endregion
	}
}
