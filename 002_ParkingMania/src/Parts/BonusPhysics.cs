/*
 * Creates a static sensor body for a bonus pickup, sized from a pixel width and placed at the
 * level entity's position, which only registers contact with vehicles. The shape is either a
 * circle or an axis-aligned square. MainBody and Tag expose the body and its UserData. Destroy
 * removes the body from the physics service before running the base cleanup.
 */
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using ParkingMania.Services.Data;
using ParkingMania.Services.Physics;

namespace ParkingMania.Parts
{
  public class BonusPhysics : PhysicsPartBase
  {
    private Body _bonusBody;

    private BonusPhysics(LevelEntity entityData, int pixelWidth, bool isCircle) : base("bonusPhysics")
    {
      _bonusBody = PhysicsService.Instance.CreateBody(BodyType.Static);

      // Half the pixel width, converted to physics units, is used as the circle's radius or the
      // square's half-side. A 64-pixel bonus therefore gets a radius or half-extent of 32 pixels.
      var bodyRadius = pixelWidth/2f*ConvertUnits.PixelToBox;
      FarseerPhysics.Collision.Shapes.Shape shape;
      if (isCircle)
      {
        shape = new FarseerPhysics.Collision.Shapes.CircleShape(bodyRadius, 1);
      }
      else
      {
        var vertexes = new FarseerPhysics.Common.Vertices(new[]
          {
            new Microsoft.Xna.Framework.Vector2(-bodyRadius, -bodyRadius),
            new Microsoft.Xna.Framework.Vector2(bodyRadius, -bodyRadius),
            new Microsoft.Xna.Framework.Vector2(bodyRadius, bodyRadius),
            new Microsoft.Xna.Framework.Vector2(-bodyRadius, bodyRadius)
          });

        shape = new FarseerPhysics.Collision.Shapes.PolygonShape(vertexes, 0);
      }

      // The shape is centred on the body origin, so the transform set below puts the bonus centre
      // exactly at the entity position.
      _bonusBody.CreateFixture(shape);

      var position = entityData.Position*ConvertUnits.PixelToBox;
      _bonusBody.SetTransformIgnoreContacts(ref position, 0);
      
      _bonusBody.CollisionCategories = PhysicsLayers.Bonus;
      _bonusBody.CollidesWith = PhysicsLayers.Vehicle;
      // As a sensor the body reports overlaps with vehicles but produces no collision response.
      _bonusBody.IsSensor = true;
    }

    public override void Destroy()
    {
      PhysicsService.Instance.RemoveBody(_bonusBody);
      base.Destroy();
    }

    public static BonusPhysics CreateAndAddTo(Bunch bunch, LevelEntity entityData, int pixelWidth, bool isCircle)
    {
      var part = new BonusPhysics(entityData, pixelWidth, isCircle);
      bunch.RemovePart<BoundsPhysics>();
      bunch.AddPart(part);
      return part;
    }

    /// <summary>
    /// There is no per-step work here: a static sensor has no state to sync before or after the
    /// physics step.
    /// </summary>
    public override void PreUpdate(GameTime time)
    {
    }

    public override void PostUpdate()
    {
    }

    public override Body MainBody
    {
      get { return _bonusBody; }
    }

    public object Tag
    {
      get { return _bonusBody.UserData; }
      set { _bonusBody.UserData = value; }
    }
  }
}
