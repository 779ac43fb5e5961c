using Ixrivan.Engine.Components;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Class
{
	/// <summary>
	/// Static factory for a decor bunch: a Placement, a DecorVisual cut from the object's image
	/// and the Decor part joining them. Decor has no physics.
	/// </summary>
	public class DecorClass
	{
		DecorClass () {}
		
		public static Bunch Create (ObjectData objectData, LevelEntity entityData)
		{
			var bunch = new Bunch ();
			var placement = Placement.CreateAndAddTo (bunch);
			var visual = DecorVisual.CreateAndAddTo (bunch, objectData);
			var decor = Decor.CreateAndAddTo (bunch, objectData, placement, visual);
			
			// The pose is set before the sprite goes into its layer, because a static sprite is
			// placed in the R-tree by the bounds it has when added.
			placement.Position = entityData.Position;
			placement.RotationInDegrees = entityData.Angle;
			visual.Node.Scale = entityData.Scale;
			decor.IsVisible = entityData.IsVisible;
			
			// Any animation set on the entity pulses the decor's alpha; it is the only decor
			// animation there is.
			if (entityData.AnimationType != 0)
			{
				decor.PlayPulseAnimation ();
			}
			
			// Only entities renamed away from their object type are registered, so level scripts
			// can show and hide them by name.
			if (entityData.Name != entityData.ObjectName)
			{
				LevelNamedObjectsService.Instance.RegisterBunch (bunch, entityData.Name);
			}
			
			visual.SetLayer (entityData.Layer);
			return bunch;
		}
	}
}
