/*
 * Builds a Bunch that holds only a backdrop visual made from the given texture, with no physics
 * part or name registration.
 */
using Ixrivan.Engine.Components;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Class
{
	public class BackdropClass
	{
		BackdropClass () {}
		
		public static Bunch Create (string texture)
		{
			var bunch = new Bunch ();
			BackdropVisual.CreateAndAddTo (bunch, texture);
			return bunch;
		}
	}
}
