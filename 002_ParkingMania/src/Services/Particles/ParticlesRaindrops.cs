/*
 * Shows short-lived raindrop splashes from a fixed pool of 25 sprites placed on the level's
 * background layer. ShowRaindrop takes a sprite from the pool and queues it. Once Init has
 * subscribed to updates, every active drop grows from scale 0.25 toward its base scale over 0.2
 * seconds, and expired drops go back to the pool. When the pool is empty, new drops are skipped.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine.Services.Render2D;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Geometry;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.Particles
{
	public class ParticlesRaindrops : IDisposable
	{
		public ParticlesRaindrops(RenderNode2D node)
		{
			_activeRaindrops = new Queue<Particle>(RAINDROPS_NUM);
			_raindropsPool = new Stack<Particle>(RAINDROPS_NUM);

			_node = new RenderNode2D(BoundingBox2D.MaxValue);
			DataService.Instance.LevelContent.LevelLayers.AddDynamic(_node, LevelLayer.Background);

			for (int i = 0; i < RAINDROPS_NUM; ++i)
			{
				Particle p = new Particle(_node, "game_common/drop");
				p.IsVisible = false;
				_raindropsPool.Push(p);
			}
		}

		public void Init()
		{
			UpdateService.Instance.Updated += _Update;
		}

		public void ShowRaindrop(Vector2 position)
		{
			// All 25 drops are in use, so the request is dropped rather than recycling a live
			// drop.
			if (_raindropsPool.Count == 0)
				return;

			var raindrop = _raindropsPool.Pop();

			raindrop.Position = position;
			raindrop.Scale = 0.25f;
			raindrop.IsVisible = true;
			raindrop.BaseScale = 0.5f;
			raindrop.TimeLived = TimeSpan.Zero;

			_activeRaindrops.Enqueue(raindrop);
		}

		private void _Update(GameTime gameTime)
		{
			foreach (var p in _activeRaindrops)
			{
				p.TimeLived += gameTime.ElapsedGameTime;
				var timeLived = p.TimeLived;
				var progress = (float)timeLived.Ticks / TTL.Ticks;

				p.Scale = MathHelper.Lerp(0.25f, p.BaseScale, progress);
			}

			// Drops are queued in start order and share one TTL, so once the front drop is
			// unexpired, every drop behind it is younger. For example, a front drop at 0.21 s is
			// recycled, while one at 0.15 s stops the loop.
			while (_activeRaindrops.Count > 0)
			{
				var p = _activeRaindrops.Peek();

				if (p.TimeLived <= TTL)
					break;

				p.IsVisible = false;

				_activeRaindrops.Dequeue();
				_raindropsPool.Push(p);
			}
		}

		public void Dispose()
		{
			UpdateService.Instance.Updated -= _Update;

			_activeRaindrops.Clear();
			_activeRaindrops = null;

			_raindropsPool.Clear();
			_raindropsPool = null;
		}

		private Queue<Particle> _activeRaindrops;
		private Stack<Particle> _raindropsPool;
		private RenderNode2D _node;
		private readonly int RAINDROPS_NUM = 25;
		private readonly TimeSpan TTL = TimeSpan.FromSeconds(0.2);
	}
}
