/*
 * Holds one shared default loader instance for the whole process.
 */
namespace ParkingMania.Services.SaveGame
{
    public static class SaveGameLoaders
    {
        public static ILoader Default = new SaveGameDefaultLoader();
    }
}
