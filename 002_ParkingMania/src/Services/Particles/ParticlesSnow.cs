/*
 * Drives snowfall on top of ParticlesSystem. Each particle gets a random target within one screen
 * around the camera, drifts in toward it, and fades, shrinks and spins over its lifetime.
 * _SetupParticle chooses the target, size and spin, and _MoveParticles runs on every update.
 * _MoveParticles also wraps targets that end up more than half a screen from the camera back to
 * the other side, so the snow keeps covering the view as the camera moves.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Microsoft.Xna.Framework;
using ParkingMania.Model;

namespace ParkingMania.Services.Particles
{
	public class ParticlesSnow : ParticlesSystem
	{
		public ParticlesSnow()
			: base(TimeSpan.FromSeconds(7), (int)(PlatformPreferences.ScreenWidth * PlatformPreferences.ScreenHeight * 0.0005f), "game_common/snow")
		{
			_0_to_1 = TimeSpan.FromMilliseconds(500);
			_1_to_1 = TimeSpan.FromMilliseconds(1000);
			_0_to_1_to_1 = _0_to_1 + _1_to_1;
		}

		public override void Init(LevelModel levelModel)
		{
			base.Init(levelModel);
		}

		protected override void _MoveParticles(TimeSpan elapsedSinceLastUpdate)
		{
			var cameraPos = _levelModel.GameScene.Camera.Position;

			int width = PlatformPreferences.ScreenWidth;
			int height = PlatformPreferences.ScreenHeight;

			foreach (var p in _particles)
			{
				p.TimeLived += elapsedSinceLastUpdate;
				var timeLived = p.TimeLived;
				float progress = (float)timeLived.Ticks / TTL.Ticks;

				float xDif = p.DestPos.X - cameraPos.X;
				float yDif = p.DestPos.Y - cameraPos.Y;

				// Wraps by one screen size toward the camera: with width 800 and camera X at 0, a
				// target at X 450 (450 > 400) moves to -350. Because of the else, only one axis is
				// corrected per update.
				if (Math.Abs(xDif) > width / 2)
				{
					if (xDif > 0)
						p.DestPos.X -= width;
					else
						p.DestPos.X += width;

					xDif = p.DestPos.X - cameraPos.X;
				}
				else if (Math.Abs(yDif) > height / 2)
				{
					if (yDif > 0)
						p.DestPos.Y -= height;
					else
						p.DestPos.Y += height;

					yDif = p.DestPos.Y - cameraPos.Y;
				}

				// The offset starts at half the target's distance from the camera and eases to
				// zero, so the flake settles onto DestPos.
				float x = Interpolation.EaseOut(xDif * 0.5f, 0, progress);
				float y = Interpolation.EaseOut(yDif * 0.5f, 0, progress);

				p.SetPosition(p.DestPos.X + x, p.DestPos.Y + y, HorizontalAlignment.Right, VerticalAlignment.Bottom);

				// Fades in over the first 500 ms and holds full alpha until 1 s; after that it
				// interpolates toward 0.25 as time lived nears TTL.
				if (timeLived < _0_to_1)
					p.Alpha = MathHelper.Lerp(0, 1, (float)timeLived.Ticks / _0_to_1.Ticks);
				else if (timeLived.Ticks < _1_to_1.Ticks)
					p.Alpha = 1;
				else
					p.Alpha = MathHelper.Lerp(1, 0.25f, ((float)timeLived.Ticks - _0_to_1_to_1.Ticks) / (TTL.Ticks - _0_to_1_to_1.Ticks));
				
				p.Scale = Interpolation.EaseOut(p.BaseScale, 0.1f, progress);

				p.Rotation = MathHelper.Lerp(0, p.EndAngle, progress);
			}
		}

		protected override void _SetupParticle(Particle p)
		{
			int width = PlatformPreferences.ScreenWidth;
			int height = PlatformPreferences.ScreenHeight;
			// Subtracting TTL instead of zeroing keeps any time lived beyond TTL in the new cycle.
			p.TimeLived -= TTL;

			float x = _random.Next(width) - width / 2;
			float y = _random.Next(height) - height / 2;

			p.DestPos = _levelModel.GameScene.Camera.WorldPosition + new Vector2(x, y);
			p.BaseScale = _random.Next(25, 50) / 100f;
			// Picks random whole degrees in [-1080, 1080), which is up to three turns either way,
			// and stores them in radians for the Rotation lerp.
			p.EndAngle = MathHelper.ToRadians(_random.Next(2160) - 1080);
		}

		private readonly TimeSpan _0_to_1;
		private readonly TimeSpan _1_to_1;
		private readonly TimeSpan _0_to_1_to_1;
	}
}
