namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// Any is last so it can stand for every other kind without disturbing their numeric values.
	/// </summary>
	public enum BoosterType
	{
		General,
		Offroad,
		Sedan,
		Sport,
		Truck,
		Utility,
		Any
	}

	public enum BigStickerSize
	{
		TwoPieces,
		FourPieces,
		EightPieces,
	}
}
