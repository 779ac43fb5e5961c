/*
 * Sticker kinds: five class kinds plus Consumable and Random, and four consumable sticker kinds.
 */
namespace ParkingMania.Services.GameContent
{
	public enum ConsumableStickerType
	{
		FreeLives,
		Money,
		MagGlass,
		Ticket
	}

	public enum StickerType
	{
		Offroad,
		Sedan,
		Sport,
		Truck,
		Utility,
		Consumable,
		Random
	}
}
