// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using FarseerPhysics.Common;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision.Shapes
{
	/// <summary>
	/// A fixture's geometry in its body's local frame, with its density and its area properties
	/// (mass = density × area).
	/// </summary>
	public abstract class Shape
	{
		internal readonly float Density;
		internal float Area;
		/// <summary>Area centroid, body-local.</summary>
		internal Vector2 Centroid;
		/// <summary>Polar second moment of area about the centroid (inertia per unit density).</summary>
		internal float AreaInertia;

		protected Shape(float density)
		{
			Density = density;
		}

		internal float Mass
		{
			get { return Density * Area; }
		}

		internal abstract bool TestPoint(Vector2 localPoint);

		/// <summary>
		/// Segment p1→p2 (local) against the shape. Reports only a hit where the segment enters the
		/// shape at a fraction no larger than maxFraction; a start inside the shape is no hit.
		/// </summary>
		internal abstract bool RayCast(Vector2 p1, Vector2 p2, float maxFraction, out float fraction, out Vector2 normal);
	}

	/// <summary>A convex polygon; its vertices are kept counter-clockwise.</summary>
	public class PolygonShape : Shape
	{
		public PolygonShape(Vertices vertices, float density) : base(density)
		{
			Vertices = new Vertices(vertices);
			if (Vertices.GetArea() < 0)
				Vertices.Reverse();

			int n = Vertices.Count;
			Normals = new Vector2[n];
			for (int i = 0; i < n; i++)
			{
				Vector2 edge = Vertices[(i + 1) % n] - Vertices[i];
				Normals[i] = Vector2.Normalize(new Vector2(edge.Y, -edge.X));
			}
			ComputeAreaProperties();
		}

		/// <summary>Body-local corners, counter-clockwise.</summary>
		public Vertices Vertices { get; private set; }

		/// <summary>Outward unit normal of the edge from vertex i to vertex i+1.</summary>
		internal readonly Vector2[] Normals;

		private void ComputeAreaProperties()
		{
			// Triangle fan from the first corner; each triangle (s, s+e1, s+e2) adds its area, its
			// first moment and its polar moment about s.
			Vector2 s = Vertices[0];
			float area = 0f;
			Vector2 firstMoment = Vector2.Zero;
			float polar = 0f;
			for (int i = 1; i + 1 < Vertices.Count; i++)
			{
				Vector2 e1 = Vertices[i] - s;
				Vector2 e2 = Vertices[i + 1] - s;
				float twiceArea = MathUtils.Cross(e1, e2);
				area += 0.5f * twiceArea;
				firstMoment += (0.5f * twiceArea / 3f) * (e1 + e2);
				polar += twiceArea / 12f * (Vector2.Dot(e1, e1) + Vector2.Dot(e1, e2) + Vector2.Dot(e2, e2));
			}
			Area = area;
			if (area <= 0f)
			{
				Centroid = s;
				AreaInertia = 0f;
				return;
			}
			Vector2 centroidFromS = firstMoment / area;
			Centroid = s + centroidFromS;
			AreaInertia = polar - area * centroidFromS.LengthSquared();
		}

		internal override bool TestPoint(Vector2 localPoint)
		{
			for (int i = 0; i < Vertices.Count; i++)
			{
				if (Vector2.Dot(Normals[i], localPoint - Vertices[i]) > 0f)
					return false;
			}
			return true;
		}

		internal override bool RayCast(Vector2 p1, Vector2 p2, float maxFraction, out float fraction, out Vector2 normal)
		{
			fraction = 0f;
			normal = Vector2.Zero;
			// Clip the segment's parameter range [lower, upper] against every edge's half-plane.
			Vector2 d = p2 - p1;
			float lower = 0f;
			float upper = maxFraction;
			int enteringEdge = -1;
			for (int i = 0; i < Vertices.Count; i++)
			{
				float numerator = Vector2.Dot(Normals[i], Vertices[i] - p1);
				float denominator = Vector2.Dot(Normals[i], d);
				if (denominator == 0f)
				{
					if (numerator < 0f)
						return false;
				}
				else if (denominator < 0f && numerator < lower * denominator)
				{
					lower = numerator / denominator;
					enteringEdge = i;
				}
				else if (denominator > 0f && numerator < upper * denominator)
				{
					upper = numerator / denominator;
				}
				if (upper < lower)
					return false;
			}
			if (enteringEdge < 0)
				return false;
			fraction = lower;
			normal = Normals[enteringEdge];
			return true;
		}
	}

	/// <summary>A circle centred on its body's origin.</summary>
	public class CircleShape : Shape
	{
		internal readonly float Radius;

		public CircleShape(float radius, float density) : base(density)
		{
			Radius = radius;
			Area = MathHelper.Pi * radius * radius;
			Centroid = Vector2.Zero;
			AreaInertia = 0.5f * Area * radius * radius;
		}

		internal override bool TestPoint(Vector2 localPoint)
		{
			return localPoint.LengthSquared() <= Radius * Radius;
		}

		internal override bool RayCast(Vector2 p1, Vector2 p2, float maxFraction, out float fraction, out Vector2 normal)
		{
			fraction = 0f;
			normal = Vector2.Zero;
			// Solve |p1 + t d| = r for the entering root t.
			float b = p1.LengthSquared() - Radius * Radius;
			if (b <= 0f)
				return false;
			Vector2 d = p2 - p1;
			float c = Vector2.Dot(p1, d);
			float rr = d.LengthSquared();
			float sigma = c * c - rr * b;
			if (sigma < 0f || rr < 1e-12f)
				return false;
			float t = -(c + MathF.Sqrt(sigma));
			if (t < 0f || t > maxFraction * rr)
				return false;
			fraction = t / rr;
			normal = Vector2.Normalize(p1 + fraction * d);
			return true;
		}
	}
}
