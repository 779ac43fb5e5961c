/*
 * Reward kinds, numbered from Money at 0 to Smile at 6.
 */
namespace ParkingMania.Services.GameContent
{
	public enum RewardType
	{
		Money,
		Ticket,
		MagGlass,
		Booster,
		Life,
		Car,
		Smile
	}
}
