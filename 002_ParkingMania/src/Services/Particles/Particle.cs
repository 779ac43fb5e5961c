/*
 * Wraps one atlas sprite as a particle that the particle systems move, fade, scale and spin each
 * update. It also carries the per-particle state those systems keep: a destination, time lived, a
 * base scale and a final angle. The sprite is attached to the given render node when the particle
 * is created, and every visual property here reads or writes that sprite.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services.Particles
{
	public class Particle
	{
		public Vector2 DestPos;
		public TimeSpan TimeLived;
		public float BaseScale;
		public float EndAngle;
		
		private FrameSprite _sprite;

		public Particle(RenderNode2D parent, string imageName)
		{
			_sprite = new FrameSprite(GE.AtlasManager[imageName]);
			_sprite.Parent = parent;
			_sprite.Color = Color.White;
			_sprite.Depth = 1000;
		}

		public bool IsVisible
		{
			get { return _sprite.IsVisible; }
			set { _sprite.IsVisible = value; }
		}

		public float Width
		{
			get { return _sprite.Width; }
		}

		public float Height
		{
			get { return _sprite.Height; }
		}

		public float Alpha
		{
			set { _sprite.Alpha = value; }
		}

		public float Rotation
		{
			get { return _sprite.RotationInDegrees; }
			set { _sprite.Rotation = value; }
		}

		public float Scale
		{
			set { _sprite.Scale = value; }
		}

		public float ScaleX
		{
			// Writes X only and reads back the current Y, so the other axis keeps its value;
			// ScaleY does the same the other way round.
			set { _sprite.SetScale(value, _sprite.GetScale().Y); }
		}

		public float ScaleY
		{
			set { _sprite.SetScale(_sprite.GetScale().X, value); }
		}

		public Vector2 Position
		{
			get { return _sprite.Position; }
			set { _sprite.Position = value; }
		}

		public Color Color
		{
			get { return _sprite.Color; }
			set { _sprite.Color = value; }
		}

		public void SetPosition(float x, float y)
		{
			// The short overload anchors the sprite's center at (x, y).
			_sprite.SetPosition(x, y, HorizontalAlignment.Center, VerticalAlignment.Center);
		}

		public void SetPosition(float x, float y, HorizontalAlignment ha, VerticalAlignment va)
		{
			_sprite.SetPosition(x, y, ha, va);
		}
	}
}
