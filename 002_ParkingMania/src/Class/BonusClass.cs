/*
 * Assembles a bonus pickup as a Bunch with a physics part and a visual part. It copies position
 * and visibility from the level entity and registers the Bunch by name when the entity carries its
 * own name.
 */
using Ixrivan.Engine.Components;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Class
{
	public class BonusClass
	{
		BonusClass () {}
		
		public static Bunch Create (LevelEntity entityData)
		{
			var bunch = new Bunch ();
			var physics = BonusPhysics.CreateAndAddTo (bunch, entityData, 43, entityData.ObjectName == "Bonus");
			var visual = BonusVisual.CreateAndAddTo (bunch, entityData);
			
			// Lets the owning Bunch be reached from its physics part.
			physics.Tag = bunch;
			if (entityData != null)
			{
				visual.Position = entityData.Position;
				visual.IsVisible = entityData.IsVisible;
				// Physics follows visibility, so a hidden bonus also starts with its physics
				// disabled.
				physics.IsEnabled = entityData.IsVisible;
				
				if (entityData.Name != entityData.ObjectName)
				{
					LevelNamedObjectsService.Instance.RegisterBunch (bunch, entityData.Name);
				}
				
				visual.SetLayer (LevelLayer.Foreground);
			}
			return bunch;
		}
	}
}
