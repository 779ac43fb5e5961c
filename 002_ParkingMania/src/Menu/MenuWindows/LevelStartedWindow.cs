/*
 * Builds the intro screen shown before a level starts: a dimmed backdrop, a tile panel under a
 * "Level N" heading, and two info rows on the tile. One row gives the number of cars to park,
 * taken from the level data; the other gives the coin count passed in. Tapping anywhere raises the
 * window's closed notification through a full-screen tap panel added last.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
    public class LevelStartedWindow : MenuWindow
    {
        public LevelStartedWindow(int levelNumber, int coinsOnLevel) : base("")
        {
            _AddChildToCenter(new BackPanel(0.8f));

            TileWindow tileWindow = new TileWindow("game/image2", "");
            tileWindow.SetPosition(Width / 2f, Height / 2f + 64f, WindowHAlign.CENTER, WindowVAlign.CENTER);
            AddChild(tileWindow);

            Image girl = new Image("common/menu_background_girl", "");
            // The figure is placed three quarters of the way across the tile's width, measured in
            // window coordinates, and rests on the window's bottom edge.
            girl.SetPosition(tileWindow.Width * 3f / 4f, Height, WindowHAlign.CENTER, WindowVAlign.BOTTOM);
            AddChild(girl);

            Label levelLabel = new Label(MenuPresets.Font28, string.Format("Level {0}", levelNumber));
            levelLabel.SetPosition(Width / 2f, tileWindow.Y - 25f, WindowHAlign.CENTER, WindowVAlign.BOTTOM);
            AddChild(levelLabel);

            // Both rows sit at 40% of the tile width, 32 units above and below its vertical
            // middle.
            _AddInfo(tileWindow, new Vector2(tileWindow.Width * 0.4f, tileWindow.Height / 2f - 32f), "game/icon_park", "Park", _GetCarsCountOnLevel(levelNumber));
            _AddInfo(tileWindow, new Vector2(tileWindow.Width * 0.4f, tileWindow.Height / 2f + 32f), "game/icon_coin", "Pick up all coins", coinsOnLevel.ToString());

            TapToContinuePanel tapToContinuePanel = new TapToContinuePanel();
            tapToContinuePanel.Tapped += () => _RaiseClosed(this);
            // Added after everything else so it covers the whole window and catches the tap.
            _AddChildToCenter(tapToContinuePanel);
        }

        /// <summary>
        /// Lays out "text – icon – text" around an icon centred at position. The left label is
        /// right-aligned to end 16 units left of the icon, and the right label starts 16 units
        /// right of it. Example: a 40-wide icon centred at x = 100 puts the left text's right edge
        /// at 100 − 20 − 16 = 64 and the right text's left edge at 136.
        /// </summary>
        private void _AddInfo(Window parent, Vector2 position, string imageName, string textLeft, string textRight)
        {
            const float offset = 16f;

            Image parkImage = new Image(imageName, "");
            parkImage.SetPosition(position, WindowHAlign.CENTER, WindowVAlign.CENTER);
            parent.AddChild(parkImage);

            Label labelLeft = new Label(MenuPresets.Font28, textLeft);
            labelLeft.SetPosition(parkImage.CenterX - parkImage.Width / 2f - offset, parkImage.CenterY, WindowHAlign.RIGHT, WindowVAlign.CENTER);
            labelLeft.SetTextAlignment(HorizontalAlignment.RIGHT, VerticalAlignment.CENTER);
            parent.AddChild(labelLeft);

            Label labelRight = new Label(MenuPresets.Font28, textRight);
            labelRight.SetPosition(parkImage.CenterX + parkImage.Width / 2f + offset, parkImage.CenterY, WindowHAlign.LEFT, WindowVAlign.CENTER);
            labelRight.SetTextAlignment(HorizontalAlignment.LEFT, VerticalAlignment.CENTER);
            parent.AddChild(labelRight);
        }

        private string _GetCarsCountOnLevel(int levelId)
        {
            // The count of car names listed for the level, turned into display text.
            return LevelService.Instance.GetCarsOnLevel(levelId).CarNames.Count.ToString();
        }
    }
}
