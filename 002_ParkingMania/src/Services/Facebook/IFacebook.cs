using System;

namespace ParkingMania.Services.Facebook
{
	/// <summary>
	/// Platform side of FacebookService: the native Facebook session. FacebookAndroid is the
	/// Android implementation. Session changes come back through SessionStateChanged.
	/// </summary>
	abstract class IFacebook
	{
		#region Events

		public event Action SessionStateChanged = () => { };

		#endregion

		#region Public

		public abstract void Init(string appID);

		/// <summary>
		/// Permissions are comma separated lists; returns whether a session could be opened or
		/// started opening.
		/// </summary>
		public abstract bool OpenActiveSession(bool allowLoginUI, string readPermissions, string publishPermissions);

		public abstract bool HasPermission(string permission);

		public abstract void ReauthorizeWithPermissions(string readPermissions, string publishPermissions);

		public abstract void CloseActiveSession();

		public abstract void CloseActiveSessionAndClearTokenInformation();

		public abstract bool IsActiveSessionOpen { get; }
		public abstract bool IsActiveSessionOpening { get; }
		public abstract string AccessToken { get; }

		#endregion

		#region Protected

		protected void RaiseSessionStateChanged()
		{
			SessionStateChanged();
		}

		#endregion
	}
}
