/*
 * Builds the in-game pause overlay: a translucent black backdrop, a localized level title, one
 * checkmark row per level objective, and Menu, Restart and Resume buttons along the bottom. A
 * debug button and modal are added only when the debug define is on. Button clicks are turned into
 * the window's own events. The on-screen back button, the back key and the Android menu key all
 * end up raising ResumeClicked, and gamepad Start presses the resume button. The Android key
 * handler is registered each time the window is shown and removed when it is hidden, and the same
 * show and hide also toggle PopTheOffer's visibility. UpdateObjectives must be called with the
 * current level model to refresh the checkmarks.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Localization;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ParkingMania.Model;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
    /*
    +____________________________________+
    |                                    |
    |   LEVEL                            |
    |   1/2 obj1   5/5 obj3 3)           |
    |   4/5 obj2   1/5 obs4 4)           |
    |                                    |
    |   2) HOME  RESTART [----] 3) RESUME|
    |    1)                              |
    +____________________________________+
    */
    class GamePauseMenuWindow : Window, IDisposable, IGuiMenu, IBackKeyHandler, IGamepadButtonHandler
    {
        /// <summary>
        /// One objective row: a state icon followed by the objective text. The row's size is the
        /// icon, a 5 px gap and the label, and its height is the taller of the two.
        /// </summary>
        private class ObjectiveWindow : Window
        {
            public enum ObjectiveState { Done, Undone, InProgress }

            private Image _checkImage;

            public ObjectiveWindow(String objText)
            {
                // The initial picture is the same one SetState uses for Undone, so a new row
                // starts out as not done.
                _checkImage = new Image("game_common/shop_check_on", "img");
                AddChild(_checkImage);

                Label objLabel = new Label("supafont_28.fnt", objText);
                objLabel.SetPosition(_checkImage.Right + 5, _checkImage.Height / 2, WindowHAlign.Left, WindowVAlign.Center);
                AddChild(objLabel);
                
                Size = new Vector2(_checkImage.Width + 5 + objLabel.Width, Math.Max(_checkImage.Height, objLabel.Height));
            }

            /// <summary>
            /// Only swaps the atlas picture on the shared image. The row's size and the label stay
            /// unchanged.
            /// </summary>
            public void SetState(ObjectiveState state)
            {
                switch (state)
                {
                    case ObjectiveState.Done:
                        _checkImage.Picture = GE.AtlasManager["game_common/shop_check"];
                        break;

                    case ObjectiveState.Undone:
                        _checkImage.Picture = GE.AtlasManager["game_common/shop_check_on"];
                        break;

                    case ObjectiveState.InProgress:
                        _checkImage.Picture = GE.AtlasManager["game/menu_dialog_active"];
                        break;
                }
            }
        }


        private List<ObjectiveWindow> _objectiveWnds;
        private DebugMenuWindow _debugMenuWnd;

        private Button _backBtn;
        private InputHandler _keyHandlerMenu;

        /// <summary>
        /// Each event starts with an empty handler, so raising it needs no null check even with no
        /// subscribers.
        /// </summary>
        public event Action<GamePauseMenuWindow> RestartClicked = (param0) => {};
        private Button _restartBtn;

        public event Action<GamePauseMenuWindow> ResumeClicked = (param0) => {};
        private Button _resumeBtn;

        public event Action<GamePauseMenuWindow> MenuClicked = (param0) => {};
        private Button _menuBtn;
        private Button _debugBtn;


        public GamePauseMenuWindow()
        {
            _objectiveWnds = new List<ObjectiveWindow>();

            Size = PlatformPreferences.MenuSize;

            UiRectangle bg = new UiRectangle();
            bg.Size = Size;
            bg.Alpha = 0.8f;
            bg.Color = Color.Black;
            AddChild(bg);

            _restartBtn = new Button("common/menu_button_blue_bg_off", 
                "common/menu_button_blue_bg_on", "Restart", "supafont_28.fnt", "");
            // Restart is centred horizontally and sits 5 px above the bottom edge. Its Y is reused
            // for the other two buttons.
            _restartBtn.SetPosition(Width / 2, Height - 5, WindowHAlign.Center, WindowVAlign.Bottom);
            _restartBtn.Clicked += _RestartButtonClicked;
            AddChild(_restartBtn);

            _menuBtn = new Button("common/menu_button_blue_bg_off",
                "common/menu_button_blue_bg_on", "Menu", "supafont_28.fnt", "");
            // Menu and Resume sit inside a 960 px wide band centred in the menu, 10 px in from its
            // edges. For example, with a 1280 px menu width the band starts at 160, so Menu's X is
            // 170.
            _menuBtn.Position = new Vector2((PlatformPreferences.MenuWidth - 960) / 2 + 10,
                _restartBtn.Y);
            _menuBtn.Clicked += _MenuButtonClicked;
            AddChild(_menuBtn);

            _resumeBtn = new Button("common/menu_button_green_bg_off",
                "common/menu_button_green_bg_on", "Resume", "supafont_28.fnt", "");
            _resumeBtn.Clicked += _ResumeButtonClicked;
            // Resume's X comes from Restart's width. With MenuWidth 1280 it is 1280 - 160 -
            // Restart.Width - 10.
            _resumeBtn.Position = new Vector2(PlatformPreferences.MenuWidth - (PlatformPreferences.MenuWidth - 960) / 2 - _restartBtn.Width - 10, _restartBtn.Y);
            AddChild(_resumeBtn);

            _backBtn = new Button("common/menu_button_back_off", "common/menu_button_back_on","backBtn");
            _backBtn.Position = new Vector2(15, 0);
            _backBtn.Clicked += _BackButtonClicked;
            AddChild(_backBtn);

            if (DebugDefines.DEBUG_MENU_ENABLED) 
            {
                _debugBtn = new Button("common/menu_button_green_bg_off",
                    "common/menu_button_green_bg_on", "DEBUG", "supafont_28.fnt", "debugBtn");
                // The debug button's right edge lines up with the right edge of Resume, at the top
                // of the window.
                _debugBtn.SetPosition(_resumeBtn.Right, 0, WindowHAlign.Right, WindowVAlign.Top);
                _debugBtn.Alpha = 0.5f;
                _debugBtn.Clicked += (button) =>
                {
                    GE.UiSystem.ShowModal(_debugMenuWnd, false);
                };
                AddChild(_debugBtn);

                // The debug window is created here, after the click handler above is attached. The
                // handler reads the field only when the button is clicked, so by then the window
                // exists.
                _debugMenuWnd = new DebugMenuWindow(false);
                _debugMenuWnd.WindowClosed += (window) =>
                {
                    GE.UiSystem.HideModal(_debugMenuWnd);
                };
            }

            Label level = new Label("supafont_32.fnt",string.Format(GE.LocalizationService.GetTranslation("Level {0}"), DataService.Instance.CurrentLevel));
            level.Position = new Vector2(_menuBtn.X + 20, _backBtn.Bottom + 30);
            AddChild(level);

            // Objective rows are stacked 15 px below the level title, indented 10 px from it, with
            // 10 px between rows. Their order follows LevelContent.Objectives, and
            // UpdateObjectives indexes them in that order.
            float curY = level.Y + level.Height + 15;
            foreach (ObjectiveEntity objective in DataService.Instance.LevelContent.Objectives)
            {
                ObjectiveWindow objWnd = new ObjectiveWindow(objective.Text);
                objWnd.SetPosition(level.X+10, curY, WindowHAlign.Left, WindowVAlign.Top);
                curY += objWnd.Height + 10;
                AddChild(objWnd);
                _objectiveWnds.Add(objWnd);
            }

            Shown += _OnShown;
            Hidden += _OnHidden;
        }

        /// <summary>
        /// Resets every objective row to Undone, then marks the first ObjectivesFinishedCount rows
        /// Done and the next one InProgress. For example, with 4 objectives and 2 finished, rows 0
        /// and 1 are Done, row 2 is InProgress and row 3 is Undone. This expects an entry at index
        /// ObjectivesFinishedCount and at least ObjectivesTotalCount rows.
        /// </summary>
        public void UpdateObjectives(LevelModel levelModel)
        {
            for (int completedObjs = 0; completedObjs < levelModel.ObjectivesTotalCount; completedObjs++)
            {
                _objectiveWnds[completedObjs].SetState(ObjectiveWindow.ObjectiveState.Undone);
            }

            for (int completedObjs = 0; completedObjs < levelModel.ObjectivesFinishedCount; completedObjs++)
            {
                _objectiveWnds[completedObjs].SetState(ObjectiveWindow.ObjectiveState.Done);
            }
            
            _objectiveWnds[levelModel.ObjectivesFinishedCount].SetState(ObjectiveWindow.ObjectiveState.InProgress);
        }

        public void Dispose()
        {
            // _debugMenuWnd exists only when the debug menu is enabled, hence the null check.
            if (_debugMenuWnd != null)
            {
                _debugMenuWnd.Dispose();
                _debugMenuWnd = null;
            }

            Shown -= _OnShown;
            Hidden -= _OnHidden;
        }

        private void _BackButtonClicked(ButtonBase button)
        {
            // The back button only resumes. It does not leave to the menu.
            ResumeClicked(this);
        }

        #region IGuiMenu

        Window IGuiMenuBase.GuiMenuItem
        {
            get { return _resumeBtn;  }
        }

        /// <summary>
        /// Two rows of three columns. The top row holds only the debug button, above Resume.
        /// _debugBtn is null when the debug menu is disabled, which leaves that row with no
        /// buttons.
        /// </summary>
        Window[][] IGuiMenu.GuiMenuItems
        {
            get
            {
                return new Window[][] {
                    new Button[3]{null, null, _debugBtn},
                    new Button[3]{_menuBtn, _restartBtn, _resumeBtn} };
            }
        }

        bool IBackKeyHandler.OnBackKeyPressed()
        {
            _backBtn.Click();
            return true;
        }

        /// <summary>
        /// Acts on key release only. It returns true on both press and release, so the key is
        /// always consumed.
        /// </summary>
        private bool _OnAndroidMenuKeyChanged(Keys key, Boolean isPressed)
        {
            if (!isPressed)
            {
                _backBtn.Click();
            }

            return true;
        }


        #endregion IGuiMenu

        private void _MenuButtonClicked(ButtonBase button)
        {
            MenuClicked(this);
        }

        private void _RestartButtonClicked(ButtonBase button)
        {
            RestartClicked(this);
        }

        private void _ResumeButtonClicked(ButtonBase button)
        {
            ResumeClicked(this);
        }

        private void _OnShown(Window window)
        {
            PopTheOffer.Instance.IsVisible = true;

            // The returned handle is kept so _OnHidden can remove this exact registration. Each
            // show adds a new one.
            _keyHandlerMenu = GE.InputService.AddHandler("Game_Android_Menu_key", Keys.Help, _OnAndroidMenuKeyChanged);
        }

        private void _OnHidden(Window window)
        {
            PopTheOffer.Instance.IsVisible = false;

            GE.InputService.RemoveHandler(_keyHandlerMenu);
        }

        /// <summary>
        /// Start presses Resume on press only. The release is still reported as handled. Any other
        /// button returns false, so it is left unhandled.
        /// </summary>
        bool IGamepadButtonHandler.OnGamepadButton(GamepadButton button, bool isPressed)
        {
            if (button == GamepadButton.Start)
            {
                if (isPressed)
                {
                    _resumeBtn.Click();
                }

                return true;
            }

            return false;
        }
    }
}
