/*
 * Renders Farseer's debug drawing of a physics world as its own 2D render scene, adding centers of
 * mass, contact points and normals, and polygon points. The projection comes from the shared
 * BasicRenderScene2D helper, and the view comes from this scene's own Camera node, so moving or
 * scaling Camera pans or zooms the overlay.
 */
using System;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Scenes;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerPhysics.DebugView;

namespace ParkingMania.Services.Physics
{
	public class DebugViewRenderScene : IRenderScene2D, IDisposable
	{
		public DebugViewRenderScene(World world, GraphicsDevice graphicsDevice)
		{
			Camera = new RenderNode2D();
			Camera.Scale = 1;

			BasicRenderScene2D.GetProjection(graphicsDevice, out _projection);

			_debugView = new DebugViewXNA(world);
			_debugView.AppendFlags(
				DebugViewFlags.CenterOfMass |
				DebugViewFlags.ContactPoints |
				DebugViewFlags.ContactNormals |
				DebugViewFlags.PolygonPoints);

			_debugView.LoadContent(graphicsDevice, ParkingManiaGame.Instance.Content, "fonts/font16");
		}

		public void Dispose()
		{
			_debugView.Dispose();
		}

		#region IRenderScene2D implementation
		public string Name
		{
			get { return "FarseerDebugView"; }
		}

		public RenderNode2D Camera
		{
			get; private set;
		}

		public int Order
		{
			get; set;
		}

		public void Render()
		{
			// Inverting the camera's world matrix turns world coordinates into camera space.
			var m = Camera.InverseWorldMatrix;
			_debugView.RenderDebugData(ref _projection, ref m);
		}
		#endregion

		private Matrix _projection;
		private DebugViewXNA _debugView;
	}
}
