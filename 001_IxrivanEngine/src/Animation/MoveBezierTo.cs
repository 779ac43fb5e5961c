/*
 * Moves a window's centre along a Bézier curve defined by the given control points. _Setup turns
 * the points into power-basis coefficients once, and each _AnimFunc call evaluates that polynomial
 * at val.
 */
using Microsoft.Xna.Framework;

using System;
using System.Collections.Generic;
using System.Linq;
using Ixrivan.Engine.Gui;

namespace Ixrivan.Engine.Animation
{
	public class MoveBezierTo : AnimationAction
	{
		private readonly List<Vector2> _points;
		private readonly List<Vector2> _interpolationVectors;

		public MoveBezierTo(TimeSpan duration, List<Vector2> points, Action postPlaybackAction = null, InterpolationType type = InterpolationType.Linear)
			: base(duration, AnimationType.Forward, postPlaybackAction, type)
		{
			_points = points;
			_interpolationVectors = new List<Vector2>();
		}


		/// <summary>
		/// Coefficient i is C(n, i) times the i-th finite difference of the points. With three
		/// points this gives P0, 2(P1 − P0) and P0 − 2P1 + P2.
		/// </summary>
		protected override void _Setup()
		{
			// Degree of the curve; scales the finite differences of the points when building the
			// polynomial coefficients.
			float powN = _points.Count - 1;

			_interpolationVectors.Clear();

			float degreeBinom = 1;
			for (int i = 1; i < _points.Count - 1; i++)
			{
				degreeBinom = degreeBinom * (powN - i + 1) / i;
				Vector2 Pn = Vector2.Zero;
				float binom = 1;
				for (int k = 0; k <= i; k++)
				{
					Pn += _points[k] * ((i - k) % 2 == 0 ? binom : -binom);
					binom = binom * (i - k) / (k + 1);
				}
				_interpolationVectors.Add(Pn * degreeBinom);
			}

			// The last coefficient is whatever makes the polynomial reach the last point at val 1,
			// so the curve ends exactly on that point.
			_interpolationVectors.Add(_points.Last() - _points.First() - _interpolationVectors.Aggregate(Vector2.Zero, (v1, v2) => v1 + v2));

			_interpolationVectors.Insert(0, _points.First());
		}

		protected override void _AnimFunc(float val)
		{
			Vector2 destinationPoint = Vector2.Zero;
			for (int i = 0; i < _interpolationVectors.Count; i++)
			{
				// At val 0 only the first coefficient, the first point, remains.
				destinationPoint += _interpolationVectors[i] * (float)Math.Pow(val, i);
			}
			// The points are centres, as in MoveTo and MoveBy.
			_target.SetPosition(destinationPoint, WindowHAlign.Center, WindowVAlign.Center);
		}
	}
}
