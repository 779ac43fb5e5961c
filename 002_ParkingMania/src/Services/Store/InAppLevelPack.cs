/*
 * Product that unlocks one purchasable level pack when bought.
 */
using static ParkingMania.Services.GameContent.GCS;

namespace ParkingMania.Services.Store
{
	public class InAppLevelPack : InApp
	{
		public int LevelPackNum { get; set; }

		public InAppLevelPack(ProductId id, string shopProductId, int levelPackNum) : base(id, shopProductId)
		{
			LevelPackNum = levelPackNum;
		}

		public override void PurchaseSuccessful()
		{
			// Pack numbers 1 to 3 each open their own fixed level pack slot; any other number
			// opens nothing, and restore or revoke change nothing.
			switch (LevelPackNum)
			{
				case 1:
					LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP1].IsOpened = true;
					break;
				case 2:
					LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP2].IsOpened = true;
					break;
				case 3:
					LevelPackService.LevelPacks[LevelPackService.LevelPackIndex_IAP3].IsOpened = true;
					break;
			}
		}

		public override void PurchaseRestored()
		{}

		public override void PurchaseRevoked()
		{}
	}
}
