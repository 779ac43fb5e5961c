/*
 * Draws the three lamps of a traffic light as pairs of lit and gray sprites under one render node,
 * plus a night-mask sprite on night levels. The owner switches lamps through the *LightEnabled
 * setters and starts green blinking with Blink, which stores a repeating scheduler entry in
 * _entry. Position and Rotation go to the shared node, and SetLayer hands the sprites to the level
 * layers. Destroy stops the schedule and detaches every sprite.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Ixrivan.Engine.Services.Schedule;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.Parts
{
    internal class TrafficLightVisual : PartBase
    {
        private const string GreenOnTexture = "game_common/light_green";
        private const string GreenOffTexture = "game_common/light_gray";
        private const string YellowOnTexture = "game_common/light_yellow";
        private const string YellowOffTexture = "game_common/light_gray";
        private const string RedOnTexture = "game_common/light_red";
        private const string RedOffTexture = "game_common/light_gray";

        private FrameSprite _greenOn;
        private FrameSprite _greenOff;
        private FrameSprite _yellowOn;
        private FrameSprite _yellowOff;
        private FrameSprite _redOn;
        private FrameSprite _redOff;
        /// <summary>
        /// Created only for night levels, so every use checks it for null.
        /// </summary>
        private FrameSprite _nightMask;

        private RenderNode2D _node;
        /// <summary>
        /// The repeating blink schedule, terminated when green turns off or in Destroy.
        /// </summary>
        private ScheduleEntry _entry;

        private TrafficLightVisual() : base("trafficlightvisual")
        {
            CreateSprites();
        }

        public static TrafficLightVisual CreateAndAddTo(Bunch bunch)
        {
            var part = new TrafficLightVisual();
            bunch.RemovePart<TrafficLightVisual>();
            bunch.AddPart(part);

            return part;
        }

        public static void RemoveFrom(Bunch bunch)
        {
            bunch.RemovePart<TrafficLightVisual>();
        }

        public override void Destroy()
        {
            if (_entry != null)
            {
                _entry.Terminate();
            }
            _greenOn.Parent = null;
            _greenOff.Parent = null;
            _yellowOn.Parent = null;
            _yellowOff.Parent = null;
            _redOn.Parent = null;
            _redOff.Parent = null;
            if (_nightMask != null)
            {
                _nightMask.Parent = null;
            }
            _node.Parent = null;
        }

        void CreateSprites()
        {
            _node = new RenderNode2D();
            CreateLight(GreenOnTexture, GreenOffTexture, out _greenOn, out _greenOff, -1);
            CreateLight(YellowOnTexture, YellowOffTexture, out _yellowOn, out _yellowOff, 0);
            CreateLight(RedOnTexture, RedOffTexture, out _redOn, out _redOff, 1);
            // This reads the level content loaded at construction, so the mask exists only if the
            // part is created while a night level is loaded.
            if (DataService.Instance.LevelContent.IsNightLevel)
            {
                _nightMask = new FrameSprite(GE.AtlasManager["game/light_mask"]){BlendState = LevelLayers.NightMaskBlendState, Parent = _node};
            }
        }

        void CreateLight(string on, string off, out FrameSprite lightOn, out FrameSprite lightOff, int shift)
        {
            // Both sprites start hidden at the node origin until a *LightEnabled setter shows one
            // of them.
            lightOn = new FrameSprite() { Image = GE.AtlasManager[on], Parent = _node, Position = new Vector2(0f, 0f), IsVisible = false };
            lightOff = new FrameSprite() { Image = GE.AtlasManager[off], Parent = _node, Position = new Vector2(0f, 0f), IsVisible = false };
        }

        public void Blink()
        {
            // Flips the green pair every 250 ms until _entry is terminated.
            _entry = GE.SchedulerService.CallEachForever(TimeSpan.FromMilliseconds(250), ChangeGreen);
        }

        /// <summary>
        /// Each sprite is inverted separately. The lit and gray greens, which the setter left
        /// opposite, stay opposite, and the night mask flips along with them.
        /// </summary>
        void ChangeGreen()
        {
            _greenOn.IsVisible = !_greenOn.IsVisible;
            _greenOff.IsVisible = !_greenOff.IsVisible;
            if (_nightMask != null)
            {
                _nightMask.IsVisible = !_nightMask.IsVisible;
            }
        }

        public Vector2 Position
        {
            get { return _node.Position; }
            set { _node.Position = value; }
        }

        public float Rotation
        {
            get { return _node.Rotation; }
            set { _node.Rotation = value; }
        }

        public float RotationInDegrees
        {
            get { return _node.RotationInDegrees; }
            set { _node.RotationInDegrees = value; }
        }

        public bool GreenLightEnabled
        {
            get { return _greenOn.IsVisible; }
            // Shows exactly one of the lit and gray greens. Turning green off also stops any blink
            // and forces the night mask visible, whatever the last toggle left it at.
            set
            {
                _greenOn.IsVisible = value;
                _greenOff.IsVisible = !value;
                if (!value)
                {
                    if (_entry != null)
                    {
                        _entry.Terminate();
                    }
                    if (_nightMask != null)
                    {
                        _nightMask.IsVisible = true;
                    }
                }
            }
        }

        public bool YellowLightEnabled
        {
            get { return _yellowOn.IsVisible; }
            set
            {
                _yellowOn.IsVisible = value; 
                _yellowOff.IsVisible = false;
            }
        }

        public bool RedLightEnabled
        {
            get { return _redOn.IsVisible; }
            set
            {
                _redOn.IsVisible = value;
                _redOff.IsVisible = false;
            }
        }

        /// <summary>
        /// On night levels the mask is detached from the node and given a copy of the node's
        /// current position and rotation. It is then added to the layer by itself before the node's
        /// children are added, so call this after Position and Rotation are set.
        /// </summary>
        public void SetLayer(LevelLayer levelLayer)
        {
            if (_nightMask != null)
            {
                _nightMask.Parent = null;
                _nightMask.Position = _node.Position;
                _nightMask.Rotation = _node.Rotation;
                DataService.Instance.LevelContent.LevelLayers.AddStatic(_nightMask, levelLayer);
            }
            DataService.Instance.LevelContent.LevelLayers.AddStaticChildren(_node, levelLayer);
        }
    }
}
