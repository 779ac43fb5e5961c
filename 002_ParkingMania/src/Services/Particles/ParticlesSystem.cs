/*
 * Drives per-frame 2D particle effects on the level's top layer. The base creates the particles at
 * Init with staggered ages and subscribes to UpdateService. On each update, the subclass moves the
 * particles, and the base recycles expired ones in ring order through _SetupParticle.
 * ParticlesClouds keeps one large cloud drifting left across the camera view. ParticlesRain spawns
 * drops around the camera that move in toward a target and fade, shows raindrops near the end of a
 * drop's life, and on non-night levels adds a fullscreen blended mask. Dispose undoes the update
 * subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ParkingMania.Model;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;
using FarseerPhysics;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Ixrivan.Engine.Services.Render2D;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine;
using Ixrivan.Engine.Geometry;

namespace ParkingMania.Services.Particles
{
	/// <summary>
	/// Class of particles-related systems including carparticles, clouds, rain, weather, snow...
	/// </summary>
	public abstract class ParticlesSystem : IDisposable
	{
		protected LevelModel _levelModel;
		protected List<Particle> _particles;
		protected readonly TimeSpan TTL;
		protected readonly int _partsNum;
		protected readonly string _particlesImageName;
		protected RenderNode2D _node = new RenderNode2D(BoundingBox2D.MaxValue);
		/// <summary>
		/// Ring cursor pointing at the next particle expected to expire. Ages are staggered by
		/// index, so particles expire in cursor order.
		/// </summary>
		private int _partIndex;
		protected static Random _random = new Random();

		protected ParticlesSystem(TimeSpan ttl, int partsNum, string particlesImageName)
		{
			TTL = ttl;
			_partsNum = partsNum;
			_particlesImageName = particlesImageName;
		}

		public virtual void Init(LevelModel levelModel)
		{
            DataService.Instance.LevelContent.LevelLayers.AddDynamic(_node, LevelLayer.Top);

			_levelModel = levelModel;
			_particles = new List<Particle>(_partsNum);
			for (int i = 0; i < _partsNum; i++)
			{
				var part = _CreateParticle();
				// Staggers the ages so the particles expire one after another instead of all at
				// once. With 4 particles, the ages are 0.75, 0.5, 0.25 and 0 of TTL, so index 0
				// expires first, matching the cursor's start.
				part.TimeLived = TimeSpan.FromTicks((long)(TTL.Ticks * (1 - ((float)i + 1) / _partsNum)));
				_particles.Add(part);
			}
			UpdateService.Instance.Updated += _OnUpdated;
			// A zero-time move places every particle before the first frame is drawn.
			_MoveParticles(TimeSpan.Zero);
		}

		private void _OnUpdated(Microsoft.Xna.Framework.GameTime time)
		{
			_MoveParticles(time.ElapsedGameTime);
			// Recycles consecutive expired particles from the cursor and stops at the first one
			// still alive. When nothing has expired, the loop exits at once.
			while (true)
			{
				Particle part = _particles[_partIndex];
				if (part.TimeLived < TTL)
					break;
				_SetupParticle(part);
				_partIndex++;
				if (_partIndex >= _particles.Count)
					_partIndex = 0;
			}
		}

		public virtual void Dispose()
		{
			UpdateService.Instance.Updated -= _OnUpdated;
			_particles.Clear();
			_particles = null;
		}

		protected abstract void _MoveParticles(TimeSpan elapsedSinceLastUpdate);
		protected abstract void _SetupParticle(Particle p);

        protected Particle _CreateParticle()
        {
            Particle p = new Particle(_node, _particlesImageName);
            _SetupParticle(p);
            return p;
        }
	}

	public class ParticlesClouds : ParticlesSystem
	{
		private Color _cloudColor;
        
        public ParticlesClouds(Color cloudColor, float cloudsMin, float cloudsMax)
			: base(TimeSpan.FromSeconds(0.6f * PlatformPreferences.ScreenScale), 1, "game_common/cloud_2")
		{
			_cloudColor = cloudColor;
		}

        public override void Init(LevelModel levelModel)
        {
            base.Init(levelModel);
            var cameraPosition = _levelModel.GameScene.Camera.Position;
            // Puts the cloud's left edge at the right screen edge, vertically centred on the
            // camera.
            _particles[0].SetPosition(cameraPosition.X + PlatformPreferences.ScreenWidth / 2, cameraPosition.Y,
                                    HorizontalAlignment.Left, VerticalAlignment.Middle);
            _particles[0].Color = _cloudColor;
            _particles[0].Scale = 4.0f;
        }

        protected override void _MoveParticles(TimeSpan elapsedSinceLastUpdate)
        {
            var cameraPosition = _levelModel.GameScene.Camera.Position;
            float screenWidth = PlatformPreferences.ScreenWidth;
            var particle = _particles[0];
            // Moves a fixed 1 unit per update; the elapsed time is not used.
            particle.Position = new Vector2(particle.Position.X - 1, particle.Position.Y);
            // Once the cloud's right edge passes the left screen edge, it is placed at the right
            // edge again.
            if (particle.Position.X < cameraPosition.X - screenWidth / 2 - particle.Width)
            {
                particle.SetPosition(cameraPosition.X + PlatformPreferences.ScreenWidth / 2, cameraPosition.Y,
                        HorizontalAlignment.Left, VerticalAlignment.Middle);
            }
        }
        protected override void _SetupParticle(Particle p)
        {
        }
	}

	public class ParticlesRain : ParticlesSystem, IDisposable
	{
		private ParticlesRaindrops _raindrops;

		private FrameSpriteIgnoredCamera _rainMask;

		public ParticlesRain()
			: base(TimeSpan.FromSeconds(0.6f * PlatformPreferences.ScreenScale),
				 (int)(PlatformPreferences.ScreenWidth * PlatformPreferences.ScreenHeight * 0.0005f),
				 "game_common/rain")
		{
			// The raindrops share this system's render node.
			_raindrops = new ParticlesRaindrops(this._node);

            if (!DataService.Instance.LevelContent.IsNightLevel)
            {
                // With these factors, the blend gives src·dst + dst·(1 − dstAlpha), so the mask
                // tints what is already drawn.
                BlendState blendState = new BlendState()
                {
                    ColorSourceBlend = Blend.DestinationColor,
                    AlphaSourceBlend = Blend.DestinationColor,
                    ColorDestinationBlend = Blend.InverseDestinationAlpha,
                    AlphaDestinationBlend = Blend.InverseDestinationAlpha,
                };
                _rainMask = new FrameSpriteIgnoredCamera(GE.AtlasManager["game_common/fullscreen_rain"])
                {
                    Name = "rainMask",
                    Depth = 0f,
                    BlendState = blendState
                };
                DataService.Instance.LevelContent.LevelLayers.AddDynamic(_rainMask, LevelLayer.Fullscreen);

                // Workaround: the RainMask awlays required to be updated, so we force it's local bounds instead
                var imageBounds = _rainMask.WorldBounds.Size;
                // Scales the image to cover the device size plus a 4-unit margin. For example, a
                // 512-wide image on a 1024-wide device gets a scale of 1028 / 512 ≈ 2.008.
                var updatedBounds = PlatformPreferences.RealDeviceSize + new Vector2(4);
                var boundsCorrection = updatedBounds / imageBounds;
                _rainMask.SetScale(boundsCorrection.X, boundsCorrection.Y);
                _rainMask.LocalBounds = BoundingBox2D.MaxValue;
            }			
		}

		public override void Init(LevelModel levelModel)
		{
			base.Init(levelModel);
			_raindrops.Init();
		}

		protected override void _MoveParticles(TimeSpan elapsedSinceLastUpdate)
		{
			var cameraPosition = _levelModel.GameScene.Camera.Position;
			int screenWidth = PlatformPreferences.ScreenWidth;
			int screenHeight = PlatformPreferences.ScreenHeight;
			foreach (var part in _particles)
			{
				part.TimeLived += elapsedSinceLastUpdate;
				// Progress runs from 0 at spawn to 1 at TTL.
				var progress = (float)part.TimeLived.Ticks / (float)TTL.Ticks;
				float xDiff = part.DestPos.X - cameraPosition.X;
				float yDiff = part.DestPos.Y - cameraPosition.Y;
				// When a target is more than half a screen from the camera, it shifts by a full
				// screen width or height so the drops stay around a moving camera. Only one axis
				// is corrected per update.
				if (Math.Abs(xDiff) > screenWidth / 2)
				{
					if (xDiff > 0)
						part.DestPos.X -= screenWidth;
					else
						part.DestPos.X += screenWidth;
					xDiff = part.DestPos.X - cameraPosition.X;
				}
				else if (Math.Abs(yDiff) > screenHeight / 2)
				{
					if (yDiff > 0)
						part.DestPos.Y -= screenHeight;
					else
						part.DestPos.Y += screenHeight;
					yDiff = part.DestPos.Y - cameraPosition.Y;
				}
				// The offset starts at 20% of the target's distance from the camera and eases to
				// 0. Each drop therefore moves inward from farther out onto its target.
				float xMoveDiff = Interpolation.EaseOut(xDiff * 0.2f, (float)0, (float)progress);
				float yMoveDiff = Interpolation.EaseOut(yDiff * 0.2f, (float)0, (float)progress);
				part.SetPosition(part.DestPos.X + xMoveDiff, part.DestPos.Y + yMoveDiff,
					HorizontalAlignment.Center, VerticalAlignment.Bottom);
				// Alpha fades from 1 to 0.3 over the drop's life, while ScaleY eases from
				// BaseScale down to 0.1.
				part.Alpha = MathHelper.Lerp((float)1, (float)0.3, (float)progress);
				part.ScaleY = Interpolation.EaseOut(part.BaseScale, 0.1f, (float)progress);
				// During the last 20% of its life, a drop asks for a raindrop at its current
				// position on every update.
				if (progress > 0.8f)
					_raindrops.ShowRaindrop(part.Position);
			}
		}
		protected override void _SetupParticle(Particle p)
		{
			int screenWidth = PlatformPreferences.ScreenWidth;
			int screenHeight = PlatformPreferences.ScreenHeight;

			// Subtracting TTL instead of zeroing keeps the overshoot. For example, 0.65 s lived
			// with a TTL of 0.6 s restarts at 0.05 s.
			p.TimeLived -= TTL;
			// Picks a random offset within one screen, centred on the camera.
			float posX = _random.Next(screenWidth) - screenWidth / 2;
			float posY = _random.Next(screenHeight) - screenHeight / 2;
			// Offsets inside the 60-unit square around the centre are pushed out by 60 on each
			// axis. For example, (10, −30) becomes (70, −90), and an exact 0 goes negative.
			if (Math.Abs(posX) < 60 && Math.Abs(posY) < 60)
			{
				if (posX > 0)
					posX += 60;
				else
					posX -= 60;
				if (posY > 0)
					posY += 60;
				else
					posY -= 60;
			}
			p.DestPos = _levelModel.GameScene.Camera.WorldPosition + new Vector2(posX, posY);
			// Orients the drop from the offset's direction relative to the camera, so the drops
			// fan out around the centre.
			p.Rotation = (float)Math.PI - (float)Math.Atan2(posX, posY);
			// BaseScale falls in the range [1.5, 2.5).
			p.BaseScale = 2 + (float)_random.NextDouble() - 0.5f;
		}
		public override void Dispose()
		{
			base.Dispose();
			if (_rainMask != null)
			{
				// Detaches the mask from the fullscreen layer it was added to.
				_rainMask.Parent = null;
				_rainMask = null;
			}
			_raindrops.Dispose();
		}
	}
}
