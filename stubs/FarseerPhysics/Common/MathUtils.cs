// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common
{
	/// <summary>A rigid transform: rotate by an angle, then translate by P.</summary>
	internal struct Transform
	{
		public Vector2 P;
		public float Cos;
		public float Sin;

		public Transform(Vector2 position, float angle)
		{
			P = position;
			Cos = MathF.Cos(angle);
			Sin = MathF.Sin(angle);
		}

		public Vector2 Rotate(Vector2 v)
		{
			return new Vector2(Cos * v.X - Sin * v.Y, Sin * v.X + Cos * v.Y);
		}

		public Vector2 InverseRotate(Vector2 v)
		{
			return new Vector2(Cos * v.X + Sin * v.Y, -Sin * v.X + Cos * v.Y);
		}

		public Vector2 Apply(Vector2 local)
		{
			return P + Rotate(local);
		}

		public Vector2 ApplyInverse(Vector2 world)
		{
			return InverseRotate(world - P);
		}
	}

	internal static class MathUtils
	{
		/// <summary>The z component of the 3D cross product of two plane vectors.</summary>
		public static float Cross(Vector2 a, Vector2 b)
		{
			return a.X * b.Y - a.Y * b.X;
		}

		/// <summary>Angular velocity w (about z) crossed with r: the velocity of the point r.</summary>
		public static Vector2 Cross(float w, Vector2 r)
		{
			return new Vector2(-w * r.Y, w * r.X);
		}

		/// <summary>Distance from p to the line through a and b (to a when a and b coincide).</summary>
		public static float DistanceToLine(Vector2 p, Vector2 a, Vector2 b)
		{
			Vector2 ab = b - a;
			float length = ab.Length();
			if (length < 1e-12f)
				return (p - a).Length();
			return Math.Abs(Cross(ab, p - a)) / length;
		}
	}
}
