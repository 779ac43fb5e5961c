/*
 * Turns the number of remaining car lives into a star rating and decides whether a medal is
 * earned.
 */
using ParkingMania.Model;

namespace ParkingMania.States.Game
{
	public static class LevelFinishUtils
	{
		public static int GetParkingStarsCount(LevelModel levelModel, int carLivesCount)
		{
			int count = 3;
			if (carLivesCount < 5)
			{
				count = 2;
			}

			if (carLivesCount < 3)
			{
				count = 1;
			}
			// Shifts the 1–3 result up by two: 5 or more lives give 5, 3–4 give 4, fewer give 3.
			count += 2;
			return count;
		}

		public static bool IsMedalAwarded(LevelModel levelModel, int carLivesCount)
		{
			int starsCount = LevelFinishUtils.GetParkingStarsCount(levelModel, carLivesCount);
			return starsCount == 5 && levelModel.CoinsLeftCount == 0;
		}
	}
}
