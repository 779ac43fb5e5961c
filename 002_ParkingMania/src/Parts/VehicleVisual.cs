/*
 * Builds and owns the render tree that draws one vehicle: a car sprite cut from an atlas region,
 * its shadow, two black wheel rectangles, four orange head and rear light sprites, and eight "day"
 * light and mask sprites that are kept only on night levels. The constructor registers the tree in
 * the level's Main layer, places the lights from tag positions in the car data, computes bounds,
 * and leaves the lights hidden and fully transparent. CreateAndAddTo is the only creator and
 * replaces any existing VehicleVisual on the bunch. Properties and methods then drive visibility,
 * transparency, light colour, wheel rotation and a timed white flash.
 */
using System;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework.Graphics;
using ParkingMania.Services.Data;
using Color = Microsoft.Xna.Framework.Color;
using Vector2 = Microsoft.Xna.Framework.Vector2;

namespace ParkingMania.Parts
{
    public class VehicleVisual : PartBase
    {
        /// <summary>
        /// Depths of the children relative to one another, in ascending order: shadow -2, day rear
        /// light -1.6, day head light -1.5, wheels -1, car sprite 0, head and rear lights 0.5,
        /// light masks 1, arrow 2, player name 102.
        /// </summary>
        public const float MAIN_DEPTH = 3f;
        public const float DEPTH_SHADOW = -2f;
        public const float DEPTH_DAY_REAR_LIGHT = -1.6f;
        public const float DEPTH_DAY_HEADLIGHT = -1.5f;
        public const float DEPTH_WHEELS = -1f;
        public const float DEPTH_HEAD_AND_REAR_LIGHT = 0.5f;
        public const float DEPTH_LIGHT_MASK = 1f;
        public const float DEPTH_PLAYER_NAME = 102f;
        public const float DEPTH_PLAYER_ARROW = 2f;

        private readonly CarData _carData;

        private RenderNode2D _mainNode;

        private FrameSprite _carSprite;
        private RenderNode2D _carSpriteWhiteMasksNode;
        private FrameSprite _carShadowSprite;
        private ColorSprite _leftWheel, _rightWheel;

        private RenderNode2D _lightsNode;

        private FrameSprite _headLight1, _headLight2;
        private FrameSprite _rearLight1, _rearLight2;
        private FrameSprite _dayHeadLight1, _dayHeadLight2;
        private FrameSprite _dayHeadLight1Mask, _dayHeadLight2Mask;
        private FrameSprite _dayRearLight1, _dayRearLight2;
        private FrameSprite _dayRearLight1Mask, _dayRearLight2Mask;

        private FrameSprite _greenArrow;
        private AnimationPlayerBase _animGreenArrowMoving;
        private AnimationPlayerBase _animGreenArrowAlphaFade;

        /// <summary>
        /// Private, so every instance comes from CreateAndAddTo. The car data must be set before
        /// any sprite is built, because the image, wheel sizes and light tags are all read from it.
        /// </summary>
        private VehicleVisual(CarData carData)
            : base("vehicleVisual")
        {
            _carData = carData;

            _mainNode = new RenderNode2D { Depth = MAIN_DEPTH };

            var originalImage = GE.ImageManager[_carData.Image];
            // One atlas image is shared by the car, its white masks and its shadow, so all three
            // have exactly the same outline.
            var atlasImage = new AtlasImage(originalImage.Texture, _carData.GetImageRectangle());

            _carSprite = new FrameSprite(atlasImage)
            {
                Depth = 0,
                Name = "_carSprite",
                Parent = _mainNode,
            };

            // Holds the white flash copies. It starts hidden and is shown only by MakeWhite.
            _carSpriteWhiteMasksNode = new RenderNode2D();
            _carSpriteWhiteMasksNode.Parent = _carSprite;
            _carSpriteWhiteMasksNode.IsVisible = false;
            _carSpriteWhiteMasksNode.Depth = 60000;
            // Two stacked copies drawn with the additive One/One blend add the car's colour onto
            // the frame twice, pushing it towards white.
            for (int i = 0; i < 2; i++)
            {
                new FrameSprite(atlasImage)
                {
                    Depth = 0.01f,
                    Name = "_carSpriteWhiteMask" + i,
                    BlendState = _whiteMaskBlendState,
                    Parent = _carSpriteWhiteMasksNode
                };
            }

            // Without this registration none of the nodes below are drawn, since all of them hang
            // off the main node.
            DataService.Instance.LevelContent.LevelLayers.AddDynamic(_mainNode, LevelLayer.Main);

            _leftWheel = new ColorSprite(Color.Black)
            {
                Parent = _carSprite,
                Size = new Vector2(_carData.WheelWidth, _carData.WheelHeight),
                Depth = DEPTH_WHEELS,
                Position = new Vector2(_carData.FrontOffset, -_carData.FrontWidth / 2)
            };

            _rightWheel = new ColorSprite(Color.Black)
            {
                Parent = _carSprite,
                Size = new Vector2(_carData.WheelWidth, _carData.WheelHeight),
                Depth = DEPTH_WHEELS,
                Position = new Vector2(_carData.FrontOffset, _carData.FrontWidth / 2)
            };

            // The shadow is offset by 5,5 and drawn in half-transparent black. It takes only
            // position and rotation from the car sprite.
            _carShadowSprite = new FrameSprite(atlasImage)
            {
                Parent = _carSprite,
                Position = new Vector2(5f, 5f),
                Color = new Color(0, 0, 0, 128),
                Depth = DEPTH_SHADOW,
                TransformInheritance = TransformInheritance.PositionAndRotation
            };

            // A sibling of the car sprite under the main node, so IsLightsVisible shows or hides
            // every light at once.
            _lightsNode = new RenderNode2D { Parent = _mainNode };

            var headLightsImage = GE.AtlasManager["game_common/carlight"];
            var dayHeadLightImage = GE.AtlasManager["game_common/light_front"];
            var dayHeadLightMaskImage = GE.AtlasManager["game_common/light_front_mask"];
            var dayRearLightImage = GE.AtlasManager["game_common/light_back"];
            var dayRearLightMaskImage = GE.AtlasManager["game_common/light_back_mask"];

            _headLight1 = new FrameSprite(headLightsImage) { Parent = _lightsNode, Color = Color.Orange, Depth = DEPTH_HEAD_AND_REAR_LIGHT, Name = "_headLight1" };
            _headLight2 = new FrameSprite(headLightsImage) { Parent = _lightsNode, Color = Color.Orange, Depth = DEPTH_HEAD_AND_REAR_LIGHT, Name = "_headLight2" };
            _rearLight1 = new FrameSprite(headLightsImage) { Parent = _lightsNode, Color = Color.Orange, Depth = DEPTH_HEAD_AND_REAR_LIGHT, Name = "_rearLight1" };
            _rearLight2 = new FrameSprite(headLightsImage) { Parent = _lightsNode, Color = Color.Orange, Depth = DEPTH_HEAD_AND_REAR_LIGHT, Name = "_rearLight2" };

            _dayHeadLight1 = new FrameSprite(dayHeadLightImage) { Parent = _lightsNode, Alpha = 0.5f, Depth = DEPTH_DAY_HEADLIGHT, Name = "_dayHeadLight1" };
            _dayHeadLight2 = new FrameSprite(dayHeadLightImage) { Parent = _lightsNode, Alpha = 0.5f, Depth = DEPTH_DAY_HEADLIGHT, Name = "_dayHeadLight2" };
            _dayRearLight1 = new FrameSprite(dayRearLightImage) { Parent = _lightsNode, Color = Color.Red, Depth = DEPTH_DAY_REAR_LIGHT, Name = "_dayRearLight1" };
            _dayRearLight2 = new FrameSprite(dayRearLightImage) { Parent = _lightsNode, Color = Color.Red, Depth = DEPTH_DAY_REAR_LIGHT, Name = "_dayRearLight2" };

            _dayHeadLight1Mask = new FrameSprite(dayHeadLightMaskImage) { Parent = _lightsNode, Depth = DEPTH_LIGHT_MASK, Name = "_dayHeadLight1Mask" };
            _dayHeadLight2Mask = new FrameSprite(dayHeadLightMaskImage) { Parent = _lightsNode, Depth = DEPTH_LIGHT_MASK, Name = "_dayHeadLight2Mask" };
            _dayRearLight1Mask = new FrameSprite(dayRearLightMaskImage) { Parent = _lightsNode, Depth = DEPTH_LIGHT_MASK, Name = "_dayRearLight1Mask" };
            _dayRearLight2Mask = new FrameSprite(dayRearLightMaskImage) { Parent = _lightsNode, Depth = DEPTH_LIGHT_MASK, Name = "_dayRearLight2Mask" };

            // The masks use the level's night-mask blend state instead of normal alpha blending.
            _dayHeadLight1Mask.BlendState = LevelLayers.NightMaskBlendState;
            _dayHeadLight2Mask.BlendState = LevelLayers.NightMaskBlendState;
            _dayRearLight1Mask.BlendState = LevelLayers.NightMaskBlendState;
            _dayRearLight2Mask.BlendState = LevelLayers.NightMaskBlendState;

            // A light whose tag is missing from the car data is hidden instead of being placed.
            SetLightParams(_headLight1, "tag_HL1");
            SetLightParams(_headLight2, "tag_HL2");
            SetLightParams(_rearLight1, "tag_RL1");
            SetLightParams(_rearLight2, "tag_RL2");

            SetDayHeadLightParams(_dayHeadLight1, "tag_HL1");
            SetDayHeadLightParams(_dayHeadLight2, "tag_HL2");
            SetDayHeadLightParams(_dayHeadLight1Mask, "tag_HL1");
            SetDayHeadLightParams(_dayHeadLight2Mask, "tag_HL2");

            SetDayRearLightParams(_dayRearLight1, "tag_RL1");
            SetDayRearLightParams(_dayRearLight2, "tag_RL2");
            SetDayRearLightParams(_dayRearLight1Mask, "tag_RL1");
            SetDayRearLightParams(_dayRearLight2Mask, "tag_RL2");

            // On levels that are not night levels, all eight "day" light and mask sprites are
            // detached, leaving only the four orange lights under the lights node.
            if (!DataService.Instance.LevelContent.IsNightLevel)
            {
                _dayHeadLight1.Parent = null;
                _dayHeadLight2.Parent = null;
                _dayHeadLight1Mask.Parent = null;
                _dayHeadLight2Mask.Parent = null;
                _dayRearLight1.Parent = null;
                _dayRearLight2.Parent = null;
                _dayRearLight1Mask.Parent = null;
                _dayRearLight2Mask.Parent = null;
            }

            // This runs after the detaching, so on non-night levels the bounds cover only the
            // remaining lights. Each child's bounds are shifted by its own position before they
            // are merged.
            _lightsNode.LocalBounds = BoundingBox2D.Union(_lightsNode.Children.Select(n => n.LocalBounds.Offset(n.X, n.Y)));
            _mainNode.LocalBounds = _carSprite.LocalBounds.Union(_lightsNode.LocalBounds);
            // The LightsAlpha setter forces the lights visible, so IsLightsVisible must be cleared
            // after it for the lights to start hidden.
            LightsAlpha = 0;
            IsLightsVisible = false;
        }

        /// <summary>
        /// Detaches the top-level sprites and nodes and stops any arrow animations that exist. The
        /// wheels and masks stay children of the car sprite and leave with it.
        /// </summary>
        public override void Destroy()
        {
            _carSprite.Parent = null;
            _carShadowSprite.Parent = null;
            _headLight1.Parent = null;
            _headLight2.Parent = null;
            _rearLight1.Parent = null;
            _rearLight2.Parent = null;
            _lightsNode.Parent = null;
            _mainNode.Parent = null;
            if (_animGreenArrowMoving != null)
                _animGreenArrowMoving.Stop();
            if (_animGreenArrowAlphaFade != null)
                _animGreenArrowAlphaFade.Stop();
        }

        /// <summary>
        /// Places a light exactly at its tag position, or hides it when the tag is absent.
        /// </summary>
        private void SetLightParams(FrameSprite lightSprite, string tagName)
        {
            Vector2 lightPosition;
            if (_carData.Tags.TryGetValue(tagName, out lightPosition))
            {
                lightSprite.IsVisible = true;
                lightSprite.Position = lightPosition;
            }
            else
            {
                lightSprite.IsVisible = false;
            }
        }

        /// <summary>
        /// Shifts the tag position 90 units along X, so a tag at (30, -12) puts the sprite at (120,
        /// -12).
        /// </summary>
        private void SetDayHeadLightParams(FrameSprite lightSprite, string tagName)
        {
            Vector2 lightPosition;
            if (_carData.Tags.TryGetValue(tagName, out lightPosition))
            {
                lightSprite.IsVisible = true;
                lightSprite.Position = new Vector2(lightPosition.X + 90, lightPosition.Y);
            }
            else
            {
                lightSprite.IsVisible = false;
            }
        }

        /// <summary>
        /// Shifts the tag position 11 units back along X, so a tag at (-40, 10) gives (-51, 10).
        /// </summary>
        private void SetDayRearLightParams(FrameSprite lightSprite, string tagName)
        {
            Vector2 lightPosition;
            if (_carData.Tags.TryGetValue(tagName, out lightPosition))
            {
                lightSprite.IsVisible = true;
                lightSprite.Position = new Vector2(lightPosition.X - 11, lightPosition.Y);
            }
            else
            {
                lightSprite.IsVisible = false;
            }
        }

        public bool IsVisible
        {
            get { return _mainNode.IsVisible; }
            set { _mainNode.IsVisible = value; }
        }

        public bool IsLightsVisible
        {
            get { return _lightsNode.IsVisible; }
            set { _lightsNode.IsVisible = value; }
        }

        /// <summary>
        /// The getter reads only the first rear light. The setter also makes the whole lights node
        /// visible, which reveals the head lights too.
        /// </summary>
        public Color RearLightsColor
        {
            get { return _rearLight1.Color; }
            set
            {
                IsLightsVisible = true;
                _rearLight1.Color = value;
                _rearLight2.Color = value;
            }
        }

        public float RearLightsAlpha
        {
            get { return _rearLight1.Alpha; }
            set
            {
                IsLightsVisible = true;
                _rearLight1.Alpha = value;
                _rearLight2.Alpha = value;
            }
        }

        /// <summary>
        /// Sets all four orange lights, but the getter returns the head light colour. After
        /// RearLightsColor has been set, the getter no longer matches the rear lights.
        /// </summary>
        public Color LightsColor
        {
            get { return _headLight1.Color; }
            set
            {
                IsLightsVisible = true;
                _headLight1.Color = value;
                _headLight2.Color = value;
                _rearLight1.Color = value;
                _rearLight2.Color = value;
            }
        }

        /// <summary>
        /// Setting any value, including 0, makes the lights node visible.
        /// </summary>
        public float LightsAlpha
        {
            get { return _headLight1.Alpha; }
            set
            {
                IsLightsVisible = true;
                _headLight1.Alpha = value;
                _headLight2.Alpha = value;
                _rearLight1.Alpha = value;
                _rearLight2.Alpha = value;
            }
        }

        /// <summary>
        /// Wheels use the cube of the alpha, so they fade faster than the body. For example, 0.5
        /// gives the body 0.5 and the wheels 0.125. The light sprites are not affected.
        /// </summary>
        public float Alpha
        {
            get { return _carSprite.Alpha; }
            set
            {
                _carSprite.Alpha = value;
                _carShadowSprite.Alpha = value;
                _leftWheel.Alpha = value * value * value;
                _rightWheel.Alpha = value * value * value;
            }
        }

        public RenderNode2D Node { get { return _mainNode; } }
        /// <summary>
        /// For both colour and alpha, the result is source plus destination.
        /// </summary>
        private static BlendState _whiteMaskBlendState = new BlendState
        {
            ColorBlendFunction = BlendFunction.Add,
            AlphaBlendFunction = BlendFunction.Add,
            ColorSourceBlend = Blend.One,
            AlphaSourceBlend = Blend.One,
            ColorDestinationBlend = Blend.One,
            AlphaDestinationBlend = Blend.One
        };

        /// <summary>
        /// Both wheels get the same angle in degrees.
        /// </summary>
        public void SetWheelRotation(float degrees)
        {
            _leftWheel.RotationInDegrees = degrees;
            _rightWheel.RotationInDegrees = degrees;
        }

        /// <summary>
        /// Detaches the wheels. SetWheelRotation still updates them afterwards, but they are no
        /// longer drawn with the car.
        /// </summary>
        public void RemoveWheels()
        {
            _leftWheel.Parent = null;
            _rightWheel.Parent = null;
        }

        /// <summary>
        /// The new visual is built before the old one is removed, so both exist briefly. The
        /// returned instance is the one now attached to the bunch.
        /// </summary>
        public static VehicleVisual CreateAndAddTo(Bunch bunch, CarData carData)
        {
            var visual = new VehicleVisual(carData);
            bunch.RemovePart<VehicleVisual>();
            bunch.AddPart(visual);
            return visual;
        }

        public static void RemoveFrom(Bunch bunch)
        {
            bunch.RemovePart<VehicleVisual>();
        }

        /// <summary>
        /// Names longer than 12 characters are cut to 12, trailing spaces are trimmed, and "..." is
        /// added. For example, "Parking Master One" becomes "Parking Mast...".
        /// </summary>
        public void CreatePlayerNameSprite(string playerName)
        {
            const int maxLength = 12;
            if (playerName.Length > maxLength)
                playerName = playerName.Substring(0, maxLength).TrimEnd() + "...";
            var sprite = new BitmapFontTextSprite("supafont_16.fnt", playerName)
            {
                TransformInheritance = TransformInheritance.Position,
            };
            // Centred and bottom-aligned at half the image rectangle width above the car's origin.
            // Because it inherits only position, the text stays upright when the car rotates. Each
            // call adds another sprite without keeping a reference to it.
            sprite.SetPosition(0, -_carData.ImageRectangleWidth / 2, HorizontalAlignment.Center, VerticalAlignment.Bottom);
            sprite.Depth = DEPTH_PLAYER_NAME;
            sprite.Parent = _carSprite;
        }

        public void StopAnimatingGreenArrow()
        {
            // Plays the alpha fade animation rather than stopping the moving animation directly.
            GE.AnimationManager.Play(_animGreenArrowAlphaFade);
        }

        public void MakeWhite(TimeSpan duration)
        {
            // A call made while the flash is already showing is ignored, so the first call's
            // duration decides when the flash ends.
            if (_carSpriteWhiteMasksNode.IsVisible)
                return;
            _carSpriteWhiteMasksNode.IsVisible = true;
            // The scheduler hides the masks again once the duration has passed.
            GE.SchedulerService.CallAfter(duration, () => _carSpriteWhiteMasksNode.IsVisible = false);
        }

        private void SetGreenArrowY(float y)
        {
            _greenArrow.Y = y;
        }

        private void SetGreenArrowAlpha(float alpha)
        {
            _greenArrow.Alpha = alpha;
        }
    }
}
