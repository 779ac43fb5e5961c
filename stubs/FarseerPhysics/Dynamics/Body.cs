// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using System.Collections.Generic;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics.Contacts;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
	/// <summary>
	/// A rigid body. Its pose is the origin (Position) and angle (Rotation); LinearVelocity is the
	/// velocity of its centre of mass. Mass, centre and inertia follow from its fixtures' densities
	/// and are recomputed as each fixture is attached.
	/// </summary>
	public class Body
	{
		private readonly World _world;
		private BodyType _bodyType = BodyType.Static;
		private bool _enabled = true;
		private bool _isSensor;
		private Category _collisionCategories = Category.Cat1;
		private Category _collidesWith = Category.All;

		// Pose: origin transform, angle, and the world centre of mass.
		internal Transform Xf = new Transform(Vector2.Zero, 0f);
		internal float Angle;
		internal Vector2 Center;
		/// <summary>Bumped whenever the pose changes, so fixtures know to refresh their world geometry.</summary>
		internal int PoseVersion;

		internal Vector2 LinVel;
		internal float AngVel;
		internal Vector2 Force;
		internal float Torque;
		internal float InvMass;
		internal float InvI;
		private float _mass;
		private Vector2 _localCenter;

		/// <summary>Set while the body is in its world's body list.</summary>
		internal bool InWorld;

		public Body(World world)
		{
			_world = world;
			world.AddBody(this);
		}

		internal World World
		{
			get { return _world; }
		}

		public BodyType BodyType
		{
			get { return _bodyType; }
			set
			{
				_bodyType = value;
				if (value == BodyType.Static)
				{
					LinVel = Vector2.Zero;
					AngVel = 0f;
				}
				ResetMassData();
			}
		}

		/// <summary>A disabled body takes no part in the simulation; disabling it drops its contacts.</summary>
		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (!value)
					_world.ContactManager.DestroyContactsOf(this);
			}
		}

		/// <summary>Stored only: bodies never sleep here.</summary>
		public bool Awake { get; set; } = true;

		/// <summary>Stored only: bodies never sleep here.</summary>
		public bool SleepingAllowed { get; set; } = true;

		/// <summary>Sets IsSensor on every fixture attached so far.</summary>
		public bool IsSensor
		{
			get { return _isSensor; }
			set
			{
				_isSensor = value;
				foreach (Fixture fixture in FixtureList)
					fixture.IsSensor = value;
			}
		}

		/// <summary>Sets CollisionCategories on every fixture attached so far.</summary>
		public Category CollisionCategories
		{
			get { return _collisionCategories; }
			set
			{
				_collisionCategories = value;
				foreach (Fixture fixture in FixtureList)
					fixture.CollisionCategories = value;
			}
		}

		/// <summary>Sets CollidesWith on every fixture attached so far.</summary>
		public Category CollidesWith
		{
			get { return _collidesWith; }
			set
			{
				_collidesWith = value;
				foreach (Fixture fixture in FixtureList)
					fixture.CollidesWith = value;
			}
		}

		public float LinearDamping { get; set; }

		public float AngularDamping { get; set; }

		public object UserData { get; set; }

		/// <summary>The body origin in world coordinates (metres).</summary>
		public Vector2 Position
		{
			get { return Xf.P; }
		}

		/// <summary>Angle in radians, accumulated without wrapping.</summary>
		public float Rotation
		{
			get { return Angle; }
		}

		public Vector2 LinearVelocity
		{
			get { return LinVel; }
			set
			{
				if (_bodyType != BodyType.Static)
					LinVel = value;
			}
		}

		public float AngularVelocity
		{
			get { return AngVel; }
		}

		/// <summary>Zero for static and kinematic bodies.</summary>
		public float Mass
		{
			get { return _mass; }
		}

		/// <summary>Centre of mass in the body's frame.</summary>
		public Vector2 LocalCenter
		{
			get { return _localCenter; }
		}

		public List<Fixture> FixtureList { get; } = new List<Fixture>();

		/// <summary>First edge of the list of this body's contacts (touching or merely near).</summary>
		public ContactEdge ContactList { get; internal set; }

		/// <summary>Raised (own fixture, other fixture, contact) when one of this body's fixtures starts touching another.</summary>
		public event OnCollisionEventHandler OnCollision;

		public Fixture CreateFixture(Shape shape)
		{
			var fixture = new Fixture(this, shape, _world.NextFixtureId());
			FixtureList.Add(fixture);
			ResetMassData();
			return fixture;
		}

		/// <summary>Moves the body; contacts catch up at the next step.</summary>
		public void SetTransform(Vector2 position, float rotation)
		{
			SetTransformIgnoreContacts(ref position, rotation);
		}

		/// <summary>Same as SetTransform: contacts are only ever updated inside World.Step.</summary>
		public void SetTransformIgnoreContacts(ref Vector2 position, float angle)
		{
			Angle = angle;
			Xf = new Transform(position, angle);
			Center = Xf.Apply(_localCenter);
			PoseVersion++;
		}

		/// <summary>Stops the body and clears its pending force and torque.</summary>
		public void ResetDynamics()
		{
			LinVel = Vector2.Zero;
			AngVel = 0f;
			Force = Vector2.Zero;
			Torque = 0f;
		}

		public Vector2 GetWorldPoint(Vector2 localPoint)
		{
			return Xf.Apply(localPoint);
		}

		public Vector2 GetWorldVector(Vector2 localVector)
		{
			return Xf.Rotate(localVector);
		}

		public Vector2 GetLocalPoint(Vector2 worldPoint)
		{
			return Xf.ApplyInverse(worldPoint);
		}

		/// <summary>Velocity of the body point given in body coordinates: v + ω × (p − centre).</summary>
		public Vector2 GetLinearVelocityFromLocalPoint(Vector2 localPoint)
		{
			return LinVel + MathUtils.Cross(AngVel, Xf.Apply(localPoint) - Center);
		}

		/// <summary>Changes the velocity at once, acting at the centre of mass.</summary>
		public void ApplyLinearImpulse(Vector2 impulse)
		{
			if (_bodyType == BodyType.Dynamic)
				LinVel += InvMass * impulse;
		}

		/// <summary>Adds a force at a world point to this step's accumulated force and torque.</summary>
		public void ApplyForce(Vector2 force, Vector2 point)
		{
			if (_bodyType != BodyType.Dynamic)
				return;
			Force += force;
			Torque += MathUtils.Cross(point - Center, force);
		}

		/// <summary>Shifts the centre of mass and the angle (position correction), keeping the pose consistent.</summary>
		internal void MovePosition(Vector2 centerDelta, float angleDelta)
		{
			if (InvMass == 0f && InvI == 0f)
				return;
			Center += centerDelta;
			Angle += angleDelta;
			SynchronizeTransform();
		}

		/// <summary>Derives the origin transform from the centre of mass and the angle.</summary>
		internal void SynchronizeTransform()
		{
			Xf = new Transform(Vector2.Zero, Angle);
			Xf.P = Center - Xf.Rotate(_localCenter);
			PoseVersion++;
		}

		internal bool RaiseOnCollision(Fixture own, Fixture other, Contact contact)
		{
			bool enabled = true;
			if (OnCollision != null)
			{
				foreach (OnCollisionEventHandler handler in OnCollision.GetInvocationList())
					enabled &= handler(own, other, contact);
			}
			return enabled;
		}

		/// <summary>
		/// Mass = Σ density × area; the centre of mass is the mass-weighted centroid; the inertia is
		/// taken about that centre. A dynamic body without mass gets mass 1 and does not rotate.
		/// </summary>
		private void ResetMassData()
		{
			float mass = 0f;
			Vector2 moment = Vector2.Zero;
			float inertiaAboutOrigin = 0f;
			foreach (Fixture fixture in FixtureList)
			{
				Shape shape = fixture.Shape;
				float m = shape.Mass;
				mass += m;
				moment += m * shape.Centroid;
				inertiaAboutOrigin += shape.Density * shape.AreaInertia + m * shape.Centroid.LengthSquared();
			}

			Vector2 oldCenter = Center;
			_localCenter = mass > 0f ? moment / mass : Vector2.Zero;
			float inertia = mass > 0f ? inertiaAboutOrigin - mass * _localCenter.LengthSquared() : 0f;
			Center = Xf.Apply(_localCenter);
			// The velocity stays that of the same material point when the centre moves.
			LinVel += MathUtils.Cross(AngVel, Center - oldCenter);

			if (_bodyType != BodyType.Dynamic)
			{
				_mass = 0f;
				InvMass = 0f;
				InvI = 0f;
				return;
			}
			_mass = mass > 0f ? mass : 1f;
			InvMass = 1f / _mass;
			InvI = inertia > 0f ? 1f / inertia : 0f;
		}
	}
}
