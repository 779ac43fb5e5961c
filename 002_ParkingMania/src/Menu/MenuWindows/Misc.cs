/*
 * Declares the callback type that reports which level was clicked.
 */
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
    public delegate void LevelClicked(ALevel level);
}
