namespace ParkingMania.Services.SaveGame
{
	/// <summary>
	/// LoadItem without a default: a missing item gives the type's default (0, null).
	/// </summary>
	public static class LoaderExtensions
	{
		public static bool LoadItem(this ILoader loader, string itemName, out int value)
		{
			return loader.LoadItem(itemName, out value, 0);
		}

		public static bool LoadItem(this ILoader loader, string itemName, out string value)
		{
			return loader.LoadItem(itemName, out value, null);
		}
	}
}
