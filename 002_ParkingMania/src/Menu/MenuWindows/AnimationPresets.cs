/*
 * Builds animation sequences: scale pops that overshoot and settle, a two-step shake that moves
 * out and back, and a short punch scale.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Microsoft.Xna.Framework;

namespace ParkingMania.Menu.MenuWindows
{
	internal class AnimationPresets
	{
		#region ShowPresets

		/// <summary>
		/// These three sequences are single static instances, so every caller that starts one uses
		/// the same object.
		/// </summary>
		public static readonly AnimationSequence AnimShakeLeft = CreateShakeAnimation(new Vector2(5, 5));
		public static readonly AnimationSequence AnimShakeCenter = CreateShakeAnimation(new Vector2(0, 5));
		public static readonly AnimationSequence AnimShakeRight = CreateShakeAnimation(new Vector2(-5, 5));

		public static AnimationSequence CreateShowAnimation()
		{
			var time = TimeSpan.FromMilliseconds(70);
			var _1 = new ScaleTo(time, 1, AnimationType.Normal, null, InterpolationType.Smooth);
			var _1_02 = new ScaleTo(time, 1.02f, AnimationType.Normal, null, InterpolationType.Smooth);
			var _0_95 = new ScaleTo(time, 0.95f, AnimationType.Normal, null, InterpolationType.Smooth);
			var _1_06 = new ScaleTo(time, 1.06f, AnimationType.Normal, null, InterpolationType.Smooth);

			// Four 70 ms steps, 280 ms in all: 1.06, 0.95, 1.02, then back to 1.
			return new AnimationSequence(
				_1_06,
				_0_95,
				_1_02,
				_1
				);
		}

		public static AnimationSequence CreateNotifySignAnimation()
		{
			var time = TimeSpan.FromMilliseconds(70);
			var _1 = new ScaleTo(time, 1, AnimationType.Normal, null, InterpolationType.Smooth);
			var _1_12 = new ScaleTo(time, 1.12f, AnimationType.Normal, null, InterpolationType.Smooth);
			var _0_95 = new ScaleTo(time, 0.95f, AnimationType.Normal, null, InterpolationType.Smooth);
			var _1_3 = new ScaleTo(time, 1.3f, AnimationType.Normal, null, InterpolationType.Smooth);

			// Same shape with larger swings, 1.3 down to 0.95 then 1.12 and 1, for a stronger pop.
			return new AnimationSequence(
				_1_3,
				_0_95,
				_1_12,
				_1
				);
		}
		#endregion

		#region ActionsTemplates

		public static AnimationSequence CreateShakeAnimation(Vector2 shakeVector)
		{
			var action = new MoveBy(TimeSpan.FromMilliseconds(25), shakeVector);
			var actionBack = new MoveBy(TimeSpan.FromMilliseconds(50), -shakeVector);
			// Moves out in 25 ms and back in 50 ms; the two moves cancel, so the target ends where
			// it started.
			return new AnimationSequence(action, actionBack);
		}

		public static AnimationSequence CreatePunchAnimation(float startScale, float destScale)
		{
			var up = new ScaleTo(TimeSpan.FromMilliseconds(25), destScale);
			var back = new ScaleTo(TimeSpan.FromMilliseconds(25), startScale);
			// Goes to destScale and back to startScale in 25 ms each, 50 ms in all.
			return new AnimationSequence(up, back);
		}

		#endregion
	}
}
