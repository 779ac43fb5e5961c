namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// A pack that is open from the start and cannot be closed.
	/// </summary>
	public class LevelPackAlwaysOpen : LevelPack
	{
		public LevelPackAlwaysOpen(string id, int first, int last)
			: base(id, first, last, true, null)
		{
		}

		public override bool IsOpened
		{
			get { return true; }
			set { }
		}
	}
}
