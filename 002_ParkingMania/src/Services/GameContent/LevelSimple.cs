/*
 * An ordinary numbered level with an opened flag and a price to open it. Completion is not stored
 * here; it is read from DataService's level data on each access.
 */
using System;
using ParkingMania.Services.Data;

namespace ParkingMania.Services.GameContent
{
    public class LevelSimple: ALevel
    {
        public override int Number { get; }

        public int PriceToOpen { get; }

        public bool IsOpened { get; set; }

        public override bool IsCompleted => DataService.Instance.Levels.IsLevelCompleted(Number);

        public LevelSimple(int number, bool isOpened, int priceToOpen)
        {
            Type = LevelType.Simple;
            Number = number;
            IsOpened = isOpened;
            PriceToOpen = priceToOpen;
        }
    }
}
