using System;

namespace ParkingMania.Network
{
	/// <summary>
	/// Addresses of the servers the game talks to, read from environment variables. Each one is
	/// empty unless its variable is set, and an empty address means that job stays off: the
	/// requests fail at once as if there were no network (HttpUtils sends nothing without an
	/// absolute address).
	/// </summary>
	public static class ServerSettings
	{
		/// <summary>
		/// Cross-promotion ads (AdTorralio), e.g. "http://ads.example/".
		/// </summary>
		public static string AdsUrl { get { return _Get("PARKINGMANIA_ADS_URL"); } }

		/// <summary>
		/// Facebook progress sync server (FbSync), without a trailing slash.
		/// </summary>
		public static string SyncUrl { get { return _Get("PARKINGMANIA_SYNC_URL"); } }

		/// <summary>
		/// The sync server used while the debug menu is enabled.
		/// </summary>
		public static string SyncTestUrl { get { return _Get("PARKINGMANIA_SYNC_TEST_URL"); } }

		/// <summary>
		/// Facebook Graph API base, ending with a slash, e.g. "https://graph.example/".
		/// </summary>
		public static string FacebookGraphUrl { get { return _Get("PARKINGMANIA_FACEBOOK_GRAPH_URL"); } }

		private static string _Get(string variable)
		{
			return Environment.GetEnvironmentVariable(variable) ?? "";
		}
	}
}
