// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
	/// <summary>A polygon outline: a list of points, counter-clockwise when its area is positive.</summary>
	public class Vertices : List<Vector2>
	{
		public Vertices()
		{
		}

		public Vertices(IList<Vector2> vertices) : base(vertices)
		{
		}

		/// <summary>Rotates every point about the origin.</summary>
		public void Rotate(float radians)
		{
			var xf = new Transform(Vector2.Zero, radians);
			for (int i = 0; i < Count; i++)
				this[i] = xf.Rotate(this[i]);
		}

		public void Translate(ref Vector2 offset)
		{
			for (int i = 0; i < Count; i++)
				this[i] += offset;
		}

		/// <summary>Signed area: positive for a counter-clockwise outline, negative for a clockwise one.</summary>
		public float GetArea()
		{
			if (Count < 3)
				return 0f;
			float twiceArea = 0f;
			for (int i = 0; i < Count; i++)
				twiceArea += MathUtils.Cross(this[i], this[(i + 1) % Count]);
			return twiceArea * 0.5f;
		}

		/// <summary>True when every corner turns the same way (straight corners are allowed).</summary>
		public bool IsConvex()
		{
			if (Count < 3)
				return false;
			int sign = 0;
			for (int i = 0; i < Count; i++)
			{
				Vector2 a = this[i];
				Vector2 b = this[(i + 1) % Count];
				Vector2 c = this[(i + 2) % Count];
				float turn = MathUtils.Cross(b - a, c - b);
				if (Math.Abs(turn) <= 1e-12f)
					continue;
				int s = turn > 0 ? 1 : -1;
				if (sign == 0)
					sign = s;
				else if (s != sign)
					return false;
			}
			return sign != 0;
		}
	}

	/// <summary>Two values indexed 0 and 1, held inline.</summary>
	public struct FixedArray2<T>
	{
		private T _value0;
		private T _value1;

		public T this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return _value0;
					case 1: return _value1;
					default: throw new IndexOutOfRangeException();
				}
			}
			set
			{
				switch (index)
				{
					case 0: _value0 = value; break;
					case 1: _value1 = value; break;
					default: throw new IndexOutOfRangeException();
				}
			}
		}
	}
}
