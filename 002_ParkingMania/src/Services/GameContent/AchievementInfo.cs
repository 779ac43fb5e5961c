/*
 * Plain data record describing one achievement: its id, type, target count, image name, title and
 * result text.
 */
namespace ParkingMania.Services.GameContent
{
    public class AchievementInfo
    {
        public AchievementId Id { get; set; }

        public AchievementType Type { get; set; }

        public int NumberToAchieve { get; set; }

        public string ImageName { get; set; }

        public string Title { get; set; }

        public string Result { get; set; }
    }
}
