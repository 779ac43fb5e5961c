/*
 * Pre-level dialog titled with the level number that shows the cars to park on that level and a
 * Play button. Setup(number) must run before the window is shown so the title, the car list and
 * the number reported by PlayButtonClicked all refer to the same level. The back panel, the close
 * control and the back key close the window without starting anything; Play closes it and then
 * raises PlayButtonClicked with the level number.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class LevelInfoWindow : MenuWindow, IBackKeyHandler
    {
        public event Action<int> PlayButtonClicked = delegate { };

        /// <summary>
        /// Zero until Setup stores a level; PlayButtonClicked passes whatever value is here at the
        /// moment of the click.
        /// </summary>
        private int _levelNumber;
        private readonly CarsOnLevelImage _carsImage;
        private readonly SlicedImage _carsInfoPanel;
        private readonly SlicedPanel _panel;

        public LevelInfoWindow() : base("")
        {
            var backPanel = new BackPanel();
            backPanel.Clicked += delegate { _RaiseClosed(this); };
            _AddChildToCenter(backPanel);

            _panel = MenuPresets.CreateSlicedPanel(" ", MenuPresets.LevelInfoWindowSize);
            _AddChildToCenter(_panel);

            _panel.Closed += delegate { _RaiseClosed(this); };

            var playButton = new Button { Font = MenuPresets.Font25, Text = "Play", NormalImage = GE.AtlasManager["common/but_green"] };
            playButton.SetPosition(_panel.Width/2, _panel.Height - 24, WindowHAlign.Center, WindowVAlign.Bottom);
            // The closed event is raised before PlayButtonClicked, so handlers that start the
            // level run after the close notification.
            playButton.Clicked += delegate
            {
                _RaiseClosed(this);
                PlayButtonClicked(_levelNumber);
            };
            _panel.AddChild(playButton);

            _carsInfoPanel = new SlicedImage("common/panel_sliced_blue", new Vector2(500, 220), MenuPresets.SlicedPanelInfoOffset);
            _carsInfoPanel.SetPosition(_panel.Width / 2, 96, WindowHAlign.Center, WindowVAlign.Top);
            _panel.AddChild(_carsInfoPanel);

            var label = new Label(MenuPresets.Font23, "Cars to park");
            label.SetPosition(_carsInfoPanel.Width / 2, 12, WindowHAlign.Center, WindowVAlign.Top);
            label.SetTextAlignment();
            _carsInfoPanel.AddChild(label);

            _carsImage = new CarsOnLevelImage();
            _carsInfoPanel.AddChild(_carsImage);
        }

        public void Setup(int number)
        {
            _levelNumber = number;
            // The title is formatted through localization with the number as its argument; for
            // example, Setup(7) gives "Level 7" when the key translates to itself.
            _panel.Title = GE.LocalizationService.GetTranslation("Level {0}", _levelNumber);
            CarsOnLevelData carsData = LevelService.Instance.GetCarsOnLevel(_levelNumber);
            _carsImage.Setup(carsData.CarNames);
            // Centred after the car names are set, so the centring uses the new content.
            _carsImage.SetPosition(_carsInfoPanel.Width / 2, _carsInfoPanel.Height / 2, WindowHAlign.Center, WindowVAlign.Center);
        }

        public bool OnBackKeyPressed()
        {
            _RaiseClosed(this);
            return true;
        }
    }
}
