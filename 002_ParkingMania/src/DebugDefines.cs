namespace ParkingMania
{
	/// <summary>
	/// Developer switches. Only the debug menu and request logging follow the build configuration;
	/// everything that changes the game, the save file or the store stays off in every build.
	/// </summary>
	public static class DebugDefines
	{
#if DEBUG
		public const bool DEBUG_MENU_ENABLED = true;
		public const bool IS_HTTP_DEBUG = true;
#else
		public const bool DEBUG_MENU_ENABLED = false;
		public const bool IS_HTTP_DEBUG = false;
#endif
		public const bool DebugMenuEnabled = DEBUG_MENU_ENABLED;

		/// <summary>
		/// Toggled from the debug menu only; nothing may grant a purchase because of it.
		/// </summary>
		public static bool IS_FREE_PURCHASES = false;

		/// <summary>
		/// God mode: no life is lost. Toggled from the debug menu (DataService.IsCarInvulnerable).
		/// </summary>
		public static bool IsCarInvulnerable = false;

		public const bool FAST_RANKS = false;

		// Sync debugging asserts on a failed connection and writes profile dumps.
		public const bool IS_FBSYNC_DEBUG = false;
		public const bool IS_FB_FAKE_RECORDS = false;

		public const bool IS_LOADING_PLAIN_JSON = false;
		public const bool IsLoadingPlainJson = IS_LOADING_PLAIN_JSON;
		public const bool IS_SAVEGAME_CHECK_KEYS = false;
		public const bool IS_SAVEGAME_LOADING_DISABLED = false;
		public const bool IS_SAVEGAME_SAVING_DISABLED = false;

		public const bool MUSIC_ENABLED = true;
		public const bool SOUND_ENABLED = true;

		public const int PUBLISHER_SPLASH_TIME_MS = 2000;
		public const int TORRALIO_SPLASH_TIME_MS = 2000;
	}
}
