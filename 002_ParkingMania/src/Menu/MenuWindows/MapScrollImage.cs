/*
 * Builds the level map as one large window: it sizes itself from the tile grid, places every
 * decoration sprite, then adds one button per level. The first button in map.Buttons order whose
 * level is not passed gets a bobbing arrow above it and a rotating shine behind it, and its Y
 * becomes FirstUnpassedLevelY for the scroll container to centre on. Button clicks are passed on
 * through LevelButtonClicked with the level number.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.MenuMap;
using ParkingMania.Services.GameContent;
using System;
using System.Linq;

namespace ParkingMania.Menu.MenuWindows
{
    internal class MapScrollImage : Window
    {
        public event Action<int> LevelButtonClicked = delegate { };
        /// <summary>
        /// Stays float.MaxValue when every level on the map has been passed.
        /// </summary>
        public float FirstUnpassedLevelY { get; } = float.MaxValue;

        public MapScrollImage(MapData map)
        {
            // Width adds half a tile, and height is half a tile per row minus half a tile; for
            // example, TileWidth 64 and Width 10 give 672, and TileHeight 32 and Height 20 give
            // 304.
            var mapWidth = map.TileWidth * map.Width + map.TileWidth/2;
            var mapHeight = (map.TileHeight/2) * map.Height - map.TileHeight/2;
            Size = new Vector2(mapWidth, mapHeight);

            foreach (var mapObject in map.Objects)
            {
                var image = new Image(_GetImagePath(mapObject.SpriteName));
                image.SetPosition(mapObject.X, mapObject.Y, WindowHAlign.Center, WindowVAlign.Bottom);
                image.Flip(mapObject.IsFlippedHorizontal, mapObject.IsFlippedVertical);
                AddChild(image);
            }

            // Holds the first unpassed button met in the loop; it is assigned only while it is
            // null, so later unpassed buttons are ignored.
            MapButton lastUnpassedLevelButton = null;
            foreach (var mapButtonData in map.Buttons)
            {
                int levelNumber = mapButtonData.LevelNumber;
                var mapButton = new MapButton(levelNumber);
                mapButton.SetPosition(mapButtonData.X, mapButtonData.Y, WindowHAlign.Center, WindowVAlign.Bottom);
                mapButton.ButtonClicked += i => { LevelButtonClicked(i); };
                if (!LevelService.Instance.IsLevelPassed(levelNumber))
                {
                    if (lastUnpassedLevelButton == null)
                    {
                        FirstUnpassedLevelY = mapButton.Y;
                        lastUnpassedLevelButton = mapButton;
                    }
                }
                AddChild(mapButton);
            }

            if (lastUnpassedLevelButton != null)
            {
                var markerImage = new Image("menu/arrow_orange");
                // The arrow is placed 40 px above the button's Y and moves 20 px down and back
                // along a sine curve every 750 ms.
                markerImage.SetPosition(lastUnpassedLevelButton.CenterX, lastUnpassedLevelButton.Y - 40, WindowHAlign.Center, WindowVAlign.Bottom);
                var moveAnim = new MoveBy(TimeSpan.FromMilliseconds(750), new Vector2(0, 20));
                moveAnim.SetAnimationType(AnimationType.SinusPingPong);
                markerImage.RunAnimationAction(moveAnim);

                var shineImage = new Image("common/shine_yellow");
                shineImage.SetPosition(lastUnpassedLevelButton.CenterX, lastUnpassedLevelButton.CenterY, WindowHAlign.Center, WindowVAlign.Center);
                var rotation = new RotateTo(TimeSpan.FromSeconds(15), 360);
                rotation.SetAnimationType(AnimationType.Looped);
                shineImage.RunAnimationAction(rotation);

                AddChild(markerImage);
                AddChild(shineImage);
                // The arrow and shine were added after the buttons, so the button is raised to the
                // front to stay above its shine.
                lastUnpassedLevelButton.BringToFront();
            }
        }

        private string _GetImagePath(string name)
        {
            return "menu/map/" + _GetFileNameWithoutExtension(name);
        }

        private string _GetFileNameWithoutExtension(string name)
        {
            // Keeps the text before the first dot; for example, "tree.png" becomes "tree", which
            // gives the path "menu/map/tree".
            return name.Split('.').First();
        }
    }
}
