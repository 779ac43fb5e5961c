/*
 * Wraps a zero-gravity Farseer physics world in a game component and exposes it through the static
 * Instance. Initialize must run before any body, joint or ray-cast call, because it sets the
 * global Farseer settings and creates the world. Each Update calls PreUpdate on every registered
 * part, steps and settles the world, then calls PostUpdate on every part. An optional debug render
 * scene draws the current world and is rebuilt whenever the world is replaced.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using FarseerPhysics;
using FarseerPhysics.Common;
using FarseerPhysics.Common.Decomposition;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Factories;
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Services.Render2D.Scenes;
using Category = FarseerPhysics.Dynamics.Category;

namespace ParkingMania.Services.Physics
{
	public class PhysicsService : GameComponent
	{
		/// <summary>
		/// The two ratios are reciprocals: 100 pixels times 0.05 gives 5 meters, and 5 meters times
		/// 20 gives 100 pixels.
		/// </summary>
		public const float PixelToMeterRatio = 0.05f;
		public const float MeterToPixelRatio = 20f;

		/// <summary>
		/// Each constant is a distinct Farseer category bit. Fixtures are filtered by these bits
		/// because Initialize turns on UseFPECollisionCategories.
		/// </summary>
		public const Category CategoryPlayerCar = Category.Cat8;
		public const Category CategoryStaticCar = Category.Cat9;
		public const Category CategoryAiCar = Category.Cat10;
		public const Category CategoryBounds = Category.Cat11;
		public const Category CategoryObjective = Category.Cat12;
		public const Category CategoryBonus = Category.Cat13;
		public const Category CategorySvetofor = Category.Cat14;
		public const Category CategoryAiCarSensor = Category.Cat15;

		#region Properties

		public static PhysicsService Instance
		{
			get;
			private set;
		}

		#endregion

		private World _world;
		private DebugViewRenderScene _debugScene;
		private bool _isDebugViewEnabled;
		private readonly List<PhysicsPartBase> _parts = new List<PhysicsPartBase>();
		/// <summary>
		/// True only from the start of the world step to the end of ClearForces in Update.
		/// </summary>
		private bool _isInWorldStep;

		public PhysicsService(Game game)
			: base(game)
		{
			Enabled = false;
			Instance = this;
		}

		public override void Initialize()
		{
			// Passing MeterToPixelRatio to ConvertUnits keeps its conversions in line with the
			// constants above. One solver iteration per phase and no continuous physics lower the
			// cost of each step at the expense of precision.
			ConvertUnits.SetDisplayUnitToSimUnitRatio(MeterToPixelRatio);
			Settings.UseFPECollisionCategories = true;
			Settings.ContinuousPhysics = false;
			Settings.PositionIterations = 1;
			Settings.VelocityIterations = 1;
			Settings.TOIPositionIterations = 1;
			Settings.TOIVelocityIterations = 1;
			
			_CreateWorld();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_DestroyDebugView();
				Instance = null;
			}
			base.Dispose(disposing);
		}

		public bool IsDebugViewEnabled
		{
			get { return _isDebugViewEnabled; }
			set
			{
				if (value == _isDebugViewEnabled)
					return;

				_isDebugViewEnabled = value;
				if (value)
					_CreateDebugView();
				else
					_DestroyDebugView();
			}
		}

		private void _CreateWorld()
		{
			_world = new World(Vector2.Zero);
			if (_isDebugViewEnabled)
				_CreateDebugView();
		}

		private void _CreateDebugView()
		{
			if(_debugScene != null)
				return;
			// The scene is bound to the current world, which is why WorldClear destroys it before
			// it replaces the world.
			_debugScene = new DebugViewRenderScene(_world, ParkingManiaGame.Instance.GraphicsDevice);
			_debugScene.Camera.Scale = PlatformPreferences.ScreenScale * PixelToMeterRatio;
			_debugScene.Order = 3;
			GE.RenderService.AddScene(_debugScene);
		}

		private void _DestroyDebugView()
		{
			if(_debugScene != null)
			{
				if(GE.RenderService != null)
					GE.RenderService.RemoveScene(_debugScene);
				_debugScene.Dispose();
				_debugScene = null;
			}
		}

		public void SetCameraPosition(Vector2 position)
		{
			if (_debugScene != null)
				_debugScene.Camera.Position = position * PixelToMeterRatio;
		}

		public ContactManager WorldContactManager
		{
			get { return _world.ContactManager; }
		}

		public override void Update(GameTime gameTime)
		{
			// prepare physics parts
			foreach (var physicsPart in _parts)
				physicsPart.PreUpdate(gameTime);
			_isInWorldStep = true;
			// Forces that parts apply in PreUpdate act during this step. ClearForces then discards
			// them so they do not carry into the next frame. PostUpdate runs afterwards so parts
			// read the simulated results.
			_world.Step((float) gameTime.ElapsedGameTime.TotalSeconds);
			_world.ProcessChanges();
			_world.ClearForces();
			_isInWorldStep = false;

			// update data in physics parts
			foreach (var physicsPart in _parts)
				physicsPart.PostUpdate();
		}

		public void WorldClear()
		{
			_DestroyDebugView();
			_world.Clear();
			// Builds a new empty world and, if the debug view is on, a new scene for it. The
			// registered parts stay in the list.
			_CreateWorld();
		}

		public void Add(PhysicsPartBase physicsPart)
		{
			_parts.Add(physicsPart);
		}

		public void Remove(PhysicsPartBase physicsPart)
		{
			_parts.Remove(physicsPart);
		}

		public Body CreateBody(BodyType bodyType)
		{
			return new Body(_world) {BodyType = bodyType};
		}

		public void RemoveBody(Body body)
		{
			_world.RemoveBody(body);
		}

		public void SetBodyEnabled(Body body, bool value)
		{
			body.Enabled = value;
		}

		public void RemoveJoint(RevoluteJoint joint)
		{
			_world.RemoveJoint(joint);
		}

		public RevoluteJoint CreateRevoluteJoint(Body bodyA, Body bodyB, Vector2 anchor)
		{
			return JointFactory.CreateRevoluteJoint(_world, bodyA, bodyB, anchor);
		}

		public void WorldRayCast(Func<Fixture, Vector2, Vector2, float, float> callback, Vector2 point1, Vector2 point2)
		{
			_world.RayCast(callback, point1, point2);
		}

		public static List<Fixture> AttachSolidPie(float density, float radians, int sides, float radius, Vector2 position, float angle, Body body)
		{
			Vertices arc = CreateArc(radians, sides, radius);
			// CreateArc spans the angles from 0 to radians. Rotating by (π - radians)/2 centres
			// the arc on +Y, so π/2 becomes π/4..3π/4, and angle turns it further. The origin
			// becomes the apex, and the first point is appended again to close the outline before
			// ear-clipping.
			arc.Rotate((MathHelper.Pi - radians) / 2 + angle);
			arc.Add(Vector2.Zero);
			arc.Translate(ref position);
			arc.Add(arc[0]);

			List<Vertices> triangles = Triangulate.ConvexPartition(arc, TriangulationAlgorithm.Earclip, true);
			return FixtureFactory.AttachCompoundPolygon(triangles, density, body, new { IsProtecting = false });
		}

		/// <summary>
		/// Returns sides + 1 points, running from the angle radians down to 0. For radians π/2 and
		/// 2 sides the angles are π/2, π/4 and 0.
		/// </summary>
		public static Vertices CreateArc(float radians, int sides, float radius)
		{
			var vertices = new Vertices();
			float stepSize = radians / sides;

			for (int i = sides; i >= 0; i--)
				vertices.Add(new Vector2(radius * (float)Math.Cos(stepSize * i), radius * (float)Math.Sin(stepSize * i)));

			return vertices;
		}
	}
}
