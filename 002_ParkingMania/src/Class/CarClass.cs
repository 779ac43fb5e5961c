using System;
using Ixrivan.Engine.Components;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Class
{
	/// <summary>
	/// Static factory for car and trailer bunches: Placement, VehicleVisual, VehiclePhysics,
	/// VehicleSmoke and Vehicle, plus VehicleAi for traffic cars. The car and its physics share
	/// one Placement, so the pose written by the physics reaches the visual.
	/// </summary>
	public class CarClass
	{
		CarClass () {}
		
		/// <summary>
		/// depth is the car's absolute placement depth: level cars get 0.01, 0.02, ... in entity
		/// order so no two cars overlap exactly, and a trailer gets its car's depth plus 10.
		/// </summary>
		public static Bunch Create (CarData carData, LevelEntity entityData, float depth, Func<TimeSpan> timeFunc)
		{
			var bunch = new Bunch ();
			var placement = Placement.CreateAndAddTo (bunch);
			placement.Depth = depth;
			
			var visual = VehicleVisual.CreateAndAddTo (bunch, carData);
			// The physics is built from the entity data, and its first pose is copied to the
			// placement before the Vehicle reads it.
			var physics = VehiclePhysics.CreateAndAddTo (bunch, carData, entityData, placement);
			_CopyPoseToPlacement (physics, placement);
			
			var smoke = VehicleSmoke.CreateAndAddTo (bunch, carData, visual);
			var vehicle = Vehicle.CreateAndAddTo (bunch, placement, carData, visual, physics, smoke, timeFunc);
			vehicle.CarName = carData.Name;
			
			ApplyEntityData (bunch, entityData);
			
			// Like bonuses, only cars renamed away from their car type are registered, so level
			// scripts (moveplayertocar, addtrailer) can find them by name.
			if (entityData != null && entityData.Name != entityData.ObjectName)
			{
				LevelNamedObjectsService.Instance.RegisterBunch (bunch, entityData.Name);
			}
			
			return bunch;
		}
		
		/// <summary>
		/// A pooled traffic car. With null entity data it starts hidden, disabled and parked far
		/// outside the level until TrafficService places it with ApplyEntityData.
		/// </summary>
		public static Bunch CreateAi (CarData carData, LevelEntity entityData)
		{
			var bunch = Create (carData, entityData, 0f, null);
			VehicleAi.CreateAndAddTo (bunch, bunch.GetPart<Vehicle> ());
			return bunch;
		}
		
		/// <summary>
		/// Moves the car to the entity's pose and shows it, or hides it and parks it outside the
		/// level when entityData is null. Showing or hiding the car also enables or disables its
		/// physics.
		/// </summary>
		public static void ApplyEntityData (Bunch bunch, LevelEntity entityData)
		{
			var physics = bunch.GetPart<VehiclePhysics> ();
			physics.ApplyEntityData (entityData);
			_CopyPoseToPlacement (physics, bunch.GetPart<Placement> ());
			
			bunch.GetPart<Vehicle> ().IsVisible = entityData != null && entityData.IsVisible;
		}
		
		/// <summary>
		/// A replay ghost: visual only, with the driver's name over it. It has no physics and no
		/// smoke; the replay moves its Placement directly.
		/// </summary>
		public static Bunch CreateGhost (CarData carData, string driver)
		{
			var bunch = new Bunch ();
			var placement = Placement.CreateAndAddTo (bunch);
			var visual = VehicleVisual.CreateAndAddTo (bunch, carData);
			visual.CreatePlayerNameSprite (driver);
			var vehicle = Vehicle.CreateAndAddTo (bunch, placement, carData, visual, null, null, null);
			vehicle.CarName = carData.Name;
			return bunch;
		}
		
		static void _CopyPoseToPlacement (VehiclePhysics physics, Placement placement)
		{
			// Body metres become pixels with ×20, as in VehiclePhysics.PostUpdate.
			placement.Position = physics.Position * 20f;
			placement.RotationInRadians = physics.Rotation;
		}
	}
}
