// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System.Collections.Generic;
using FarseerPhysics.Collision.Shapes;
using FarseerPhysics.Common;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using Microsoft.Xna.Framework;

namespace FarseerPhysics.Factories
{
	public static class FixtureFactory
	{
		/// <summary>
		/// One polygon fixture per convex piece, all with the same density. The game never reads
		/// <paramref name="userData"/> back, so it is not kept.
		/// </summary>
		public static List<Fixture> AttachCompoundPolygon(List<Vertices> list, float density, Body body, object userData = null)
		{
			var fixtures = new List<Fixture>(list.Count);
			foreach (Vertices vertices in list)
				fixtures.Add(body.CreateFixture(new PolygonShape(vertices, density)));
			return fixtures;
		}
	}

	public static class JointFactory
	{
		/// <param name="anchor">The pin in bodyB's local frame.</param>
		public static RevoluteJoint CreateRevoluteJoint(World world, Body bodyA, Body bodyB, Vector2 anchor)
		{
			var joint = new RevoluteJoint(bodyA, bodyB, anchor);
			world.AddJoint(joint);
			return joint;
		}
	}
}
