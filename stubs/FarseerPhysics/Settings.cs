// Stand-in for FarseerPhysics (not served by any registry): a small 2D rigid-body engine written from the game's calls.
using Microsoft.Xna.Framework;

namespace FarseerPhysics
{
	/// <summary>
	/// Global switches. The game sets them once at start-up; only the collision-category rule and
	/// the polygon size limit change behaviour here, the rest is stored.
	/// </summary>
	public static class Settings
	{
		/// <summary>
		/// Category rule: true means two fixtures collide when either one's CollidesWith accepts the
		/// other's category; false means both must accept each other.
		/// </summary>
		public static bool UseFPECollisionCategories = false;

		/// <summary>Stored only: this engine has no continuous collision.</summary>
		public static bool ContinuousPhysics = true;

		/// <summary>Solver passes per step; values below the engine's minimum (see World) are raised to it.</summary>
		public static int VelocityIterations = 8;
		public static int PositionIterations = 3;

		/// <summary>Stored only (no continuous collision).</summary>
		public static int TOIVelocityIterations = 8;
		public static int TOIPositionIterations = 20;

		/// <summary>Largest number of vertices in one convex piece made by Triangulate.</summary>
		public static int MaxPolygonVertices = 8;

		// Solver tuning, in metres and radians.
		/// <summary>Allowed overlap that the position correction leaves alone; also the contact margin.</summary>
		internal const float LinearSlop = 0.005f;
		internal const float Baumgarte = 0.2f;
		internal const float MaxLinearCorrection = 0.2f;
		internal const float MaxAngularCorrection = 8f * MathHelper.Pi / 180f;
		internal const int MinVelocityIterations = 8;
		internal const int MinPositionIterations = 3;
		internal const float DefaultFriction = 0.2f;
	}

	/// <summary>
	/// Converts between display units (pixels) and simulation units (metres). The game uses 20 px
	/// per metre, which is also the default here.
	/// </summary>
	public static class ConvertUnits
	{
		private static float _displayUnitsToSimUnitsRatio = 20f;
		private static float _simUnitsToDisplayUnitsRatio = 1f / 20f;

		public static void SetDisplayUnitToSimUnitRatio(float displayUnitsPerSimUnit)
		{
			_displayUnitsToSimUnitsRatio = displayUnitsPerSimUnit;
			_simUnitsToDisplayUnitsRatio = 1f / displayUnitsPerSimUnit;
		}

		/// <summary>Metres per pixel (0.05 at 20 px per metre).</summary>
		public static float PixelToBox
		{
			get { return _simUnitsToDisplayUnitsRatio; }
		}

		public static float ToSimUnits(float displayUnits)
		{
			return displayUnits * _simUnitsToDisplayUnitsRatio;
		}

		public static Vector2 ToSimUnits(Vector2 displayUnits)
		{
			return displayUnits * _simUnitsToDisplayUnitsRatio;
		}
	}
}
