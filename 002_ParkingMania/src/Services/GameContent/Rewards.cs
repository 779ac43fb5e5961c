/*
 * RewardBucks wraps a fixed bucks amount read through Amount, and Rewards keeps two shared
 * instances: 10 for a finished level and 5 for its Ad variant.
 */
namespace ParkingMania.Services.GameContent
{
	public class RewardBucks : IReward
	{
		private readonly int _amount;

		public int Amount
		{
			get { return _amount; }
		}

		public RewardBucks(int amount)
		{
			_amount = amount;
		}

		public void Give()
		{
		}
	}

	public static class Rewards
	{
		public static readonly RewardBucks RewardLevelFinished = new RewardBucks(10);
		public static readonly RewardBucks RewardLevelFinishedAd = new RewardBucks(5);
	}
}
