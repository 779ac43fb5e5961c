/*
 * Turns a level polygon into a static physics body. The points are recentred on their average,
 * converted to physics units and split into convex pieces, and each piece becomes a fixture with
 * friction 1. The entity type decides the collision setup: ordinary bounds collide with vehicles
 * and objectives, while flashing bounds start disabled and collide with nothing. The body is
 * created in the constructor and removed in Destroy.
 */
using System;
using System.Linq;
using FarseerPhysics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using ParkingMania.Services.Data;
using ParkingMania.Services.Physics;

namespace ParkingMania.Parts
{
  public class BoundsPhysics : PhysicsPartBase
  {
    private readonly PolygonEntity _boundsPolygon;
    private Body _boundsBody;

    private BoundsPhysics(PolygonEntity boundsPolygon) : base("boundsPhysics")
    {
      _boundsPolygon = boundsPolygon;
      CreatePhysics();
    }

    public override void Destroy()
    {
      PhysicsService.Instance.RemoveBody(_boundsBody);
      base.Destroy();
    }

    private void CreatePhysics()
    {
      _boundsBody = PhysicsService.Instance.CreateBody(BodyType.Static);

      // The centre is the plain average of the vertices, not the area centroid. For example,
      // points (0,0),(100,0),(100,50),(0,50) give (50,25), and the points then become (-50,-25)
      // through (50,25) before scaling.
      var center = Vector2.Zero;
      foreach (var point in _boundsPolygon.Points)
      {
        center.X += point.X;
        center.Y += point.Y;
      }
      center = center/_boundsPolygon.Points.Count;
      var polygonPoints = _boundsPolygon.Points
        .Select(pnt => (new Vector2(pnt.X - center.X, pnt.Y - center.Y))*ConvertUnits.PixelToBox)
        .ToArray();
      // Bayazit decomposition splits a possibly concave outline into convex parts, because each
      // Farseer polygon fixture must be convex.
      var vertexes = FarseerPhysics.Common.Decomposition.Triangulate.ConvexPartition(new FarseerPhysics.Common.Vertices(polygonPoints), TriangulationAlgorithm.Bayazit);

      foreach (var triangleVertexes in vertexes)
      {
        var triangleShape = new PolygonShape(triangleVertexes, 1);
        var triangleFixture = _boundsBody.CreateFixture(triangleShape);
        triangleFixture.Friction = 1;
      }

      {
        // Placing the body at the scaled centre cancels the earlier offset, so the fixtures land
        // at the polygon's original location.
        var position = center*ConvertUnits.PixelToBox;
        _boundsBody.SetTransformIgnoreContacts(ref position, 0);
        // Any type other than these two keeps the body's default collision settings.
        if (_boundsPolygon.Type == LevelLayerEntities.FlashingBoundsEntityType)
        {
          _boundsBody.CollisionCategories = PhysicsLayers.FlashingObjectives;
          _boundsBody.CollidesWith = Category.None;
          // The body starts disabled. Setting IsEnabled to true on the base class later turns it
          // on and registers the part with the physics service.
          _boundsBody.Enabled = false;
        }
        else if (_boundsPolygon.Type == LevelLayerEntities.BoundsEntityType)
        {
          _boundsBody.CollisionCategories = PhysicsLayers.Bounds;
          _boundsBody.CollidesWith = PhysicsLayers.Vehicle | PhysicsLayers.Objective;
        }
      }
    }

    public static BoundsPhysics CreateAndAddTo(Bunch bunch, PolygonEntity boundsPolygon)
    {
      var part = new BoundsPhysics(boundsPolygon);
      bunch.RemovePart<BoundsPhysics>();
      bunch.AddPart(part);
      return part;
    }

    public override void PreUpdate(GameTime time)
    {
    }

    public override void PostUpdate()
    {
    }

    public override Body MainBody
    {
      get { return _boundsBody; }
    }

    public object Tag
    {
      get { return _boundsBody.UserData; }
      set { _boundsBody.UserData = value; }
    }
  }
}
