// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Dynamics.Joints
{
	/// <summary>
	/// Pins one point of BodyA to one point of BodyB, leaving the relative rotation free; with the
	/// limit enabled the joint angle (BodyA.Rotation − BodyB.Rotation) is kept within
	/// [LowerLimit, UpperLimit].
	/// </summary>
	public class RevoluteJoint
	{
		private readonly Vector2 _localAnchorA;
		private readonly Vector2 _localAnchorB;

		// Per-step solver state.
		private Vector2 _rA;
		private Vector2 _rB;
		private float _k11, _k12, _k22;
		private float _angularMass;
		private float _lowerGap;
		private float _upperGap;
		private float _lowerImpulse;
		private float _upperImpulse;
		private float _dt;

		/// <param name="anchor">The pin, in BodyB's local frame; BodyA's anchor is the same world point.</param>
		internal RevoluteJoint(Body bodyA, Body bodyB, Vector2 anchor)
		{
			BodyA = bodyA;
			BodyB = bodyB;
			_localAnchorB = anchor;
			_localAnchorA = bodyA.GetLocalPoint(bodyB.GetWorldPoint(anchor));
		}

		public Body BodyA { get; private set; }

		public Body BodyB { get; private set; }

		public float LowerLimit { get; set; }

		public float UpperLimit { get; set; }

		public bool LimitEnabled { get; set; }

		internal float JointAngle
		{
			get { return BodyA.Angle - BodyB.Angle; }
		}

		internal void PrepareVelocity(float dt)
		{
			_dt = dt;
			ComputeLeverArms();
			float invI = BodyA.InvI + BodyB.InvI;
			_angularMass = invI > 0f ? 1f / invI : 0f;
			_lowerGap = JointAngle - LowerLimit;
			_upperGap = UpperLimit - JointAngle;
			_lowerImpulse = 0f;
			_upperImpulse = 0f;
		}

		private void ComputeLeverArms()
		{
			_rA = BodyA.Xf.Apply(_localAnchorA) - BodyA.Center;
			_rB = BodyB.Xf.Apply(_localAnchorB) - BodyB.Center;
			float mA = BodyA.InvMass, mB = BodyB.InvMass, iA = BodyA.InvI, iB = BodyB.InvI;
			_k11 = mA + mB + iA * _rA.Y * _rA.Y + iB * _rB.Y * _rB.Y;
			_k12 = -iA * _rA.X * _rA.Y - iB * _rB.X * _rB.Y;
			_k22 = mA + mB + iA * _rA.X * _rA.X + iB * _rB.X * _rB.X;
		}

		/// <summary>Solves K·x = b for the 2×2 symmetric point-constraint matrix.</summary>
		private Vector2 SolveK(Vector2 b)
		{
			float det = _k11 * _k22 - _k12 * _k12;
			if (det == 0f)
				return Vector2.Zero;
			det = 1f / det;
			return new Vector2(det * (_k22 * b.X - _k12 * b.Y), det * (_k11 * b.Y - _k12 * b.X));
		}

		internal void SolveVelocity()
		{
			if (LimitEnabled && _angularMass > 0f)
			{
				// Each limit lets the angle close its remaining gap this step but not pass it.
				float lowerSpeed = BodyA.AngVel - BodyB.AngVel;
				float lower = Math.Max(_lowerImpulse - _angularMass * (lowerSpeed + Math.Max(_lowerGap, 0f) / _dt), 0f);
				ApplyAngularImpulse(lower - _lowerImpulse);
				_lowerImpulse = lower;

				float upperSpeed = BodyB.AngVel - BodyA.AngVel;
				float upper = Math.Max(_upperImpulse - _angularMass * (upperSpeed + Math.Max(_upperGap, 0f) / _dt), 0f);
				ApplyAngularImpulse(-(upper - _upperImpulse));
				_upperImpulse = upper;
			}

			Vector2 pointSpeed = BodyB.LinVel + MathUtils.Cross(BodyB.AngVel, _rB) - BodyA.LinVel - MathUtils.Cross(BodyA.AngVel, _rA);
			ApplyPointImpulse(SolveK(-pointSpeed));
		}

		/// <summary>Positive impulses open the joint angle (turn A forward, B back).</summary>
		private void ApplyAngularImpulse(float impulse)
		{
			BodyA.AngVel += BodyA.InvI * impulse;
			BodyB.AngVel -= BodyB.InvI * impulse;
		}

		private void ApplyPointImpulse(Vector2 impulse)
		{
			BodyA.LinVel -= BodyA.InvMass * impulse;
			BodyA.AngVel -= BodyA.InvI * MathUtils.Cross(_rA, impulse);
			BodyB.LinVel += BodyB.InvMass * impulse;
			BodyB.AngVel += BodyB.InvI * MathUtils.Cross(_rB, impulse);
		}

		/// <summary>Removes angle-limit violation, then pulls the two anchors back together.</summary>
		internal void SolvePosition()
		{
			float invI = BodyA.InvI + BodyB.InvI;
			if (LimitEnabled && invI > 0f)
			{
				float angle = JointAngle;
				float correction = 0f;
				if (angle < LowerLimit)
					correction = Math.Min(LowerLimit - angle, Settings.MaxAngularCorrection);
				else if (angle > UpperLimit)
					correction = -Math.Min(angle - UpperLimit, Settings.MaxAngularCorrection);
				if (correction != 0f)
				{
					float impulse = correction / invI;
					BodyA.MovePosition(Vector2.Zero, BodyA.InvI * impulse);
					BodyB.MovePosition(Vector2.Zero, -BodyB.InvI * impulse);
				}
			}

			ComputeLeverArms();
			Vector2 separation = BodyB.Center + _rB - BodyA.Center - _rA;
			Vector2 push = SolveK(-separation);
			BodyA.MovePosition(-BodyA.InvMass * push, -BodyA.InvI * MathUtils.Cross(_rA, push));
			BodyB.MovePosition(BodyB.InvMass * push, BodyB.InvI * MathUtils.Cross(_rB, push));
		}
	}
}
