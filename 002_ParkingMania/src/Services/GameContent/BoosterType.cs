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
		Any,
		// The power-up boosters kept by BoosterService. They follow Any so the sticker kinds keep
		// their values.
		MagGlass,
		GoldenCar,
		Repair,
		ExtraLives
	}

	public enum BigStickerSize
	{
		TwoPieces,
		FourPieces,
		EightPieces,
		/// <summary>
		/// The sticker book shows two-piece stickers two to a row.
		/// </summary>
		Double = TwoPieces,
	}
}
