using ParkingMania.Services.Store;

namespace ParkingMania.Services.GameContent
{
	/// <summary>
	/// A pack opened by buying InAppID. PackNum is the number shown to the player ("Level pack 2").
	/// </summary>
	public class LevelPackIAP : LevelPack
	{
		public ProductId InAppID { get; private set; }

		public int PackNum { get; private set; }

		public LevelPackIAP(string id, ProductId inAppId, int first, int last, bool isOpened, string badgeImageName, int packNum)
			: base(id, first, last, isOpened, badgeImageName)
		{
			InAppID = inAppId;
			PackNum = packNum;
		}
	}
}
