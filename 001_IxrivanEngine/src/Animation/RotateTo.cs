/*
 * Turns a window from the rotation it has at setup to DestinationRotation, in degrees, blending
 * linearly by val.
 */
using System;
using Microsoft.Xna.Framework;

namespace Ixrivan.Engine.Animation
{
	public class RotateTo : AnimationAction
	{
		private float _startRot;

		/// <summary>
		/// A public field read on every step, so a change takes effect on the next step.
		/// </summary>
		public float DestinationRotation;

		public RotateTo(TimeSpan duration, float destRot, AnimationType animType = AnimationType.Forward, Action postPlaybackAction = null,
			InterpolationType type = InterpolationType.Linear)
			:base(duration, animType, postPlaybackAction, type)
		{
			DestinationRotation = destRot;
		}

		protected override void _Setup()
		{
			_startRot = _target.RotationInDegrees;
		}

		protected override void _AnimFunc(float val)
		{
			_target.RotationInDegrees = MathHelper.Lerp(_startRot, DestinationRotation, val);
		}
	}
}
