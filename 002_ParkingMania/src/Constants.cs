namespace ParkingMania
{
	/// <summary>
	/// Screen of the windowed (desktop) build, where there is no device to measure: the game's
	/// base resolution and dpi.
	/// </summary>
	public static class Constants
	{
		public const int GAME_W = 1024;
		public const int GAME_H = 768;
		public const int GAME_DPI = 163;
	}
}
