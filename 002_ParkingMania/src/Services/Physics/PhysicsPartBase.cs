/*
 * Base class for parts that own a Farseer body. Subclasses supply MainBody and the per-step hooks,
 * and this class keeps the physics service's registration in line with the body's enabled state.
 */
using Ixrivan.Engine.Components;

namespace ParkingMania.Services.Physics
{
  public abstract class PhysicsPartBase : PartBase
  {
    public abstract FarseerPhysics.Dynamics.Body MainBody { get; }

    protected PhysicsPartBase(string name) : base(name)
    {
    }

    private object Tag { get; set; }

    public bool IsEnabled
    {
      get { return MainBody.Enabled; }
      set
      {
        // Only an actual change does anything: enabling turns the body on and adds the part to the
        // service, and disabling does the reverse.
        if (MainBody.Enabled != value)
        {
          PhysicsService.Instance.SetBodyEnabled(MainBody, value);

          if (value)
          {
            PhysicsService.Instance.Add(this);
          }
          else
          {
            PhysicsService.Instance.Remove(this);
          }
        }
      }
    }

    public abstract void PreUpdate(Microsoft.Xna.Framework.GameTime time);
    public abstract void PostUpdate();

    public override void Destroy()
    {
      // Removal from the service follows the body's enabled state, matching how IsEnabled adds and
      // removes the part.
      if (MainBody.Enabled)
      {
        PhysicsService.Instance.Remove(this);
      }

      base.Destroy();
    }
  }
}
