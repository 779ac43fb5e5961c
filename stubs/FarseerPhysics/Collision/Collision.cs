// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Collision
{
	/// <summary>One contact point of a manifold, with the impulse the solver pushed through it this step.</summary>
	public struct ManifoldPoint
	{
		/// <summary>Accumulated normal impulse of the last solve (N·s).</summary>
		public float NormalImpulse;
		internal float TangentImpulse;
		/// <summary>World position, midway between the two surfaces.</summary>
		internal Vector2 Position;
		/// <summary>Signed distance between the surfaces; negative when overlapping.</summary>
		internal float Separation;
	}

	/// <summary>Where two fixtures touch: up to two points and a world normal pointing from A to B.</summary>
	public struct Manifold
	{
		public int PointCount;
		public FixedArray2<ManifoldPoint> Points;
		internal Vector2 Normal;

		internal void AddPoint(Vector2 position, float separation)
		{
			Points[PointCount] = new ManifoldPoint { Position = position, Separation = separation };
			PointCount++;
		}
	}

	/// <summary>Axis-aligned box. Comparisons are written so that NaN bounds never overlap anything.</summary>
	internal struct AABB
	{
		public Vector2 Min;
		public Vector2 Max;

		public bool Overlaps(ref AABB other)
		{
			return Min.X <= other.Max.X && other.Min.X <= Max.X && Min.Y <= other.Max.Y && other.Min.Y <= Max.Y;
		}
	}

	/// <summary>
	/// Exact contact between two fixtures at their bodies' current poses, in world coordinates:
	/// separating axes with edge clipping for polygon pairs, closest features for circles. Points
	/// are kept while their separation is at most Settings.LinearSlop, so resting contacts stay
	/// touching.
	/// </summary>
	internal static class Narrowphase
	{
		private const float Margin = Settings.LinearSlop;

		public static void Collide(Fixture fixtureA, Fixture fixtureB, ref Manifold manifold)
		{
			manifold = new Manifold();
			fixtureA.Synchronize();
			fixtureB.Synchronize();
			var circleA = fixtureA.Shape as CircleShape;
			var circleB = fixtureB.Shape as CircleShape;
			if (circleA == null && circleB == null)
				PolygonPolygon(fixtureA, fixtureB, ref manifold);
			else if (circleA == null)
				PolygonCircle(fixtureA, fixtureB.WorldCenter, circleB.Radius, false, ref manifold);
			else if (circleB == null)
				PolygonCircle(fixtureB, fixtureA.WorldCenter, circleA.Radius, true, ref manifold);
			else
				CircleCircle(fixtureA.WorldCenter, circleA.Radius, fixtureB.WorldCenter, circleB.Radius, ref manifold);
		}

		/// <summary>The edge of polygon 1 along whose normal polygon 2 lies farthest out, and that distance.</summary>
		private static float MaxSeparation(Vector2[] vertices1, Vector2[] normals1, Vector2[] vertices2, out int edge)
		{
			float best = float.MinValue;
			edge = 0;
			for (int i = 0; i < vertices1.Length; i++)
			{
				float separation = float.MaxValue;
				for (int j = 0; j < vertices2.Length; j++)
					separation = Math.Min(separation, Vector2.Dot(normals1[i], vertices2[j] - vertices1[i]));
				if (separation > best)
				{
					best = separation;
					edge = i;
				}
			}
			return best;
		}

		private static void PolygonPolygon(Fixture fixtureA, Fixture fixtureB, ref Manifold manifold)
		{
			float separationA = MaxSeparation(fixtureA.WorldVertices, fixtureA.WorldNormals, fixtureB.WorldVertices, out int edgeA);
			if (!(separationA <= Margin))
				return;
			float separationB = MaxSeparation(fixtureB.WorldVertices, fixtureB.WorldNormals, fixtureA.WorldVertices, out int edgeB);
			if (!(separationB <= Margin))
				return;

			// The reference face is the axis of least overlap; A is preferred on near ties so the
			// choice does not flip between steps.
			bool flip = separationB > separationA + 0.1f * Settings.LinearSlop;
			Fixture reference = flip ? fixtureB : fixtureA;
			Fixture incident = flip ? fixtureA : fixtureB;
			int edge = flip ? edgeB : edgeA;

			Vector2[] refVertices = reference.WorldVertices;
			Vector2 normal = reference.WorldNormals[edge];
			Vector2 r1 = refVertices[edge];
			Vector2 r2 = refVertices[(edge + 1) % refVertices.Length];

			// The incident edge is the one facing most against the reference normal.
			Vector2[] incVertices = incident.WorldVertices;
			Vector2[] incNormals = incident.WorldNormals;
			int incEdge = 0;
			float minDot = float.MaxValue;
			for (int i = 0; i < incNormals.Length; i++)
			{
				float dot = Vector2.Dot(incNormals[i], normal);
				if (dot < minDot)
				{
					minDot = dot;
					incEdge = i;
				}
			}
			Vector2 i1 = incVertices[incEdge];
			Vector2 i2 = incVertices[(incEdge + 1) % incVertices.Length];

			// Clip the incident edge to the slab beside the reference edge.
			Vector2 tangent = r2 - r1;
			float length = tangent.Length();
			if (!(length > 0f))
				return;
			tangent /= length;
			if (!ClipSegment(ref i1, ref i2, -tangent, -Vector2.Dot(tangent, r1)))
				return;
			if (!ClipSegment(ref i1, ref i2, tangent, Vector2.Dot(tangent, r2)))
				return;

			manifold.Normal = flip ? -normal : normal;
			AddClippedPoint(ref manifold, i1, normal, r1);
			AddClippedPoint(ref manifold, i2, normal, r1);
		}

		private static void AddClippedPoint(ref Manifold manifold, Vector2 point, Vector2 normal, Vector2 facePoint)
		{
			float separation = Vector2.Dot(normal, point - facePoint);
			if (separation <= Margin)
				manifold.AddPoint(point - 0.5f * separation * normal, separation);
		}

		/// <summary>Keeps the part of segment p1-p2 where dot(n, p) ≤ offset; false when nothing is left.</summary>
		private static bool ClipSegment(ref Vector2 p1, ref Vector2 p2, Vector2 n, float offset)
		{
			float d1 = Vector2.Dot(n, p1) - offset;
			float d2 = Vector2.Dot(n, p2) - offset;
			if (d1 > 0f && d2 > 0f)
				return false;
			if (d1 > 0f)
				p1 += (p2 - p1) * (d1 / (d1 - d2));
			else if (d2 > 0f)
				p2 += (p1 - p2) * (d2 / (d2 - d1));
			return true;
		}

		private static void PolygonCircle(Fixture polygon, Vector2 center, float radius, bool polygonIsB, ref Manifold manifold)
		{
			Vector2[] vertices = polygon.WorldVertices;
			Vector2[] normals = polygon.WorldNormals;
			int face = 0;
			float faceSeparation = float.MinValue;
			for (int i = 0; i < vertices.Length; i++)
			{
				float s = Vector2.Dot(normals[i], center - vertices[i]);
				if (!(s <= radius + Margin))
					return;
				if (s > faceSeparation)
				{
					faceSeparation = s;
					face = i;
				}
			}

			Vector2 v1 = vertices[face];
			Vector2 v2 = vertices[(face + 1) % vertices.Length];
			Vector2 normal = normals[face];
			Vector2 surfacePoint = center - faceSeparation * normal;
			float separation = faceSeparation - radius;
			if (faceSeparation > 0f)
			{
				// Outside the polygon: beyond either end of the face the nearest feature is a corner.
				bool beforeV1 = Vector2.Dot(center - v1, v2 - v1) <= 0f;
				bool afterV2 = Vector2.Dot(center - v2, v1 - v2) <= 0f;
				if (beforeV1 || afterV2)
				{
					Vector2 corner = beforeV1 ? v1 : v2;
					Vector2 toCenter = center - corner;
					float distance = toCenter.Length();
					if (distance > radius + Margin)
						return;
					if (distance > 1e-9f)
						normal = toCenter / distance;
					surfacePoint = corner;
					separation = distance - radius;
				}
			}
			manifold.Normal = polygonIsB ? -normal : normal;
			manifold.AddPoint(0.5f * (surfacePoint + center - radius * normal), separation);
		}

		private static void CircleCircle(Vector2 centerA, float radiusA, Vector2 centerB, float radiusB, ref Manifold manifold)
		{
			Vector2 d = centerB - centerA;
			float distance = d.Length();
			if (!(distance <= radiusA + radiusB + Margin))
				return;
			Vector2 normal = distance > 1e-9f ? d / distance : Vector2.UnitX;
			float separation = distance - radiusA - radiusB;
			manifold.Normal = normal;
			manifold.AddPoint(centerA + (radiusA + 0.5f * separation) * normal, separation);
		}
	}
}
