// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Common.Decomposition
{
	/// <summary>
	/// The game names two algorithms. Both are served by the same routine here: any convex cover of
	/// an outline has the same union, which is all that collisions and TestPoint see.
	/// </summary>
	public enum TriangulationAlgorithm
	{
		Earclip,
		Bayazit
	}

	public static class Triangulate
	{
		/// <summary>
		/// Splits a simple polygon (either winding) into counter-clockwise convex pieces of positive
		/// area with at most Settings.MaxPolygonVertices vertices each. Points closer than
		/// <paramref name="tolerance"/> to their neighbour (a closing duplicate too) or to the line
		/// through their neighbours are dropped first. Degenerate pieces are always discarded, so
		/// <paramref name="discardAndFixInvalid"/> has no further effect.
		/// </summary>
		public static List<Vertices> ConvexPartition(Vertices vertices, TriangulationAlgorithm algorithm,
			bool discardAndFixInvalid = true, float tolerance = 0.001f)
		{
			List<Vector2> points = Clean(vertices, tolerance);
			if (points.Count < 3)
				return new List<Vertices>();
			if (new Vertices(points).GetArea() < 0)
				points.Reverse();

			List<Vertices> pieces = EarClip(points, tolerance);
			MergeIntoConvexPieces(pieces, Math.Max(3, Settings.MaxPolygonVertices), tolerance);
			return pieces;
		}

		private static List<Vector2> Clean(IList<Vector2> input, float tolerance)
		{
			float toleranceSquared = tolerance * tolerance;
			var points = new List<Vector2>(input.Count);
			foreach (Vector2 p in input)
			{
				if (points.Count == 0 || Vector2.DistanceSquared(points[points.Count - 1], p) > toleranceSquared)
					points.Add(p);
			}
			while (points.Count > 1 && Vector2.DistanceSquared(points[0], points[points.Count - 1]) <= toleranceSquared)
				points.RemoveAt(points.Count - 1);

			RemoveCollinear(points, tolerance);
			return points;
		}

		private static void RemoveCollinear(List<Vector2> points, float tolerance)
		{
			bool removed = true;
			while (removed && points.Count >= 3)
			{
				removed = false;
				for (int i = 0; i < points.Count && points.Count >= 3; i++)
				{
					Vector2 previous = points[(i + points.Count - 1) % points.Count];
					Vector2 next = points[(i + 1) % points.Count];
					if (MathUtils.DistanceToLine(points[i], previous, next) <= tolerance)
					{
						points.RemoveAt(i);
						removed = true;
						i--;
					}
				}
			}
		}

		/// <summary>Ear clipping of a counter-clockwise outline into counter-clockwise triangles.</summary>
		private static List<Vertices> EarClip(List<Vector2> points, float tolerance)
		{
			var triangles = new List<Vertices>();
			var remaining = new List<int>(points.Count);
			for (int i = 0; i < points.Count; i++)
				remaining.Add(i);

			while (remaining.Count > 3)
			{
				int ear = -1;
				for (int i = 0; i < remaining.Count && ear < 0; i++)
				{
					if (IsEar(points, remaining, i))
						ear = i;
				}
				// No ear means the outline crosses itself; clipping the sharpest convex corner still
				// ends the loop, and a backwards triangle it may make is discarded below.
				if (ear < 0)
					ear = SharpestCorner(points, remaining);

				AddTriangle(triangles, points, remaining, ear, tolerance);
				remaining.RemoveAt(ear);
			}
			AddTriangle(triangles, points, remaining, 1, tolerance);
			return triangles;
		}

		private static bool IsEar(List<Vector2> points, List<int> remaining, int i)
		{
			int n = remaining.Count;
			Vector2 a = points[remaining[(i + n - 1) % n]];
			Vector2 b = points[remaining[i]];
			Vector2 c = points[remaining[(i + 1) % n]];
			if (MathUtils.Cross(b - a, c - b) <= 0)
				return false;

			for (int k = 0; k < n; k++)
			{
				Vector2 p = points[remaining[k]];
				if (p == a || p == b || p == c)
					continue;
				if (MathUtils.Cross(b - a, p - a) >= 0 && MathUtils.Cross(c - b, p - b) >= 0 && MathUtils.Cross(a - c, p - c) >= 0)
					return false;
			}
			return true;
		}

		private static int SharpestCorner(List<Vector2> points, List<int> remaining)
		{
			int n = remaining.Count;
			int best = 0;
			float bestTurn = float.MinValue;
			for (int i = 0; i < n; i++)
			{
				Vector2 a = points[remaining[(i + n - 1) % n]];
				Vector2 b = points[remaining[i]];
				Vector2 c = points[remaining[(i + 1) % n]];
				float turn = MathUtils.Cross(b - a, c - b);
				if (turn > bestTurn)
				{
					bestTurn = turn;
					best = i;
				}
			}
			return best;
		}

		private static void AddTriangle(List<Vertices> triangles, List<Vector2> points, List<int> remaining, int i, float tolerance)
		{
			int n = remaining.Count;
			var triangle = new Vertices
			{
				points[remaining[(i + n - 1) % n]],
				points[remaining[i]],
				points[remaining[(i + 1) % n]]
			};
			if (triangle.GetArea() > tolerance * tolerance)
				triangles.Add(triangle);
		}

		/// <summary>
		/// Greedily joins pieces that share an edge while the union stays convex and within the
		/// vertex limit. The pieces come from one outline, so shared corners are bit-identical.
		/// </summary>
		private static void MergeIntoConvexPieces(List<Vertices> pieces, int maxVertices, float tolerance)
		{
			bool merged = true;
			while (merged)
			{
				merged = false;
				for (int i = 0; i < pieces.Count; i++)
				{
					for (int j = i + 1; j < pieces.Count; j++)
					{
						Vertices union = TryMerge(pieces[i], pieces[j], maxVertices, tolerance);
						if (union == null)
							continue;
						pieces[i] = union;
						pieces.RemoveAt(j);
						j = i;
						merged = true;
					}
				}
			}
		}

		private static Vertices TryMerge(Vertices p, Vertices q, int maxVertices, float tolerance)
		{
			for (int k = 0; k < p.Count; k++)
			{
				Vector2 a = p[k];
				Vector2 b = p[(k + 1) % p.Count];
				for (int m = 0; m < q.Count; m++)
				{
					if (q[m] != b || q[(m + 1) % q.Count] != a)
						continue;

					// p from b round to a, then q's corners strictly between a and b.
					var union = new List<Vector2>(p.Count + q.Count - 2);
					for (int t = 0; t < p.Count; t++)
						union.Add(p[(k + 1 + t) % p.Count]);
					for (int t = 0; t < q.Count - 2; t++)
						union.Add(q[(m + 2 + t) % q.Count]);

					RemoveCollinear(union, tolerance);
					if (union.Count > maxVertices)
						return null;
					for (int t = 0; t < union.Count; t++)
					{
						Vector2 u0 = union[t];
						Vector2 u1 = union[(t + 1) % union.Count];
						Vector2 u2 = union[(t + 2) % union.Count];
						if (MathUtils.Cross(u1 - u0, u2 - u1) <= 0)
							return null;
					}
					return new Vertices(union);
				}
			}
			return null;
		}
	}
}
