/*
 * Puts the level map inside a menu-sized scroll area with a scroll cursor, passes level clicks on
 * to its own subscribers, and starts scrolled so the first unpassed level is centred. Dispose
 * releases the scroll window, which holds the map.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.MenuMap;
using ParkingMania.Services.GameContent;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    internal class MapScrollWindow : Window, IDisposable
    {
        private readonly ScrollWindow _scroll;
        public event Action<int> LevelButtonClicked = delegate { };

        public MapScrollWindow(MapData map)
        {
            Size = PlatformPreferences.MenuSize;

            _scroll = new ScrollWindow();
            AddChild(_scroll);
            _scroll.ClearScroll();
            _scroll.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
            _scroll.Spacing = -1;
            _scroll.SetScrollCursorWindowSize(1, Height);

            var mapScrollImage = new MapScrollImage(map);
            mapScrollImage.LevelButtonClicked += _OnLevelButtonClicked;
            _scroll.AddNode(mapScrollImage);
            _scroll.SetPosition(Width/2, 0, WindowHAlign.Center, WindowVAlign.Top);
            _scroll.IsScrollingWithCursorEnabled = true;
            // Using minus the level's Y plus half the view height centres that level; for example,
            // Y 1200 in an 800 px view gives -800, which puts the level at 400.
            _scroll.ScrollingNodesPosition = -mapScrollImage.FirstUnpassedLevelY + _scroll.Height/2; //scroll to first unpassed level

        }

        public void Dispose()
        {
            _scroll.Dispose();
        }

        private void _OnLevelButtonClicked(int levelNumber)
        {
            LevelButtonClicked(levelNumber);
        }
    }
}
