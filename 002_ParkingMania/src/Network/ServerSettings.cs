using System;

namespace ParkingMania.Network
{
	/// <summary>
	/// Addresses of the servers the game talks to, read from environment variables. Unless its
	/// variable is set, each points at a closed port of this machine, so its requests fail as they
	/// do when the server can't be reached.
	/// </summary>
	public static class ServerSettings
	{
		/// <summary>
		/// Cross-promotion ads (AdTorralio); the variable holds the address without a trailing slash.
		/// </summary>
		public static string AdsUrl { get { return _Get("PARKINGMANIA_ADS_URL") + "/"; } }

		/// <summary>
		/// Facebook progress sync server (FbSync); the variable holds the address without a trailing slash.
		/// </summary>
		public static string SyncUrl { get { return _Get("PARKINGMANIA_SYNC_URL"); } }

		/// <summary>
		/// The sync server used while the debug menu is enabled.
		/// </summary>
		public static string SyncTestUrl { get { return _Get("PARKINGMANIA_SYNC_TEST_URL"); } }

		/// <summary>
		/// Facebook Graph API base; the variable holds the address without a trailing slash.
		/// </summary>
		public static string FacebookGraphUrl { get { return _Get("PARKINGMANIA_FACEBOOK_GRAPH_URL") + "/"; } }

		private static string _Get(string variable)
		{
			return Environment.GetEnvironmentVariable(variable) ?? "http://127.0.0.1:9";
		}
	}
}
