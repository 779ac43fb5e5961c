/*
 * Holds one shared default saver instance for the whole process.
 */
namespace ParkingMania.Services.SaveGame
{
    public static class SaveGameSavers
    {
        public static ISaver Default = new SaveGameDefaultSaver();
    }
}
