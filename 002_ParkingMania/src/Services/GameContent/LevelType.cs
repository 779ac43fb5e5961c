/*
 * Two level kinds; LOTD is 0, so default(LevelType) is LOTD, not Simple.
 */
namespace ParkingMania.Services.GameContent
{
	public enum LevelType
	{
		LOTD,
		Simple,
	}
}
