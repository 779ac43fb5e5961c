// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using FarseerPhysics.Collision;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Contacts
{
	/// <summary>
	/// A pair of fixtures whose bounding boxes overlap. It lives until the boxes part (or a body is
	/// disabled or removed, or the filter no longer allows the pair); IsTouching says whether the
	/// shapes themselves touch.
	/// </summary>
	public class Contact
	{
		internal Manifold CurrentManifold;
		internal readonly ContactEdge EdgeA;
		internal readonly ContactEdge EdgeB;
		internal readonly long Key;
		/// <summary>False after a BeginContact or OnCollision handler vetoed the current touch.</summary>
		internal bool Enabled = true;
		internal bool Destroyed;
		internal readonly ContactVelocityConstraint Constraint = new ContactVelocityConstraint();

		internal Contact(Fixture fixtureA, Fixture fixtureB, long key)
		{
			FixtureA = fixtureA;
			FixtureB = fixtureB;
			Key = key;
			EdgeA = new ContactEdge(this, fixtureB.Body);
			EdgeB = new ContactEdge(this, fixtureA.Body);
		}

		public Fixture FixtureA { get; private set; }

		public Fixture FixtureB { get; private set; }

		/// <summary>The points found at the start of the last step, with that step's impulses.</summary>
		public Manifold Manifold
		{
			get { return CurrentManifold; }
		}

		public bool IsTouching { get; internal set; }

		internal bool IsSensor
		{
			get { return FixtureA.IsSensor || FixtureB.IsSensor; }
		}

		/// <summary>The normal (from A to B) and the contact points in world coordinates.</summary>
		public void GetWorldManifold(out Vector2 normal, out FixedArray2<Vector2> points)
		{
			normal = CurrentManifold.Normal;
			points = new FixedArray2<Vector2>();
			for (int i = 0; i < CurrentManifold.PointCount; i++)
				points[i] = CurrentManifold.Points[i].Position;
		}

		/// <summary>Recomputes the manifold at the bodies' current poses.</summary>
		internal void Evaluate()
		{
			Narrowphase.Collide(FixtureA, FixtureB, ref CurrentManifold);
			IsTouching = CurrentManifold.PointCount > 0;
		}
	}

	/// <summary>One entry of a body's contact list: the contact and the body on its other side.</summary>
	public class ContactEdge
	{
		internal ContactEdge Prev;

		internal ContactEdge(Contact contact, Body other)
		{
			Contact = contact;
			Other = other;
		}

		public Contact Contact { get; private set; }

		public Body Other { get; private set; }

		public ContactEdge Next { get; internal set; }
	}

	/// <summary>
	/// The solver's view of one touching solid contact for a step: lever arms, effective masses and
	/// accumulated impulses per point. Passed to PostSolve handlers; the impulses are also copied to
	/// the contact's Manifold points.
	/// </summary>
	public class ContactVelocityConstraint
	{
		private Contact _contact;
		private Body _bodyA;
		private Body _bodyB;
		private Vector2 _normal;
		private float _friction;
		private int _pointCount;
		private readonly Vector2[] _rA = new Vector2[2];
		private readonly Vector2[] _rB = new Vector2[2];
		private readonly float[] _normalMass = new float[2];
		private readonly float[] _tangentMass = new float[2];
		private readonly float[] _normalImpulse = new float[2];
		private readonly float[] _tangentImpulse = new float[2];
		private readonly float[] _targetSpeed = new float[2];

		internal void Prepare(Contact contact, float dt)
		{
			_contact = contact;
			_bodyA = contact.FixtureA.Body;
			_bodyB = contact.FixtureB.Body;
			Manifold manifold = contact.CurrentManifold;
			_normal = manifold.Normal;
			_friction = MathF.Sqrt(contact.FixtureA.Friction * contact.FixtureB.Friction);
			_pointCount = manifold.PointCount;
			Vector2 tangent = new Vector2(_normal.Y, -_normal.X);
			for (int i = 0; i < _pointCount; i++)
			{
				ManifoldPoint point = manifold.Points[i];
				_rA[i] = point.Position - _bodyA.Center;
				_rB[i] = point.Position - _bodyB.Center;
				_normalMass[i] = InverseOf(EffectiveInverseMass(_rA[i], _rB[i], _normal));
				_tangentMass[i] = InverseOf(EffectiveInverseMass(_rA[i], _rB[i], tangent));
				_normalImpulse[i] = 0f;
				_tangentImpulse[i] = 0f;
				// Points still apart by a small gap may close it this step but not go further
				// (restitution is zero, so touching points aim at zero approach speed).
				_targetSpeed[i] = -Math.Max(point.Separation, 0f) / dt;
			}
		}

		private float EffectiveInverseMass(Vector2 rA, Vector2 rB, Vector2 direction)
		{
			float crossA = MathUtils.Cross(rA, direction);
			float crossB = MathUtils.Cross(rB, direction);
			return _bodyA.InvMass + _bodyB.InvMass + _bodyA.InvI * crossA * crossA + _bodyB.InvI * crossB * crossB;
		}

		private static float InverseOf(float value)
		{
			return value > 0f ? 1f / value : 0f;
		}

		/// <summary>One sequential-impulse pass: Coulomb friction, then non-penetration.</summary>
		internal void SolveVelocity()
		{
			Vector2 tangent = new Vector2(_normal.Y, -_normal.X);
			for (int i = 0; i < _pointCount; i++)
			{
				float speed = Vector2.Dot(RelativeVelocity(i), tangent);
				float maxFriction = _friction * _normalImpulse[i];
				float accumulated = MathHelper.Clamp(_tangentImpulse[i] - _tangentMass[i] * speed, -maxFriction, maxFriction);
				ApplyImpulse(i, (accumulated - _tangentImpulse[i]) * tangent);
				_tangentImpulse[i] = accumulated;
			}
			for (int i = 0; i < _pointCount; i++)
			{
				float speed = Vector2.Dot(RelativeVelocity(i), _normal);
				float accumulated = Math.Max(_normalImpulse[i] - _normalMass[i] * (speed - _targetSpeed[i]), 0f);
				ApplyImpulse(i, (accumulated - _normalImpulse[i]) * _normal);
				_normalImpulse[i] = accumulated;
			}
		}

		private Vector2 RelativeVelocity(int i)
		{
			return _bodyB.LinVel + MathUtils.Cross(_bodyB.AngVel, _rB[i]) - _bodyA.LinVel - MathUtils.Cross(_bodyA.AngVel, _rA[i]);
		}

		/// <summary>Applies P to B and −P to A at the i-th point.</summary>
		private void ApplyImpulse(int i, Vector2 impulse)
		{
			_bodyA.LinVel -= _bodyA.InvMass * impulse;
			_bodyA.AngVel -= _bodyA.InvI * MathUtils.Cross(_rA[i], impulse);
			_bodyB.LinVel += _bodyB.InvMass * impulse;
			_bodyB.AngVel += _bodyB.InvI * MathUtils.Cross(_rB[i], impulse);
		}

		internal void StoreImpulses()
		{
			for (int i = 0; i < _pointCount; i++)
			{
				ManifoldPoint point = _contact.CurrentManifold.Points[i];
				point.NormalImpulse = _normalImpulse[i];
				point.TangentImpulse = _tangentImpulse[i];
				_contact.CurrentManifold.Points[i] = point;
			}
		}

		/// <summary>
		/// One position-correction pass: re-collides at the current poses and pushes the bodies
		/// apart along the normal by a fraction of the overlap beyond the allowed slop.
		/// </summary>
		internal void SolvePosition()
		{
			var manifold = new Manifold();
			Narrowphase.Collide(_contact.FixtureA, _contact.FixtureB, ref manifold);
			for (int i = 0; i < manifold.PointCount; i++)
			{
				ManifoldPoint point = manifold.Points[i];
				float correction = MathHelper.Clamp(Settings.Baumgarte * (point.Separation + Settings.LinearSlop), -Settings.MaxLinearCorrection, 0f);
				if (correction >= 0f)
					continue;
				Vector2 rA = point.Position - _bodyA.Center;
				Vector2 rB = point.Position - _bodyB.Center;
				float inverseMass = EffectiveInverseMass(rA, rB, manifold.Normal);
				if (inverseMass <= 0f)
					continue;
				Vector2 impulse = (-correction / inverseMass) * manifold.Normal;
				_bodyA.MovePosition(-_bodyA.InvMass * impulse, -_bodyA.InvI * MathUtils.Cross(rA, impulse));
				_bodyB.MovePosition(_bodyB.InvMass * impulse, _bodyB.InvI * MathUtils.Cross(rB, impulse));
			}
		}
	}
}
