/*
 * Keeps a DecorVisual's node in step with a Placement. Handlers registered in the constructor copy
 * position, depth and rotation changes from the placement onto the node. The part can also fade
 * the visual's alpha with a pulse animation, which is created on first use and afterwards only
 * paused or resumed. RemoveFrom and Destroy both unregister the placement handlers.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Gui;
using ParkingMania.Services.Data;

namespace ParkingMania.Parts
{
  public class Decor : PartBase
  {
    private readonly Placement _placement;
    private readonly DecorVisual _visual;
    private AnimationPlayer<float> _pulseAnimationPlayer;

    private Decor(Placement placement, DecorVisual visual) : base("vehicle")
    {
      _placement = placement;
      _visual = visual;

      RegisterCallbacks();
    }

    public void PlayPulseAnimation()
    {
      // The player is created and handed to the animation manager only on the first call. Later
      // calls reuse it and resume it if it is paused.
      if (_pulseAnimationPlayer == null)
      {
        var pulseAnimation = GE.AnimationStorage.GetAnimation<float>("decorPulseAnim");
        // Each animated value is written straight to the visual's alpha.
        _pulseAnimationPlayer = new AnimationPlayer<float>(pulseAnimation, a => { _visual.Alpha = a; });
        GE.AnimationManager.Play(_pulseAnimationPlayer);
      }
      if (_pulseAnimationPlayer.IsPaused)
      {
        _pulseAnimationPlayer.Resume();
      }
    }

    public void StopPulseAnimation()
    {
      _pulseAnimationPlayer.Pause();
    }

    private void RegisterCallbacks()
    {
      _placement.PositionChanged += PositionChanged;
      _placement.RotationChanged += RotationChanged;
    }

    private void UnregisterCallbacks()
    {
      _placement.PositionChanged -= PositionChanged;
      _placement.RotationChanged -= RotationChanged;
    }

    private void PositionChanged(Placement placement)
    {
      _visual.Node.Position = placement.Position;
      // Depth is copied only when the position changes; this part does not listen to DepthChanged.
      _visual.Node.Depth = placement.Depth;
    }

    private void RotationChanged(Placement placement)
    {
      _visual.Node.Rotation = placement.RotationInRadians;
    }

    public static Decor CreateAndAddTo(Bunch bunch, ObjectData objData, Placement placement, DecorVisual visual)
    {
      var part = new Decor(placement, visual);
      bunch.RemovePart<Decor>();
      bunch.AddPart(part);
      return part;
    }

    public static void RemoveFrom(Bunch bunch)
    {
      var part = bunch.GetPart<Decor>();
      // Removing the handlers first stops the placement from calling into this part. If Destroy
      // also runs, unregistering again is harmless, because removing a handler that is not
      // attached does nothing.
      part.UnregisterCallbacks();
      bunch.RemovePart<Decor>();
    }

    public override void Destroy()
    {
      UnregisterCallbacks();
      if (_pulseAnimationPlayer != null)
      {
        _pulseAnimationPlayer.Stop();
      }
    }

    public bool IsVisible
    {
      get { return _visual.IsVisible; }
      set { _visual.IsVisible = value; }
    }
  }
}
