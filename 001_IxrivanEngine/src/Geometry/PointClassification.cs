namespace Ixrivan.Engine.Geometry
{
	/// <summary>
	/// Where a point lies relative to a shape.
	/// </summary>
	public enum PointClassification
	{
		// in/out
		In,

		Out,

		// lies on
		On
	}
}
