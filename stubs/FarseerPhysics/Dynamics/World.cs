// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using System.Collections.Generic;
using FarseerPhysics.Dynamics.Contacts;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics
{
	/// <summary>
	/// Owns the bodies, joints and contacts and advances them. Bodies and joints added or removed
	/// while a step runs (from event handlers) are queued and applied when the step ends, or by
	/// ProcessChanges.
	/// </summary>
	public class World
	{
		private readonly Vector2 _gravity;
		private readonly List<Body> _bodies = new List<Body>();
		private readonly List<RevoluteJoint> _joints = new List<RevoluteJoint>();
		private readonly List<Body> _bodiesToAdd = new List<Body>();
		private readonly List<Body> _bodiesToRemove = new List<Body>();
		private readonly List<RevoluteJoint> _jointsToAdd = new List<RevoluteJoint>();
		private readonly List<RevoluteJoint> _jointsToRemove = new List<RevoluteJoint>();
		private readonly List<ContactVelocityConstraint> _constraints = new List<ContactVelocityConstraint>();
		private readonly List<RevoluteJoint> _activeJoints = new List<RevoluteJoint>();
		private bool _isStepping;
		private int _nextFixtureId;

		public World(Vector2 gravity)
		{
			_gravity = gravity;
			ContactManager = new ContactManager(this);
		}

		public ContactManager ContactManager { get; private set; }

		internal List<Body> Bodies
		{
			get { return _bodies; }
		}

		internal int NextFixtureId()
		{
			return _nextFixtureId++;
		}

		internal void AddBody(Body body)
		{
			if (_isStepping)
				_bodiesToAdd.Add(body);
			else
				AddBodyNow(body);
		}

		private void AddBodyNow(Body body)
		{
			if (body.InWorld)
				return;
			body.InWorld = true;
			_bodies.Add(body);
		}

		/// <summary>Takes the body, its contacts and its joints out of the world. Enabled is left as it is; repeated calls do nothing.</summary>
		public void RemoveBody(Body body)
		{
			if (body == null || body.World != this)
				return;
			if (_isStepping)
			{
				if (!_bodiesToRemove.Contains(body))
					_bodiesToRemove.Add(body);
				return;
			}
			_bodiesToAdd.Remove(body);
			if (!body.InWorld)
				return;
			body.InWorld = false;
			_bodies.Remove(body);
			ContactManager.DestroyContactsOf(body);
			_joints.RemoveAll(j => j.BodyA == body || j.BodyB == body);
			_jointsToAdd.RemoveAll(j => j.BodyA == body || j.BodyB == body);
		}

		internal void AddJoint(RevoluteJoint joint)
		{
			if (_isStepping)
				_jointsToAdd.Add(joint);
			else if (!_joints.Contains(joint))
				_joints.Add(joint);
		}

		/// <summary>Repeated calls, or a joint already gone with its body, are fine.</summary>
		public void RemoveJoint(RevoluteJoint joint)
		{
			if (_isStepping)
			{
				if (!_jointsToRemove.Contains(joint))
					_jointsToRemove.Add(joint);
				return;
			}
			_jointsToAdd.Remove(joint);
			_joints.Remove(joint);
		}

		/// <summary>Applies the body and joint additions and removals queued during a step.</summary>
		public void ProcessChanges()
		{
			if (_isStepping)
				return;
			foreach (Body body in _bodiesToAdd)
				AddBodyNow(body);
			_bodiesToAdd.Clear();
			foreach (RevoluteJoint joint in _jointsToAdd)
				AddJoint(joint);
			_jointsToAdd.Clear();
			foreach (Body body in _bodiesToRemove)
				RemoveBody(body);
			_bodiesToRemove.Clear();
			foreach (RevoluteJoint joint in _jointsToRemove)
				RemoveJoint(joint);
			_jointsToRemove.Clear();
		}

		public void ClearForces()
		{
			foreach (Body body in _bodies)
			{
				body.Force = Vector2.Zero;
				body.Torque = 0f;
			}
		}

		/// <summary>Removes everything from the world.</summary>
		public void Clear()
		{
			ContactManager.Clear();
			foreach (Body body in _bodies)
				body.InWorld = false;
			_bodies.Clear();
			_joints.Clear();
			_bodiesToAdd.Clear();
			_bodiesToRemove.Clear();
			_jointsToAdd.Clear();
			_jointsToRemove.Clear();
		}

		/// <summary>
		/// Advances the world by dt seconds: contacts (and their BeginContact events), forces into
		/// velocities (semi-implicit Euler), the impulse solver, velocities into positions, position
		/// correction, then PostSolve events. Forces are kept until ClearForces.
		/// </summary>
		public void Step(float dt)
		{
			ProcessChanges();
			if (!(dt > 0f))
				return;
			_isStepping = true;
			try
			{
				ContactManager.Collide();
				IntegrateVelocities(dt);
				PrepareConstraints(dt);

				int velocityIterations = Math.Max(Settings.VelocityIterations, Settings.MinVelocityIterations);
				for (int i = 0; i < velocityIterations; i++)
				{
					foreach (RevoluteJoint joint in _activeJoints)
						joint.SolveVelocity();
					foreach (ContactVelocityConstraint constraint in _constraints)
						constraint.SolveVelocity();
				}
				foreach (ContactVelocityConstraint constraint in _constraints)
					constraint.StoreImpulses();

				IntegratePositions(dt);

				int positionIterations = Math.Max(Settings.PositionIterations, Settings.MinPositionIterations);
				for (int i = 0; i < positionIterations; i++)
				{
					foreach (RevoluteJoint joint in _activeJoints)
						joint.SolvePosition();
					foreach (ContactVelocityConstraint constraint in _constraints)
						constraint.SolvePosition();
				}

				List<Contact> contacts = ContactManager.Contacts;
				for (int i = 0; i < contacts.Count; i++)
				{
					Contact contact = contacts[i];
					if (!contact.Destroyed && IsSolid(contact))
						ContactManager.RaisePostSolve(contact);
				}
			}
			finally
			{
				_isStepping = false;
			}
			ProcessChanges();
		}

		private static bool IsSolid(Contact contact)
		{
			return contact.IsTouching && contact.Enabled && !contact.IsSensor
				&& (contact.FixtureA.Body.BodyType == BodyType.Dynamic || contact.FixtureB.Body.BodyType == BodyType.Dynamic);
		}

		private void IntegrateVelocities(float dt)
		{
			foreach (Body body in _bodies)
			{
				if (!body.Enabled || body.BodyType != BodyType.Dynamic)
					continue;
				body.LinVel += dt * (_gravity + body.InvMass * body.Force);
				body.AngVel += dt * body.InvI * body.Torque;
				body.LinVel *= 1f / (1f + dt * body.LinearDamping);
				body.AngVel *= 1f / (1f + dt * body.AngularDamping);
			}
		}

		private void PrepareConstraints(float dt)
		{
			_constraints.Clear();
			foreach (Contact contact in ContactManager.Contacts)
			{
				if (contact.Destroyed || !IsSolid(contact))
					continue;
				contact.Constraint.Prepare(contact, dt);
				_constraints.Add(contact.Constraint);
			}

			_activeJoints.Clear();
			foreach (RevoluteJoint joint in _joints)
			{
				if (!joint.BodyA.Enabled || !joint.BodyB.Enabled)
					continue;
				joint.PrepareVelocity(dt);
				_activeJoints.Add(joint);
			}
		}

		private void IntegratePositions(float dt)
		{
			foreach (Body body in _bodies)
			{
				if (!body.Enabled || body.BodyType == BodyType.Static)
					continue;
				if (body.LinVel == Vector2.Zero && body.AngVel == 0f)
					continue;
				body.Center += dt * body.LinVel;
				body.Angle += dt * body.AngVel;
				body.SynchronizeTransform();
			}
		}

		/// <summary>
		/// Casts the segment point1→point2 against every fixture of every enabled body, sensors
		/// included and filters ignored. Only entering hits count (a segment starting inside a shape
		/// does not hit it). For each hit the callback gets (fixture, point, normal, fraction) and
		/// answers: −1 to ignore this fixture, 0 to stop, or a positive fraction that becomes the
		/// segment's new end (its own fraction clips to this hit, 1 keeps the full length).
		/// </summary>
		public void RayCast(Func<Fixture, Vector2, Vector2, float, float> callback, Vector2 point1, Vector2 point2)
		{
			float maxFraction = 1f;
			for (int b = 0; b < _bodies.Count; b++)
			{
				Body body = _bodies[b];
				if (!body.Enabled)
					continue;
				Vector2 localP1 = body.Xf.ApplyInverse(point1);
				Vector2 localP2 = body.Xf.ApplyInverse(point2);
				for (int f = 0; f < body.FixtureList.Count; f++)
				{
					Fixture fixture = body.FixtureList[f];
					if (!fixture.Shape.RayCast(localP1, localP2, maxFraction, out float fraction, out Vector2 localNormal))
						continue;
					Vector2 point = point1 + fraction * (point2 - point1);
					float answer = callback(fixture, point, body.Xf.Rotate(localNormal), fraction);
					if (answer == 0f)
						return;
					if (answer > 0f)
						maxFraction = answer;
				}
			}
		}
	}
}
