// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using FarseerPhysics.Collision;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
	/// <summary>
	/// A shape attached to a body, with its material and collision filter. It keeps a world-space
	/// copy of its geometry and its bounding box, refreshed whenever its body has moved.
	/// </summary>
	public class Fixture
	{
		internal readonly int Id;
		internal AABB Aabb;
		internal Vector2[] WorldVertices;
		internal Vector2[] WorldNormals;
		internal Vector2 WorldCenter;
		private int _syncedPoseVersion = -1;

		internal Fixture(Body body, Shape shape, int id)
		{
			Body = body;
			Shape = shape;
			Id = id;
			Friction = Settings.DefaultFriction;
			CollisionCategories = Category.Cat1;
			CollidesWith = Category.All;
			var polygon = shape as PolygonShape;
			if (polygon != null)
			{
				WorldVertices = new Vector2[polygon.Vertices.Count];
				WorldNormals = new Vector2[polygon.Vertices.Count];
			}
		}

		public Body Body { get; private set; }

		public Shape Shape { get; private set; }

		/// <summary>A sensor reports contacts but is never pushed and pushes nothing.</summary>
		public bool IsSensor { get; set; }

		/// <summary>Coulomb friction coefficient; two fixtures combine as the geometric mean.</summary>
		public float Friction { get; set; }

		public Category CollisionCategories { get; set; }

		public Category CollidesWith { get; set; }

		/// <summary>Asked (own fixture, other fixture) before a contact with another fixture is made.</summary>
		public BeforeCollisionEventHandler BeforeCollision { get; set; }

		/// <summary>True when the world point lies inside or on the shape.</summary>
		public bool TestPoint(ref Vector2 worldPoint)
		{
			return Shape.TestPoint(Body.Xf.ApplyInverse(worldPoint));
		}

		/// <summary>Brings the world-space geometry and bounding box up to the body's pose.</summary>
		internal void Synchronize()
		{
			if (_syncedPoseVersion == Body.PoseVersion)
				return;
			_syncedPoseVersion = Body.PoseVersion;
			Transform xf = Body.Xf;

			var polygon = Shape as PolygonShape;
			if (polygon == null)
			{
				float radius = ((CircleShape)Shape).Radius;
				WorldCenter = xf.P;
				Aabb.Min = WorldCenter - new Vector2(radius);
				Aabb.Max = WorldCenter + new Vector2(radius);
				return;
			}

			Vector2 min = new Vector2(float.MaxValue);
			Vector2 max = new Vector2(float.MinValue);
			for (int i = 0; i < WorldVertices.Length; i++)
			{
				Vector2 v = xf.Apply(polygon.Vertices[i]);
				WorldVertices[i] = v;
				WorldNormals[i] = xf.Rotate(polygon.Normals[i]);
				min = Vector2.Min(min, v);
				max = Vector2.Max(max, v);
			}
			Aabb.Min = min;
			Aabb.Max = max;
		}
	}
}
