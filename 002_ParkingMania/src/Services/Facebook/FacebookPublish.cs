/*
 * Builds Facebook object addresses for achievements, ranks, levels, level packs, the golden car
 * and challenges, and passes them to FacebookService to publish as achievements, scores or graph
 * actions. All achievement addresses come from GetAchievementUrl, so publish and unpublish calls
 * for the same achievement use identical strings.
 */
using ParkingMania.Services.GameContent;
using System;
using System.Collections.Generic;
using System.Text;

namespace ParkingMania.Services.Facebook
{
	internal class FacebookPublish
	{
		public static string GetAchievementUrl(Achievement ach)
		{
			// Spaces become '+' in the name, title and result; no other characters are encoded.
			string name = ach.Name.Replace(' ', '+');
			string title = ach.Title.Replace(' ', '+');
			string result = ach.Result.Replace(' ', '+');
			return new StringBuilder().Append("http://parkingmania.example/fb/achs/achs.php?name=" + name).Append("&title=" + title).Append("&description=" + result).ToString();
		}

		public static void PublishAchievement(Achievement ach)
		{
			FacebookService.Instance.PublishAchievement(FacebookPublish.GetAchievementUrl(ach));
		}

		public static void PublishUnlockedAchievements()
		{
			List<string> list = new List<string>();
			foreach (Achievement current in GCS.AchievementService.Achievements)
			{
				if (current.IsUnlocked)
				{
					list.Add(FacebookPublish.GetAchievementUrl(current));
				}
			}
			// FacebookService is not called when no achievement is unlocked.
			if (list.Count != 0)
			{
				FacebookService.Instance.PublishAchievements(list);
			}
		}

		public static void PublishAllAchievements()
		{
			List<string> list = new List<string>();
			foreach (Achievement current in GCS.AchievementService.Achievements)
			{
				list.Add(FacebookPublish.GetAchievementUrl(current));
			}
			if (list.Count != 0)
			{
				FacebookService.Instance.PublishAchievements(list);
			}
		}

		public static void UnpublishAchievement(Achievement ach)
		{
			FacebookService.Instance.UnpublishAchievement(FacebookPublish.GetAchievementUrl(ach));
		}

		public static void UnpublishAllAchievements()
		{
			foreach (Achievement current in GCS.AchievementService.Achievements)
			{
				// Sends one unpublish call per achievement, whether or not it is unlocked.
				FacebookService.Instance.UnpublishAchievement(FacebookPublish.GetAchievementUrl(current));
			}
		}

		public static void PublishRank(Rank rank)
		{
			// The rank number is appended to the rank object address as its number parameter.
			FacebookService.Instance.PublishGraphAction("me/torralioparkingmania:earn", "rank", "http://parkingmania.example/fb/ranks/ranks.php?number=" + rank.RankNum);
		}

		public static void PublishScore(int score)
		{
			FacebookService.Instance.PublishScore(score);
		}

		public static void PublishLevelCompleted(int levelNum, bool withMedal)
		{
			// withMedal picks both the action and the medal flag. For example, level 12 with a
			// medal yields the medal action and "number=12&medal=1".
			string pathPart = withMedal ? "me/torralioparkingmania:earn_medal" : "me/torralioparkingmania:complete";
			string objPart = string.Format("http://parkingmania.example/fb/levels/levels.php?number={0}&medal={1}", levelNum, withMedal ? 1 : 0);
			FacebookService.Instance.PublishGraphAction(pathPart, "level", objPart);
		}

		public static void PublishUnlockedLevelpack(int levelpackNum)
		{
			// The level pack number is appended to the object address as its number parameter, as
			// for ranks and challenges.
			FacebookService.Instance.PublishGraphAction("me/torralioparkingmania:unlock", "level_pack", "http://parkingmania.example/fb/levelpacks/levelpacks.php?number=" + levelpackNum);
		}

		public static void PublishGotGoldenCar()
		{
			FacebookService.Instance.PublishGraphAction("me/torralioparkingmania:get", "golden_car", "http://parkingmania.example/fb/goldencar/goldencar.php");
		}

		public static void PublishWonChallenge(int challengeNum)
		{
			FacebookService.Instance.PublishGraphAction("me/torralioparkingmania:win", "challenge", "http://parkingmania.example/fb/challenge/challenge.php?number=" + challengeNum);
		}
	}
}
