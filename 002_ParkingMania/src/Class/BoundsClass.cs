/*
 * Creates a level boundary from a polygon as a Bunch with an always-enabled physics part. It
 * registers the Bunch by name when the polygon was renamed from "Polygon" or its type is
 * "Objective".
 */
using System;
using Ixrivan.Engine.Components;
using ParkingMania.Parts;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Class
{
	public class BoundsClass
	{
		BoundsClass () {}
		
		public static Bunch Create (PolygonEntity polygon)
		{
			var bunch = new Bunch ();
			var physics = BoundsPhysics.CreateAndAddTo (bunch, polygon);
			
			physics.IsEnabled = true;
			
			if (polygon.Name != "Polygon" || polygon.Type == "Objective")
			{
				LevelNamedObjectsService.Instance.RegisterBunch (bunch, polygon.Name);
			}
			
			physics.Tag = bunch;
			
			return bunch;
		}
	}
}
