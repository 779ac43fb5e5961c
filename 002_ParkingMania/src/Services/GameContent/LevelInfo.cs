/*
 * Holds one level's fixed number, the play id mapped onto it and the best star count earned. A
 * level counts as passed once it has any star.
 */
namespace ParkingMania.Services.GameContent
{
    public class LevelInfo
    {
        public int LevelIdToPlay { get; set; }

        public int Number { get; }

        public int StarsCount { get; set; }

        public LevelInfo(int number)
        {
            Number = number;
        }

        public LevelInfo(int number, int stars)
        {
            Number = number;
            StarsCount = stars;
        }

        public bool HasAnyStar()
        {
            return StarsCount > 0;
        }

        public override string ToString()
        {
            return $"Level number: {Number} with id: {LevelIdToPlay}";
        }
    }
}
