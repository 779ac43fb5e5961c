/*
 * Stage picker that shows the total star count and a horizontal scroll with one panel per level
 * pack; clicking a panel raises StageSelected with its pack id. The scroll is built on every Shown
 * event from LevelService.Instance.LevelPacks rather than in the constructor, so each showing uses
 * the current pack data. A background click or the back key closes the window.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.GameContent;
using System;

namespace ParkingMania.Menu.MenuWindows
{
    public class StageSelectionWindow : MenuWindow, IDisposable, IBackKeyHandler
    {
        /// <summary>
        /// Null until the window is first shown, which is why Dispose and _CreateScroll use
        /// null-conditional calls on it.
        /// </summary>
        private ScrollWindow _scroll;
        public event Action<int> StageSelected = delegate { };

        public StageSelectionWindow() : base("")
        {
            var backPanel = new BackPanel();
            backPanel.Clicked += _BackgroundClicked;
            _AddChildToCenter(backPanel);

            var starPanel = new Image("menu/panel_stars");
            starPanel.SetPosition(Width - 119, MenuPresets.HudInfoSize.Y / 2, WindowHAlign.Right, WindowVAlign.Center);
            AddChild(starPanel);

            var label = new Label(MenuPresets.Font28, LevelService.Instance.GetTotalStars().ToString()) { Color = MenuPresets.StarsCountFontColor };
            label.SetPosition(starPanel.Width - 42, starPanel.Height / 2 + 2, WindowHAlign.Center, WindowVAlign.Center);
            label.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Center);
            starPanel.AddChild(label);

            Shown += _OnShown;
        }

        private void _OnShown(Window window)
        {
            _CreateScroll();
        }

        public void Dispose()
        {
            _scroll?.Dispose();
        }

        private void _CreateScroll()
        {
            int gap = 48;
            // On a repeated show, the previous scroll's nodes are cleared before a new scroll
            // replaces the field.
            _scroll?.ClearScroll();
            _scroll = new ScrollWindow
            {
                Type = ScrollWindowType.Horizontal,
                Spacing = gap
            };
            _CreateScrollNodes();
            // With a gap of 48, the scroll starts at x 48 and spans Width minus 96, leaving a 48
            // px margin on each side.
            _scroll.SetScrollCursorWindowSize(Width - gap*2);
            _scroll.SetPosition(gap, Height / 2 + 40, WindowHAlign.Left, WindowVAlign.Center);
            AddChild(_scroll);
        }

        private void _CreateScrollNodes()
        {
            foreach (var levelPack in LevelService.Instance.LevelPacks)
            {
                var p = new StagePanel(levelPack);
                p.Clicked += _OnStagePanelClicked;
                _scroll.AddNode(p);
            }
        }

        private void _OnStagePanelClicked(int levelPackId)
        {
            StageSelected(levelPackId);
        }

        private void _BackgroundClicked()
        {
            _RaiseClosed(this);
        }

        public bool OnBackKeyPressed()
        {
            _RaiseClosed(this);
            return true;
        }
    }
}
