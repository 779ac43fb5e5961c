namespace ParkingMania.Services.Data
{
	/// <summary>
	/// Polygon types of the level JSON that become bounds bodies: plain walls, and the flashing
	/// objective areas (parking places).
	/// </summary>
	public static class LevelLayerEntities
	{
		public const string BoundsEntityType = "Bounds";
		public const string FlashingBoundsEntityType = "Objective";
	}
}
