/*
 * Builds the level backdrop as a fill sprite on the Backdrop layer. On night levels, or when the
 * texture path starts with the dust or snow prefix, it also adds a screen-sized tinting mask on
 * the Fullscreen layer. All setup happens in the private constructor, which is reached only
 * through CreateAndAddTo; that method replaces any earlier BackdropVisual in the bunch. Destroy
 * detaches the fill sprite, and the mask if one was made, from their parents.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D.Nodes;
using ParkingMania.Services.Data;
using ParkingMania.Services.Physics;

namespace ParkingMania.Parts
{
  public class BackdropVisual : PartBase
  {
    private string _texture;

    private FrameSprite _fullscreenMask;

    private FillSprite _sprite;

    private BackdropVisual(string texture) : base("backdropVisual")
    {
      _texture = texture;

      _sprite = new FillSprite();
      _sprite.Texture = GE.TextureManager[_texture];
      DataService.Instance.LevelContent.LevelLayers.AddDynamic(_sprite, LevelLayer.Backdrop);

      // The night check comes first, so a night level with a dust or snow texture still gets the
      // night mask. When no branch matches, the name stays null and no mask is created.
      string fullscreenImage = null;
      if (DataService.Instance.LevelContent.IsNightLevel)
      {
        fullscreenImage = "game/night_fullscreen";
      }
      else if (texture.StartsWith("images/dust"))
      {
        fullscreenImage = "game_common/fullscreen_warm";
      }
      else if (texture.StartsWith("images/snow"))
      {
        fullscreenImage = "game_common/fullscreen_cool";
      }

      if (fullscreenImage != null)
      {
        _AddFullscreenMask(fullscreenImage);
      }
    }

    public static BackdropVisual CreateAndAddTo(Bunch bunch, string texture)
    {
      var part = new BackdropVisual(texture);
      // The new part is built before the old one is removed, so at most one BackdropVisual stays
      // in the bunch.
      bunch.RemovePart<BackdropVisual>();
      bunch.AddPart(part);
      return part;
    }

    private void _AddFullscreenMask(string fullscreenImageName)
    {
      // The blend multiplies the mask's colour and alpha by what is already drawn and keeps the
      // existing pixel weighted by one minus its alpha. The result is that the mask tints the
      // scene beneath instead of covering it.
      var blendState = new BlendState();
      blendState.ColorSourceBlend = blendState.AlphaSourceBlend = Blend.DestinationColor;
      blendState.ColorDestinationBlend = blendState.AlphaDestinationBlend = Blend.InverseDestinationAlpha;

      _fullscreenMask = new FrameSpriteIgnoredCamera(GE.AtlasManager[fullscreenImageName])
      {
        Name = "fullscreenMask",
        Depth = 0,
        BlendState = blendState
      };
      DataService.Instance.LevelContent.LevelLayers.AddDynamic(_fullscreenMask, LevelLayer.Fullscreen);

      // The mask is stretched to the device size plus 4 on each axis. For example, a 480x320
      // device and a 240x160 mask give a scale of 484/240 ≈ 2.02 by 324/160 ≈ 2.03.
      var fullscreenMaskSize = _fullscreenMask.WorldBounds.Size;
      const float fullscreenScaleIndent = 4;
      var visibleRectangleSize = PlatformPreferences.RealDeviceSize + new Vector2(fullscreenScaleIndent);
      var backScale = visibleRectangleSize / fullscreenMaskSize;

      _fullscreenMask.SetScale(backScale.X, backScale.Y);

      // This runs after the scale is computed, because that computation reads the mask's real
      // bounds. From here on the node reports the largest possible box.
      _fullscreenMask.LocalBounds = Ixrivan.Engine.Geometry.BoundingBox2D.MaxValue;
    }

    public static void RemoveFrom(Bunch bunch)
    {
      bunch.RemovePart<BackdropVisual>();
    }

    public override void Destroy()
    {
      // The mask exists only when a fullscreen image was chosen, hence the null check; the fill
      // sprite is always created in the constructor.
      if (_fullscreenMask != null)
      {
        _fullscreenMask.Parent = null;
        _fullscreenMask = null;
      }

      _sprite.Parent = null;
    }
  }
}
