/*
 * Wraps a single sprite cut from an image by the object data's rectangle, and exposes its node,
 * alpha and visibility so a Decor part can drive it. The sprite joins a layer only through
 * SetLayer and is detached from its parent in Destroy.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using ParkingMania.Services.Data;

namespace ParkingMania.Parts
{
  public class DecorVisual : PartBase
  {
    private readonly ObjectData _objData;
    private FrameSprite _decorSprite;

    private DecorVisual(ObjectData objData) : base("decorVisual")
    {
      _objData = objData;

      var image = GE.ImageManager[_objData.Image];
      _decorSprite = new FrameSprite
      {
        Image = new AtlasImage(image.Texture, _objData.GetImageRectangle()),
        Name = _objData.Name
      };
    }

    public RenderNode2D Node
    {
      // Decor writes position, depth and rotation through this node.
      get { return _decorSprite; }
    }

    public float Alpha
    {
      get { return _decorSprite.Alpha; }
      set { _decorSprite.Alpha = value; }
    }

    public bool IsVisible
    {
      get { return _decorSprite.IsVisible; }
      set { _decorSprite.IsVisible = value; }
    }

    public void SetLayer(LevelLayer layer)
    {
      DataService.Instance.LevelContent.LevelLayers.AddStatic(_decorSprite, layer, true);
    }

    public static DecorVisual CreateAndAddTo(Bunch bunch, ObjectData objData)
    {
      var part = new DecorVisual(objData);
      bunch.RemovePart<VehicleVisual>();
      bunch.AddPart(part);
      return part;
    }

    public static void RemoveFrom(Bunch bunch)
    {
      bunch.RemovePart<DecorVisual>();
    }

    public override void Destroy()
    {
      // Clearing Parent detaches the sprite from the render node it was added under.
      _decorSprite.Parent = null;
    }
  }
}
