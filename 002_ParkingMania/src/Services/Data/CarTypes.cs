/*
 * Alphabetical car colour and subtype enums; None is not the zero value, so the defaults are Black
 * and Bus.
 */
namespace ParkingMania.Services.Data
{
	public enum CarColor
	{
		Black,
		Blue,
		Brown,
		Green,
		None,
		Orange,
		Purple,
		Red,
		White,
		Yellow,
	}

	public enum CarSubType
	{
		Bus,
		Mini,
		None,
		Offroad,
		Racing,
		Truck,
	}
}
