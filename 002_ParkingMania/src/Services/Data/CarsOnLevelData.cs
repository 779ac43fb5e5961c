
/*
 * Holds the car names for a level and a flag for whether a trailer is on it; the constructor
 * stores the given list reference as-is.
 */
namespace ParkingMania.Services.Data
{
    public class CarsOnLevelData
    {
        public readonly System.Collections.Generic.List<string> CarNames;
        public readonly bool IsTrailerOnLevel;

        public CarsOnLevelData(System.Collections.Generic.List<string> carNames, bool isTrailer){
            CarNames = carNames;
            IsTrailerOnLevel = isTrailer;
        }
    }
}
