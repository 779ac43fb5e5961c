/*
 * Fixed coin amounts for four coin packs, also gathered in an array in ascending order.
 */
namespace ParkingMania.Services.Store
{
	public class CoinPackMoney
	{
		public const int CoinPack1Money = 100000;
		public const int CoinPack2Money = 200000;
		public const int CoinPack3Money = 500000;
		public const int CoinPack4Money = 1000000;

		public static int[] PacksCount = new[] { CoinPack1Money, CoinPack2Money, CoinPack3Money, CoinPack4Money };
	}
}
