/*
 * A menu page that lists the daily tasks in a scroll window. The list is rebuilt from
 * DailyTasksService when tasks are generated, money changes or a purchase arrives, and a
 * congratulation message replaces it once all tasks are done. A done task's button shows the
 * reward window and completes the task. Other tasks are passed to the service, which can answer
 * through events by opening another menu or starting a level. Showing the page asks the service to
 * generate tasks and, until it has been closed once, shows a help modal. OnLoad attaches the
 * service handlers and OnUnload detaches them.
 */
using System;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Store;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
    public class DailyTasksMenuWindow : MenuWindowWithSubstrate, IDisposable
    {
        /// <summary>
        /// Raised with the level number from the service. Level 0 never reaches it.
        /// </summary>
        public event Action<int> StartSingleplayerGame = a => { };
         
        public DailyTasksMenuWindow()
            : base("dailyEventsMenu", "Daily tasks")
        {
            // Fills the working area and starts hidden; _RefreshScroll toggles it against the
            // scroll.
            _gratzWnd = new Window();
            _gratzWnd.Size = _workingArea.Size;
            var gratzLabel = new Label(MenuPresets.Font28, "Congratulations! All daily tasks have been completed");
            gratzLabel.SetPosition(_workingArea.Size/2f, WindowHAlign.Center, WindowVAlign.Center);
            _gratzWnd.AddChild(gratzLabel);
            _gratzWnd.IsVisible = false;
            _workingArea.AddChild(_gratzWnd);

            _scroll = new ScrollWindow();
            _scroll.SetScrollCursor(new Image(@"common/menu_level_scroll", "scrollCursor"));
            _scroll.Size = new Vector2(1, 1);
            _scroll.SetPosition(Width / 2, 10f, WindowHAlign.Center, WindowVAlign.Top);
            // The cursor track is 10 wide and spans the working area minus 20, matching the
            // scroll's 10-pixel top offset.
            _scroll.SetScrollCursorWindowSize(10f, _workingArea.Height - 20f);

            // The list is filled once here, before any service handler is attached in OnLoad.
            _RefreshScroll();

            _workingArea.AddChild(_scroll);


            IsVisible = false;

            _rewardGivenWindow = new RewardGivenWindow(false);
            _rewardGivenWindow.WindowClosed += a => {
                Ixrivan.Engine.GE.UiSystem.HideModal(_rewardGivenWindow);
            };

            _help = MenuPresets.CreateDailyTasksHelpWindow();
            _help.WindowClosed += a =>
            {
                GE.UiSystem.HideModal(_help);
                // The first-time flag is cleared only when the help is closed, so the help appears
                // on every show until then.
                DataService.Instance.Preferences.IsFirstTimeDailyTasksMenu = false;
            };
            
            Shown += _OnShown;
        }

        private void _OnShown(Window window)
        {
            // Runs on every show. The list itself is rebuilt when the service raises
            // DailyTasksGenerated.
            GCS.DailyTasksService.Generate();
            if (DataService.Instance.Preferences.IsFirstTimeDailyTasksMenu == true) 
            {
                GE.UiSystem.ShowModal(_help);
            }   
        }

        /// <summary>
        /// These handlers all call _RefreshScroll or navigate, so they must stay attached only
        /// while the page is loaded.
        /// </summary>
        public override bool OnLoad()
        {
            GCS.DailyTasksService.DailyTasksGenerated += _OnDailyTasksGenerated;
            GCS.DailyTasksService.OpenMenu += _OnMenuOpen;
            GCS.DailyTasksService.StartLevel += _OnStartLevel;
            StoreService.Instance.PurchaseReceived += _OnPurchaseReceived;
            CurrencyService.Instance.MoneyChanged += _OnMoneyChanged;
            return true;
        }
        
        public override void OnUnload()
        {
            GCS.DailyTasksService.DailyTasksGenerated -= _OnDailyTasksGenerated;
            GCS.DailyTasksService.OpenMenu -= _OnMenuOpen;
            GCS.DailyTasksService.StartLevel -= _OnStartLevel;
            StoreService.Instance.PurchaseReceived -= _OnPurchaseReceived;
            CurrencyService.Instance.MoneyChanged -= _OnMoneyChanged;

            // The handlers above are detached before the scroll is disposed, because
            // _RefreshScroll dereferences _scroll.
            _scroll.Dispose();
            _scroll = null;
        }

        private void _OnDailyTasksGenerated()
        {
            _RefreshScroll();
        }

        void _OnMoneyChanged(int newTotalAmount, int delta)
        {
            // Any money change rebuilds every row, whatever the amount.
            _RefreshScroll();
        }

        private void _OnMenuOpen(string menuName)
        {
           // Looks up the target menu by name among the parent's children and raises navigation to
           // it.
           RaiseNextMenuButtonClicked(Parent[menuName]);
        }

        private void _OnStartLevel(int levelNum)
        {
            // A level number of 0 is ignored.
            if (levelNum != 0)
                StartSingleplayerGame(levelNum);
        }

        /// <summary>
        /// Clears the list and either shows the congratulation window or adds one row per task.
        /// Each row's handler is chosen by IsDone when the list is built. For example, with two
        /// tasks where only the first is done, the first row claims the reward and the second calls
        /// HandleMenuInput. Rows built earlier keep their handler until the next rebuild.
        /// </summary>
        private void _RefreshScroll()
        {
            _scroll.ClearScroll();
            if (GCS.DailyTasksService.IsDailyTasksCompleted)
            {
                _gratzWnd.IsVisible = true;
                _scroll.IsVisible = false;
                return;
            }
            _gratzWnd.IsVisible = false;
            _scroll.IsVisible = true;

            foreach (DailyTask dt in GCS.DailyTasksService.DailyTasks)
            {
                var wnd = new DailyTaskWindow(dt);
                if (dt.IsDone)
                {
                    wnd.ActionButtonClicked += _OnDailyTaskDoneButtonClicked;
                }
                else
                {
                    wnd.ActionButtonClicked += _OnDailyTaskUndoneButtonClicked;
                }
                // The handlers read the task back from Tag.
                wnd.Tag = dt;
                _scroll.AddNode(wnd);
            }
            
            // Re-centred after the rows are added, because the scroll's size changes with its
            // content.
            _scroll.SetPosition(Width / 2, 10f, WindowHAlign.Center, WindowVAlign.Top);            
        }    

        private void _OnPurchaseReceived(ProductId id)
        {
            _RefreshScroll();
        }

        private void _OnDailyTaskDoneButtonClicked(Window window)
        {
            // Tag is always a DailyTask here, since every row gets one in _RefreshScroll.
            var task = window.Tag as DailyTask;
            // The reward window is set up from the task before the task is completed, then shown.
            _rewardGivenWindow.Setup(task.Reward);
            GCS.DailyTasksService.CompleteDailyTask(task);
            
            GE.UiSystem.ShowModal(_rewardGivenWindow);
        }

        private void _OnDailyTaskUndoneButtonClicked(Window window)
        {
            GCS.DailyTasksService.HandleMenuInput(window.Tag as DailyTask);
        }

        public void Dispose()
        {
        }

        public override Window[][] GuiMenuItems
        {
            get { return null; }
        }

        public override Window GuiMenuItem
        {
            get { return null; }
        }

        /// <summary>
        /// A single task row: a coloured sliced image holding the reward picture, the amount badge
        /// and the description, with the action button beside it.
        /// </summary>
        private class DailyTaskWindow : Window
        {
            /// <summary>
            /// A public delegate field with an empty default, so it can be invoked with no handler
            /// attached.
            /// </summary>
            public Action<Window> ActionButtonClicked = a => { };

            public DailyTaskWindow(DailyTask dt)
            {
                var image = MenuPresets.CreateSlicedImage(MenuPresets.DailyTaskImageSize, dt.IsDone ? MenuPresets.DailyTaskDoneImagerColor : MenuPresets.DailyTaskUndoneImageColor);
                Size = new Vector2(PlatformPreferences.MenuWidth - 30, image.Height + 10);

                var pic = new Image(dt.Reward.PictureName);
                if (dt.Reward.PictureName == "common/icon_ticket")
                {
                    // The ticket icon is drawn at 0.7 scale; every other reward picture keeps its
                    // own size.
                    pic.Scale = 0.7f;
                }                
                pic.SetPosition(50, image.Height / 2f, WindowHAlign.Center, WindowVAlign.Center);
                image.AddChild(pic);

                var money = new Button("menu/label_small_blue", "menu/label_small_blue", dt.Reward.Amount.ToString(), MenuPresets.Font25, "");
                money.SetPosition(pic.CenterX, Height - 20, WindowHAlign.Left, WindowVAlign.Bottom);
                // The amount badge shows only for amounts above 1.
                money.IsVisible = dt.Reward.Amount > 1;
                image.AddChild(money);

                SlicedButton taskButton;
                if (dt.IsDone)
                {
                    taskButton = MenuPresets.CreateGreenButton("Claim reward", MenuPresets.Font25, MenuPresets.DailyTaskButtonSize);
                }
                else
                {
                    // An unfinished task's button reads a translated "Go" with any progress on a
                    // second line, for example "Go\n2/5".
                    string text = GE.LocalizationService.GetTranslation("Go");
                    if (!string.IsNullOrEmpty(dt.ProgressString))
                    {
                        text += "\n" + dt.ProgressString;
                    }
                    taskButton = MenuPresets.CreateBlueButton(text, MenuPresets.Font25, MenuPresets.DailyTaskButtonSize);
                }
                taskButton.Clicked += _OnButtonClicked;
                AddChild(taskButton);

                var textLabel = new Label(MenuPresets.Font25, dt.Description);
                textLabel.IsMultiline = true;
                // The description wraps in the image width minus the badge's right edge minus 25.
                textLabel.Size = new Vector2(image.Width - money.Right - 25, 0);
                textLabel.SetPosition(100, image.Height / 2, WindowHAlign.Left, WindowVAlign.Center);
                textLabel.SetTextAlignment(HorizontalAlignment.Left, VerticalAlignment.Center);
                if (!dt.IsDone)
                {
                    textLabel.Color = MenuPresets.DarkFontColor;
                }
                
                image.AddChild(textLabel);

                AddChild(image);

                // Centres image, gap and button together. For example, a row 900 wide with a 600
                // image and a 200 button gives a total of 820, so the image starts at 40 and the
                // button at 660.
                float gap = 20;
                float totalWidth = image.Width + taskButton.Width + gap;
                image.SetPosition((Width - totalWidth) / 2, Height / 2, WindowHAlign.Left, WindowVAlign.Center);                
                taskButton.SetPosition(image.Right + gap, Height / 2, WindowHAlign.Left, WindowVAlign.Center);
            }

            private void _OnButtonClicked(Window window)
            {
                ActionButtonClicked(this);
            }
        }
        
        private ScrollWindow _scroll;
        private Window _gratzWnd;
        private RewardGivenWindow _rewardGivenWindow;
        private TapToContinueWindow _help;
    }
}
