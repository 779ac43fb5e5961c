using Ixrivan.Engine.Components;
using ParkingMania.Model;
using ParkingMania.Parts;
using ParkingMania.Services.Data;

namespace ParkingMania.Class
{
	/// <summary>
	/// Static factory for a traffic light bunch built from a "Svetofor1" or "Svetofor2" polygon: a
	/// static sensor body, the light sprites and the TrafficLight part that cycles them.
	/// </summary>
	public class TrafficLightClass
	{
		TrafficLightClass () {}
		
		public static Bunch Create (PolygonEntity polygon, LevelModel levelModel, bool isMultiplayer)
		{
			var bunch = new Bunch ();
			var physics = TrafficLightPhysics.CreateAndAddTo (bunch, polygon);
			var visual = TrafficLightVisual.CreateAndAddTo (bunch);
			// The light places its sprites from the physics pose, so it is created before the
			// sprites go into their layer.
			TrafficLight.CreateAndAddTo (bunch, physics, visual, polygon.Type, levelModel, isMultiplayer);
			
			// The tag links the body back to its bunch for collision handling and AI ray casts.
			physics.Tag = bunch;
			
			visual.SetLayer (LevelLayer.Foreground);
			return bunch;
		}
	}
}
