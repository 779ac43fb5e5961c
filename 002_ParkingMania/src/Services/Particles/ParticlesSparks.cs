/*
 * Emits short spark sprites where the player's car hits another vehicle or the level bounds. A
 * collision handler sits on whichever body is the current player car; it reads the contact point
 * and normal and asks for a few sparks for each moving body. Each spark comes from a pool of 10,
 * flies in a straight line and fades out over 0.3 seconds. On each level model update, active
 * sparks are moved first and then expired ones return to the pool. Init must run before any of
 * this, and Dispose detaches the handlers and the node.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Components;
using Ixrivan.Engine.Geometry;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;
using FarseerPhysics;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;
using ParkingMania.Model;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.Particles
{
	public class ParticlesSparks : IDisposable
	{
		public ParticlesSparks()
		{
			_sparksPool = new Stack<Spark>(CAPACITY);

			for (int i = 0; i < CAPACITY; ++i)
				_sparksPool.Push(new Spark(_node));

			_activeSparks = new Queue<Spark>(CAPACITY);
		}

		public void Init(LevelModel levelModel)
		{
			_levelModel = levelModel;
			_levelModel.Updated += _OnLevelModelUpdated;
			_levelModel.CurrentPlayerCarChanged += _OnCurrentPlayerCarChanged;

			// Assigning through the property setter hooks the collision handler onto the car's
			// main body.
			CurrentPlayerCarBody = _levelModel.CurrentPlayerCar.Physics.MainBody;

			DataService.Instance.LevelContent.LevelLayers.AddDynamic(_node, LevelLayer.Top);
		}

		public void Dispose()
		{
			_levelModel.Updated -= _OnLevelModelUpdated;
			_levelModel.CurrentPlayerCarChanged -= _OnCurrentPlayerCarChanged;
			_levelModel = null;

			CurrentPlayerCarBody = null;

			// Peek is used because _DestroySpark always dequeues the front, so sparks are returned
			// in queue order until none are active.
			while (_activeSparks.Count > 0)
				_DestroySpark(_activeSparks.Peek());
			
			_node.Parent = null;
		}

		private void _DestroySparks(GameTime time)
		{
			// Sparks are queued oldest first and share one lifetime, so the loop ends at the first
			// spark that is still alive.
			while (_activeSparks.Count > 0)
			{
				var s = _activeSparks.Peek();

				if (_NeedDestroySpark(s, time))
					_DestroySpark(s);
				else
					return;
			}
		}
		
		private bool _NeedDestroySpark(Spark s, GameTime time)
		{
			return s.TimeCreated + TIME_TO_LIVE < time.TotalGameTime;
		}
		
		/// <summary>
		/// Expects s to be the queue's front, because Dequeue removes the front item, not s itself.
		/// </summary>
		private void _DestroySpark(Spark s)
		{
			s.IsVisible = false;
			_activeSparks.Dequeue();
			_sparksPool.Push(s);
		}

		void _OnLevelModelUpdated(GameTime time)
		{
			_MoveSparks(time);
			_DestroySparks(time);
		}

		private void _MoveSparks(GameTime time)
		{
			foreach (var s in _activeSparks)
			{
				var sparkTime = time.TotalGameTime - s.TimeCreated;
				var progress = (float)sparkTime.Ticks / TIME_TO_LIVE.Ticks;
				
				// Motion is a straight line with no drag. Alpha is 1 - progress: 0.15 s into a 0.3
				// s life gives 0.5, and it is clamped to 0 after that.
				var pos = s.StartPos + s.Speed * (float)sparkTime.TotalSeconds;

				s.SetPosition(pos.X, pos.Y);

				float alpha = 1 - MathHelper.Clamp(progress, 0, 1);
				s.Alpha = alpha;
			}
		}

		void _OnCurrentPlayerCarChanged(Parts.Vehicle vehicle)
		{
			CurrentPlayerCarBody = vehicle.Physics.MainBody;
		}

		bool _OnCollision(Fixture fixtureA, Fixture fixtureB, Contact contact)
		{
			// Picks the fixture that belongs to the other body.
			var fixture = fixtureA.Body == CurrentPlayerCarBody ? fixtureB : fixtureA;

			if (fixture.IsSensor)
				return true;

			var bodyA = fixtureA.Body;
			var bodyB = CurrentPlayerCarBody;
			var another = fixture.Body;
			var anotherBunch = another.UserData as Bunch;

			// Only bodies tagged with a Bunch that has vehicle or bounds physics make sparks.
			// Every path returns true, so the contact always goes ahead.
			if (anotherBunch == null)
				return true;

			if (anotherBunch.GetPart<Parts.VehiclePhysics >() == null
				&& anotherBunch.GetPart<Parts.BoundsPhysics>() == null)
				return true;

			Vector2 normal;
			FixedArray2<Vector2> points;
			contact.GetWorldManifold(out normal, out points);
			// The first world contact point, scaled by 20, is the spawn point for both bodies'
			// sparks.
			Vector2 pos = points[0] * 20f;

			_CreateSparkForBody(CurrentPlayerCarBody, pos, normal);
			_CreateSparkForBody(another, pos, normal);

			return true;
		}

		private void _CreateSparkForBody(Body body, Vector2 pos, Vector2 normal)
		{
			// Bodies moving at speed 0.1 or less (squared speed 0.01) give no sparks.
			if (body.LinearVelocity.LengthSquared() <= 0.01)
				return;

			var velocity = body.LinearVelocity;

			// The normal is turned 90 degrees to give the contact tangent, then flipped if needed
			// to point the same way as the body's velocity.
			var collisionVector = new Vector2(normal.Y, -normal.X);

			float dot = Vector2.Dot(collisionVector, velocity);
			if (dot < 0)
				collisionVector = -collisionVector;

			var velocityLength = velocity.Length();

			// Gives 3 to 5 sparks, since the upper bound of Next is exclusive.
			int numSparks = _random.Next(3, 6);

			for (int i = 0; i < numSparks; ++i)
			{
				float velocityDeviation = (float)_random.NextDouble() * 2 - 1;
				velocityDeviation *= 6;

				// Speed is a fifth of the body's speed plus a random part in [-6, 6), then scaled
				// by 20. At speed 10 that is 2 plus the deviation, which can be negative and
				// reverse the direction.
				float normalSpeed = velocityLength / 5 + velocityDeviation;
				
				var sparkStartVelocity = collisionVector * (normalSpeed * 20f);

				_CreateSpark(pos, sparkStartVelocity);
			}
		}

		private void _CreateSpark(Vector2 pos, Vector2 speed)
		{
			if (_sparksPool.Count == 0)
				return;

			var s = _sparksPool.Pop();
			s.IsVisible = true;
			s.Alpha = 1;

			s.StartPos = pos;

			float angle = (float)_random.NextDouble() * (float)Math.PI * 2;
			
			// Sprite rotation and velocity are turned by the same random angle, so the sprite
			// stays lined up with its motion, offset by a quarter turn.
			s.Rotation = (float)Math.Atan2(speed.Y, speed.X) - (float)Math.PI / 2 + angle;

			var rotation = Matrix.CreateRotationZ(angle);
			s.Speed = Vector2.TransformNormal(speed, rotation);

			s.TimeCreated = _levelModel.ModelTime;

			_activeSparks.Enqueue(s);
		}

		private static readonly TimeSpan TIME_TO_LIVE = TimeSpan.FromSeconds(0.3);
		private int CAPACITY = 10;

		private Stack<Spark> _sparksPool;
		private Queue<Spark> _activeSparks;

		private LevelModel _levelModel;
		RenderNode2D _node = new RenderNode2D(BoundingBox2D.MaxValue);
		
		private Body _currentPlayerCarBody;
		private Body CurrentPlayerCarBody
		{
			get
			{
				return _currentPlayerCarBody;
			}
			set
			{
				// Moves the OnCollision handler from the old body to the new one, so only the
				// current car triggers sparks; setting null just detaches it.
				if (_currentPlayerCarBody != null)
					_currentPlayerCarBody.OnCollision -= _OnCollision;
				
				_currentPlayerCarBody = value;

				if (value != null)
					value.OnCollision += _OnCollision;
			}
		}

		private static Random _random = new Random();

		private class Spark
		{
			public Vector2 StartPos;
			public Vector2 Speed;
			public TimeSpan TimeCreated;

			FrameSprite Sprite;

			public Spark(RenderNode2D parent)
			{
				var sprite = new FrameSprite(GE.AtlasManager["game_common/spark"]);
				sprite.Parent = parent;
				sprite.IsVisible = false;

				Sprite = sprite;
			}

			public bool IsVisible
			{
				get { return Sprite.IsVisible; }
				set { Sprite.IsVisible = value; }
			}

			public float Alpha
			{
				set { Sprite.Alpha = value; }
			}

			public float Rotation
			{
				set { Sprite.Rotation = value; }
			}

			public void SetPosition(float x, float y)
			{
				Sprite.SetPosition(x, y, HorizontalAlignment.Center, VerticalAlignment.Bottom);
			}
		}
	}
}
