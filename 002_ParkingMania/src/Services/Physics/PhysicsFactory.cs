using FarseerPhysics.Dynamics;

namespace ParkingMania.Services.Physics
{
	/// <summary>
	/// Categories of the traffic AI's look-ahead sensor (debug sensor mode). Ai is PhysicsService's
	/// AI sensor category, the one traffic lights accept. Car and CarTrailer are bits that no car
	/// body uses (cars are Cat8 to Cat10), so masking them out still leaves the sensor seeing cars
	/// and lights, which VehicleAi.OnSensorCollision handles.
	/// </summary>
	public static class PhysicsFactory
	{
		public const Category All = Category.All;
		public const Category Car = Category.Cat1;
		public const Category CarTrailer = Category.Cat2;
		public const Category Ai = PhysicsService.CategoryAiCarSensor;
	}
}
