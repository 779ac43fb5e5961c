/*
 * Draws an animated coin or car bonus, chosen from the level entity's object name, and on night
 * levels adds a coin mask drawn with the night blend state. The constructor builds the animation
 * frames and subscribes Update to the update service, so the animation advances every tick. The
 * sprites join a layer only when SetLayer is called. Position and IsVisible write through to both
 * sprites, and Destroy hides them and unsubscribes.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D.Nodes;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Parts
{
  public class BonusVisual : PartBase
  {
    public enum BonusType
    {
      Coin,
      Car
    }
    
    private const int CAR_BONUS_FRAME_COUNT = 10;

    private AnimatedFrameSprite _carOrCoinSprite;

    private FrameSprite _nightMask;

    public BonusType Type { get; private set; }

    private BonusVisual(LevelEntity entity) : base("bonusVisual")
    {
      // Only the names "Bonus" and "Car" are expected. Any other name fails the trace assertion
      // and then falls back to a coin, so construction still completes.
      switch (entity.ObjectName)
      {
        case "Bonus":
          Type = BonusType.Coin;
          break;
        case "Car":
          Type = BonusType.Car;
          break;
        default:
          System.Diagnostics.Trace.Assert(false);
          Type = BonusType.Coin;
          break;
      }

      int frameCount;
      {
        // Frame names are the texture path plus a two-digit index, so 12 frames load .../00
        // through .../11. The coin image and its frame count come from the holiday service; the
        // car always uses 10 frames.
        var texture = Type == BonusType.Coin ? HolidayService.Instance.CoinImage : "game/bonus_car";
        frameCount = Type == BonusType.Coin ? HolidayService.Instance.CoinFrameCount : CAR_BONUS_FRAME_COUNT;

        _carOrCoinSprite = new AnimatedFrameSprite(
          Enumerable
          .Range(0, frameCount)
          .Select(i => GE.AtlasManager[string.Format("{0}/{1:00}", texture, i)])
          , CAR_BONUS_FRAME_COUNT
          );
      }

      if (DataService.Instance.LevelContent.IsNightLevel)
      {
        _nightMask = new FrameSprite(GE.AtlasManager["game/coin_mask"]) {BlendState = LevelLayers.NightMaskBlendState};
      }

      // Destroy removes this handler; until then the update service keeps calling Update on this
      // part.
      UpdateService.Instance.Updated += Update;
    }

    public void SetLayer(LevelLayer layer)
    {
      // Both sprites go to the same layer; the mask exists only on night levels.
      if (_nightMask != null)
      {
        DataService.Instance.LevelContent.LevelLayers.AddStatic(_nightMask, layer);
      }

      DataService.Instance.LevelContent.LevelLayers.AddStatic(_carOrCoinSprite, layer);
    }

    public Vector2 Position
    {
      get { return _carOrCoinSprite.Position; }
      set
      {
        _carOrCoinSprite.Position = value;
        if (_nightMask != null)
        {
          _nightMask.Position = value;
        }
      }
    }

    public bool IsBonusMoney
    {
      get { return Type == BonusType.Coin; }
    }

    public bool IsVisible
    {
      get { return _carOrCoinSprite.IsVisible; }
      set
      {
        _carOrCoinSprite.IsVisible = value;
        if (_nightMask != null)
        {
          _nightMask.IsVisible = value;
        }
      }
    }

    public static BonusVisual CreateAndAddTo(Bunch bunch, LevelEntity entity)
    {
      var part = new BonusVisual(entity);
      bunch.RemovePart<BonusVisual>();
      bunch.AddPart(part);
      return part;
    }

    public static void RemoveFrom(Bunch bunch)
    {
      bunch.RemovePart<BonusVisual>();
    }

    /// <summary>
    /// The sprites are hidden rather than detached, so they stay in their layer after the part is
    /// destroyed.
    /// </summary>
    public override void Destroy()
    {
      _carOrCoinSprite.IsVisible = false;
      if (_nightMask != null)
      {
        _nightMask.IsVisible = false;
      }

      UpdateService.Instance.Updated -= Update;
    }

    private void Update(GameTime gameTime)
    {
      _carOrCoinSprite.Update(gameTime);
    }
  }
}
