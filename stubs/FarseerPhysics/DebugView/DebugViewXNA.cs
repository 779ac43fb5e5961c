// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using System;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace FarseerPhysics.DebugView
{
	[Flags]
	public enum DebugViewFlags
	{
		CenterOfMass = 1 << 0,
		ContactPoints = 1 << 1,
		ContactNormals = 1 << 2,
		PolygonPoints = 1 << 3
	}

	/// <summary>The physics debug overlay (reached only from the debug menu). Plain: it draws nothing.</summary>
	public class DebugViewXNA : IDisposable
	{
		public DebugViewXNA(World world)
		{
		}

		public void AppendFlags(DebugViewFlags flags)
		{
		}

		public void LoadContent(GraphicsDevice device, ContentManager content, string fontName)
		{
		}

		public void RenderDebugData(ref Matrix projection, ref Matrix view)
		{
		}

		public void Dispose()
		{
		}
	}
}
