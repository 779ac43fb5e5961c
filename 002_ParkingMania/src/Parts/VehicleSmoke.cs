/*
 * Emits smoke puffs at up to two points taken from the car's "tag_Smoke1" and "tag_Smoke2" tags,
 * reusing a fixed pool of animated sprites, four per emitter. While Enabled, Update spawns a puff
 * at each emitter every 0.04 seconds, and every visible puff fades over 0.15 seconds while
 * jittering in rotation and position. Update runs from UpdateService's Updated event. Enabled
 * subscribes it, and it is dropped once disabled after the last puff fades, or in Destroy.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using UpdateService = ParkingMania.Services.UpdateService;

namespace ParkingMania.Parts
{
	public class VehicleSmoke : PartBase
	{
		const float LifeTime = 0.15f;
		const float BrownianSpeed = 1f;
		const float GenerationTime = 0.04f;
		private bool _enabled;
		private float _currentTime;

		private RenderNode2D _smokeNode1;
		private RenderNode2D _smokeNode2;
		private List<AnimatedFrameSprite> _smokeSprites;

	    private VehicleSmoke(CarData carData, VehicleVisual visual) : base("vehicleSmoke")
	    {
		    _enabled = false;
		    // Emitter nodes are created only for tags the car data has, as children of the visual
		    // node, so they move with it.
		    SetSmokeParams(carData, visual, out _smokeNode1, "tag_Smoke1");
		    SetSmokeParams(carData, visual, out _smokeNode2, "tag_Smoke2");

		    var parent = visual.Node.Parent;
		    int nodesCount = 0;

		    // Pool size is four per emitter, so 0, 4 or 8 sprites; a car with no smoke tags gets
		    // an empty pool.
		    if (_smokeNode1 != null)
				nodesCount += 4;

            if (_smokeNode2 != null)
                nodesCount += 4;

            var images = Enumerable.Range(0, 5).Select(i => GE.AtlasManager["game_common/smoke/" + i]);

            _smokeSprites = new List<AnimatedFrameSprite>(nodesCount);

            for (int i = 0; i < nodesCount; i++)
            {
                // Puffs sit under the visual's parent rather than under the visual node, so a
                // placed puff does not follow later moves of the car.
                AnimatedFrameSprite node = new AnimatedFrameSprite(images, 33) {Depth = 5, IsVisible = false, Parent = parent};
                _smokeSprites.Add(node);
            }
	    }

		private void SetSmokeParams(CarData carData, VehicleVisual visual, out RenderNode2D smokeNode, string tagName)
		{
		    smokeNode = null;

			Vector2 tag;
			if (carData.Tags.TryGetValue(tagName, out tag))
			{
				smokeNode = new RenderNode2D()
				{
					Parent = visual.Node,
					Depth = -1,
					Position = tag
				};
			}
		}

	    /// <summary>
	    /// Shared by every instance for spawn rotation and jitter.
	    /// </summary>
	    private static Random _random = new Random();

		private void Update(GameTime gameTime)
		{
			float dt = (float)gameTime.ElapsedGameTime.TotalSeconds;
			if (_enabled)
			{
				_currentTime += dt;
				// The modulo keeps the leftover time, but at most one puff per emitter is made per
				// call, even if dt spans several periods.
				if (_currentTime >= GenerationTime)
				{
					_currentTime %= GenerationTime;
					if (_smokeNode1 != null)
						GenerateSmoke(_smokeNode1);

                    if (_smokeNode2 != null)
                        GenerateSmoke(_smokeNode2);
				}
			}

			foreach (var s in _smokeSprites)
			{
			    if (s.IsVisible)
			    {
			        // Alpha falls by dt / 0.15 each call, so at 60 frames per second a puff lasts
			        // about nine frames.
			        s.Alpha -= dt/LifeTime;
			        if (s.Alpha <= 0.0f)
			        {
			            s.IsVisible = false;
			            if (!_enabled)
			            {
			                // When disabled, the handler unsubscribes itself after the last
			                // visible puff fades.
			                if (_smokeSprites.All(s1 => !s1.IsVisible))
			                {
			                    UpdateService.Instance.Updated -= Update;
			                }
			            }
			        }
			        else
			        {
			            s.Update(gameTime);

			            // Each frame the puff turns by -5 to 4 degrees and drifts up to 0.5 units
			            // on each axis.
			            s.RotationInDegrees += _random.Next(10) - 5;
			            var pos1 = s.Position.X + ((float) _random.NextDouble() - 0.5f)*BrownianSpeed;
			            var pos2 = s.Position.Y + ((float) _random.NextDouble() - 0.5f)*BrownianSpeed;
			            s.Position = new Vector2(pos1, pos2);
			        }
			    }
			}
		}

		private void GenerateSmoke(RenderNode2D smokeNode)
		{
			// Reuses the first hidden sprite; if all are visible, the puff is skipped.
			var node = _smokeSprites.FirstOrDefault(s => !s.IsVisible);

			if (node != null)
			{
				node.Position = smokeNode.WorldPosition;
				node.Alpha = 1;
				node.RotationInDegrees = _random.Next(360);
				node.IsVisible = true;

				node.Restart();
			}
		}

		public static VehicleSmoke CreateAndAddTo(Bunch bunch, CarData carData, VehicleVisual visual)
		{
			VehicleSmoke part = new VehicleSmoke(carData, visual);
			bunch.RemovePart<VehicleSmoke>();
			bunch.AddPart(part);
		    return part;
		}

	    public static void RemoveFrom(Bunch bunch)
		{
			bunch.RemovePart<VehicleSmoke>();
		}

		public override void Destroy()
		{
			// Unsubscribes, then detaches the emitter nodes and every puff from the scene, whether
			// or not the fade has finished.
			UpdateService.Instance.Updated -= Update;
		    if (_smokeNode1 != null) _smokeNode1.Parent = null;
		    if (_smokeNode2 != null) _smokeNode2.Parent = null;
		    for (int i = 0; i < _smokeSprites.Count; i++)
		    {
		        _smokeSprites[i].Parent = null;
		    }
		}

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				if (_enabled != value)
				{
					_enabled = value;

					// Subscribes here at most once; unsubscribing waits for the fade-out in Update,
					// unless no puff is visible.
					if (value)
					{
						UpdateService.Instance.Updated -= Update;
						UpdateService.Instance.Updated += Update;
					}
					else if (_smokeSprites.All(s => !s.IsVisible))
					{
						UpdateService.Instance.Updated -= Update;
					}
				}
			}
		}
	}
}
