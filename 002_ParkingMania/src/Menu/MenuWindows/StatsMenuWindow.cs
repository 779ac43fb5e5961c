/*
 * Builds a statistics screen as a scrollable list of label/value rows on top of fixed chrome: a
 * background tile, a top stripe, a back button, a title, an image and, when sharing is available,
 * a share button. The constructor builds the chrome once and hides the window. Each time the
 * window is shown, `_CreateStats` empties the scroll and refills it from the data, achievement,
 * level pack and level-of-the-day services. Every row goes through `_CreateScrollItem`, which
 * alternates two panel backgrounds using the shared `_count` field.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using System;
using ParkingMania.Services;
using System.Threading.Tasks;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;

    class StatsMenuWindow : MenuWindow
    {
        private ScrollWindow _scroll;
        /// <summary>
        /// Counts every row `_CreateScrollItem` has built, spacer rows included. It is never reset,
        /// so on later showings the background of the first row depends on how many rows were built
        /// before.
        /// </summary>
        private int _count = 0;

        /// <summary>
        /// Its height sets both the scroll viewport height and the scroll's top offset in
        /// `_CreateStats`.
        /// </summary>
        Window _upStripe;
        public StatsMenuWindow() : base("statsMenu")
        {
            var fieldWindow = new Ixrivan.Engine.Gui.Window();
            // The window and its inner field window both take the platform menu size, so positions
            // computed from `Width` and `Height` match the field window's coordinates.
            Size = fieldWindow.Size = PlatformPreferences.MenuSize;
            AddChild(fieldWindow);

            var gra = new TileWindow("menu/menu_levels_bg", "");
            gra.SetPosition(0, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);
            fieldWindow.AddChild(gra);

            _scroll = new ScrollWindow("statsScroll");
            fieldWindow.AddChild(_scroll);

            _upStripe = new TileWindow("menu/menu_background_tile_up", "");
            fieldWindow.AddChild(_upStripe);

            var backButton = new Button("common/menu_button_back_off", "common/menu_button_back_on", "");
            // Centers a 960-wide content column. For example, a MenuWidth of 1136 gives an x of
            // 88.
            backButton.Position = new Vector2((PlatformPreferences.MenuWidth - 960) / 2, 0);
            backButton.Clicked += _BackButtonClicked;
            fieldWindow.AddChild(backButton);

            var label = new Label("supafont_48.fnt", "Statistics");
            label.Color = Color.Black;
            // The title starts 30 pixels right of the back button and is vertically centered on
            // the button's middle.
            label.SetPosition(new Vector2(backButton.Right + 30, backButton.Bottom - backButton.Height / 2), WindowHAlign.Left, WindowVAlign.Middle);
            fieldWindow.AddChild(label);
        
            var deltaW = (PlatformPreferences.MenuWidth - 960) / 2;
            var girl = new Image(HolidayService.Instance.GirlImage, "girl");
            // The image's right edge lines up with the right edge of the centered 960 column, and
            // its bottom sits on the window's bottom.
            girl.SetPosition(Width - deltaW, Height, WindowHAlign.Right, WindowVAlign.Bottom);
            fieldWindow.AddChild(girl);

            // The share button is created only when sharing is possible. Otherwise `_shareButton`
            // stays null, and `GuiMenuItems` returns that null.
            if (ShareService.Instance.CanShare)
            {
                _shareButton = new SmallButton("bragBtn", "common/icon_share");
                _shareButton.SetPosition(Width - 15, Height - 15, WindowHAlign.Right, WindowVAlign.Bottom);
                _shareButton.Clicked += _OnShareButtonClicked;
                fieldWindow.AddChild(_shareButton);
            }

            // The window starts hidden. Rows are built only in the `Shown` handler, so the stats
            // reflect the data at display time.
            IsVisible = false;
            Shown += _OnShown;
        }
        public override bool OnLoad()
        {
            return true;
        }


        public override void OnUpdate(GameTime gameTime)
        {
            if (_scroll != null)
            {
                _scroll.Update(gameTime);
            }
        }

        public override void OnUnload()
        {
            // Removes every child the constructor added. Nothing in this class adds them back.
            ClearChildren();            
        }

        void _OnShown(Window window)
        {
            _CreateStats();
        }

        void _CreateStats()
        {
            // Without clearing first, each showing would add a second copy of every row.
            _scroll.ClearScroll();
            // The visible scroll area is the window height minus the top stripe.
            _scroll.SetScrollCursorWindowSize(0, Height - _upStripe.Height);

            _scroll.Spacing = 0;
            _scroll.SlowingCoef = 0.0125f;

            // Progress counts completed levels, plus medals, plus unlocked achievements. The
            // maximum allows two points per level plus every achievement. For example, with
            // MaxLevel 100 and 30 achievements, 50 completed, 40 medals and 10 unlocked give 100 /
            // 230, which rounds to 43%. Doubles are used so the ratio is not cut to zero by
            // integer division.
            double progress = DataService.Instance.Levels.CompletedLevelsNumber + DataService.Instance.CurrentMedals + AchievementService.AchievementsUnlockedNum;
            double progressMax = LevelPackService.MaxLevel * 2 + AchievementService.AchievementNum;
            int percentsProgress = (int)Math.Round(progress / progressMax * 100.0);

            // Rows of single spaces act as blank separators. They still take a panel background
            // and advance `_count`, so they shift the alternation.
            _AddEmptyValue();
            _AddStatsValue(" ", " ", false);
            _AddStatsValue("TOTAL PROGRESS", percentsProgress + "%", false);
            _AddStatsValue(" ", " ", false);   

            _AddStatsValue("Total distance driven", _GetString((int)DataService.Instance.GameStats.TotalDistanceDriven) + GE.LocalizationService.GetTranslation("m"), false);
            string achStr = AchievementService.AchievementsUnlockedNum + " / " + AchievementService.AchievementNum;
            _AddStatsValue("Achievements unlocked", achStr, false);
            _AddStatsValue(" ", " ", false);

            // Passing true shows the value in a `LocalPriceLabel` instead of a plain label.
            _AddStatsValue("Money earned from objectives", _GetString(DataService.Instance.EarnedMoney), true);
            _AddStatsValue("Bonus money from level of the day", _GetString(DataService.Instance.GameStats.TotalLOTDBonus), true);
            _AddStatsValue("Total money spent", _GetString(DataService.Instance.GameStats.TotalMoneySpent), true);
            _AddStatsValue(" ", " ", false);

            _AddStatsValue("Objectives completed", _GetString(DataService.Instance.GameStats.ObjectivesCompleted), false);
            _AddStatsValue("Levels played", _GetString(DataService.Instance.GameStats.LevelsPlayed), false);
            _AddStatsValue("Levels completed", _GetString(DataService.Instance.GameStats.LevelsCompleted), false);
            _AddStatsValue("Unique levels completed", DataService.Instance.GetLevelsProgressString(), false);
            _AddStatsValue("Coins collected", _GetString(DataService.Instance.GameStats.CoinsCollected), false);

            string medStr = _GetString(DataService.Instance.CurrentMedals) + " / " + _GetString(LevelPackService.MaxLevel);
            _AddStatsValue("Medals earned", medStr, false);

            _AddStatsValue("Levels of the day completed", _GetString(LevelOfThDayService.LevelsFinishedNum), false);
            _AddStatsValue(" ", " ", false);

            _AddStatsValue("Cars parked", _GetString(DataService.Instance.GameStats.CarsParked), false);
            _AddStatsValue("Trailers parked", _GetString(DataService.Instance.GameStats.TrailersParked), false);
            _AddStatsValue("Traffic collisions", _GetString(DataService.Instance.GameStats.TrafficCollisions), false);
            _AddStatsValue("Static car collisions", _GetString(DataService.Instance.GameStats.StaticCarCollisions), false);
            _AddStatsValue("Boundaries hit", _GetString(DataService.Instance.GameStats.BoundariesHit), false);
            _AddStatsValue(" ", " ", false);

            _AddStatsValue("Red traffic light fines", _GetString(DataService.Instance.GameStats.RedTrafficLightFines), true);
            _AddStatsValue("Coins spent on fines", _GetString(DataService.Instance.GameStats.CoinsSpentOnFines), true);

            _AddStatsValue(" ", " ", false);

            // A blank row that carries the stamp image.
            _AddStatsValueWithStamp(" ", " ");
            
            // Extra blank rows pad the end of the list below the stamp.
            _AddStatsValue(" ", " ", false);
            _AddStatsValue(" ", " ", false);
            _AddStatsValue(" ", " ", false);
            _AddStatsValue(" ", " ", false);

            _AddEmptyValue();

            // The scroll starts directly beneath the top stripe, which matches the viewport height
            // set above.
            _scroll.SetPosition(0, _upStripe.Height, WindowHAlign.Left, WindowVAlign.Top);
        }

        void _BackButtonClicked(Window window)
        {
            RaiseBackMenuButtonClicked();
        }

        private void _AddEmptyValue()
        {
            var button = new Button();         

            // The spacer is a third of the panel height in HD builds and two thirds otherwise.
            if (Version.IsHD)
            {
                button.Size = new Vector2(Width, GE.AtlasManager["menu/panel_statistic_1"].Height / 3);
            }
            else
            {
                button.Size = new Vector2(Width, GE.AtlasManager["menu/panel_statistic_1"].Height * 2 / 3);
            }

            _scroll.AddNode(button);
        }
        private void _AddStatsValue(string name, string value, bool withCoinImage = false)
        {
            var button = _CreateScrollItem(name, value, withCoinImage);
            _scroll.AddNode(button);
        }

        private void _AddStatsValueWithStamp(string name, string value)
        {
            var button = _CreateScrollItem(name, value,false);

            var stamp = new Image("menu/stamp_torralio", "stamp");
            Random rnd = new Random();
            // `rnd.Next(-1, 2)` yields -1, 0 or 1, and `rnd.Next(10, 20)` yields 10 to 19. The
            // stamp is therefore either upright or tilted either way by between Pi/19 and Pi/10
            // radians.
            stamp.RenderNode.Rotation = rnd.Next(-1, 2) * MathHelper.Pi / rnd.Next(10, 20);
            // The stamp is centered horizontally on the row, 10 pixels from its top.
            stamp.SetPosition(button.Width / 2, 10, WindowHAlign.Center, WindowVAlign.Top);
            button.AddChild(stamp);
            _scroll.AddNode(button);
        }

        private Button _CreateScrollItem(string name, string value, bool withCoinImage)
        {
            string bgName;
            // Pre-increment means the very first row gets `panel_statistic_2`, the second gets
            // `panel_statistic_1`, and so on.
            if ((++_count % 2) == 1)
            {
                bgName = "menu/panel_statistic_2";
            }
            else
            {
                bgName = "menu/panel_statistic_1";
            }
            var back = new Image(bgName, "img");
            var button = new Button();
            // The row spans the full window width and is as tall as its background panel.
            button.Size = new Vector2(Width, back.Height);

            button.AddChild(back);

            int deltaW = (PlatformPreferences.MenuWidth - 960) / 2;
            // The panel is inset 20 pixels into the centered 960 column and vertically centered in
            // the row.
            back.SetPosition(deltaW + 20, button.Height / 2, WindowHAlign.Left, WindowVAlign.Middle);

            float dx = 32f;

            var nameLabel = new Label("supafont_28.fnt", name);
            nameLabel.Color = Color.Black;
            // Names sit 40 pixels in from the panel's left edge, centered on its height.
            nameLabel.SetPosition(40, back.Height / 2, WindowHAlign.Left, WindowVAlign.Middle);
            back.AddChild(nameLabel);


            Window valueLabel;

            if (withCoinImage)
            {
                valueLabel = new LocalPriceLabel("supafont_28.fnt", value.ToString());
                (valueLabel as LocalPriceLabel).Color = Color.Black;
            }
            else
            {
                valueLabel = new Label("supafont_28.fnt", value.ToString());
            }

            valueLabel.Color = Color.Black;
            // Values start at two thirds of the panel width plus 32. A 900-wide panel, for
            // example, puts them at x = 632.
            valueLabel.SetPosition(back.Width * 2 / 3 + dx, back.Height / 2, WindowHAlign.Left, WindowVAlign.Middle);
            back.AddChild(valueLabel);

            return button;
        }

        private string _GetString(int val)
        {
            return DataService.GetSeparatedString(val);
        }

        /// <summary>
        /// Appends val1 as a rounded percentage of val2. For example, 3 and 4 give 75 in the
        /// parentheses. A zero val2 gives "(0%)" instead of dividing by zero.
        /// </summary>
        private string _GetStringWithPercents(int val1, int val2)
        {
            if (val2 == 0)
            {
                return _GetString(val1) + " (0%)";
            }
            return _GetString(val1) + " (" + Math.Round(((float)val1 / (float)val2) * 100f) + "%)";
        }


        SmallButton _shareButton;

        /// <summary>
        /// As an event handler this must be `async void`. It just awaits the share flow.
        /// </summary>
        async void _OnShareButtonClicked(Window window)
        {
            await _ShareAsync();
        }

        async Task _ShareAsync()
        {
            // The button is hidden while the share runs and shown again only after `Share`
            // completes.
            _shareButton.IsVisible = false;

            var text = string.Format("I park like a pro!");
            
            await ShareService.Instance.Share(text, true);
            
            _shareButton.IsVisible = true;
        }

        public override Window[][] GuiMenuItems
        {
            get
            {
                // A single navigation row holding the scroll and the share button. The share
                // button is null when sharing is unavailable.
                return new[] { new Window[] { _scroll, _shareButton } };
            }
        }

        public override Window GuiMenuItem
        {
            get
            {
                // The scroll is the default focused item.
                return _scroll;
            }
        }
    }
}
