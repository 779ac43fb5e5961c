/*
 * Holds an object's position, rotation and depth, and raises an event when one of them is set, so
 * other parts such as Decor can follow it. Rotation is stored in radians, and the degree view
 * converts on every access.
 */
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Services.Render2D;
using FarseerPhysics;
using Microsoft.Xna.Framework;

namespace ParkingMania.Parts
{
  public class Placement : PartBase
  {
    private float _depth;

    private Vector2 _position;

    private float _rotationInRadians;

    private Placement() : base("placement")
    {
    }

    public Vector2 Position
    {
      get { return _position; }
      set
      {
        // Setting an equal position raises nothing, so listeners only see real changes.
        if (_position != value)
        {
          _position = value;
          PositionChanged(this);
        }
      }
    }

    public float RotationInRadians
    {
      get { return _rotationInRadians; }
      set
      {
        if (_rotationInRadians != value)
        {
          _rotationInRadians = value;
          RotationChanged(this);
        }
      }
    }

    /// <summary>
    /// Degrees pass through radians: setting 90 stores about 1.5708 and fires RotationChanged only
    /// if that differs from the stored value.
    /// </summary>
    public float RotationInDegrees
    {
      get { return MathHelper.ToDegrees(_rotationInRadians); }
      set { RotationInRadians = MathHelper.ToRadians(value); }
    }

    public float Depth
    {
      get { return _depth; }
      // Unlike position and rotation, depth raises DepthChanged on every set, even when the value
      // has not changed.
      set
      {
        _depth = value;
        DepthChanged(this);
      }
    }

    public string Layer { get; set; }

    #region event PositionChanged
    
    /// <summary>
    /// Each event starts with an empty handler, so raising it needs no null check even when nothing
    /// has subscribed.
    /// </summary>
    public event PlacementChanged PositionChanged = placement => { };

    public delegate void PlacementChanged(Placement placement);

    #endregion

    #region event RotationChanged
    
    public event PlacementChanged RotationChanged = placement => { };

    #endregion

    #region event DepthChanged
    
    public event PlacementChanged DepthChanged = placement => { };

    #endregion

    public static Placement CreateAndAddTo(Bunch bunch)
    {
      var part = new Placement();
      bunch.RemovePart<Placement>();
      bunch.AddPart(part);
      return part;
    }

    public static void RemoveFrom(Bunch bunch)
    {
      bunch.RemovePart<Placement>();
    }
  }
}
