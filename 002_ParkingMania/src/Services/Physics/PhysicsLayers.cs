using FarseerPhysics.Dynamics;

namespace ParkingMania.Services.Physics
{
	/// <summary>
	/// Collision categories of the level's static objects and of the vehicles they react to. The
	/// values are PhysicsService's categories: player car Cat8, parked car Cat9, bounds Cat11,
	/// objective Cat12, bonus Cat13. Traffic cars (Cat10) are not vehicles here, because traffic
	/// collides only with the player.
	/// </summary>
	public static class PhysicsLayers
	{
		public const Category Vehicle = PhysicsService.CategoryPlayerCar | PhysicsService.CategoryStaticCar;
		public const Category Bounds = PhysicsService.CategoryBounds;
		public const Category Objective = PhysicsService.CategoryObjective;
		/// <summary>
		/// Objective polygons ("flashing" bounds) share the objective category.
		/// </summary>
		public const Category FlashingObjectives = PhysicsService.CategoryObjective;
		public const Category Bonus = PhysicsService.CategoryBonus;
	}
}
