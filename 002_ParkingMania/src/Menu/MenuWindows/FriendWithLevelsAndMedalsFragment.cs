/*
 * A friend plate that shows the friend's completed-level count or medal count, each with its icon.
 * When animated, the plate cross-fades between the two every four seconds while it is shown. The
 * two sub-windows overlap at the same spot and differ only in alpha. OnShown starts a swap that
 * reschedules itself through the scheduler, and OnHidden and Dispose end the loop and both fades.
 * The same file holds three small layout helpers. One is a price label sized to its text, another
 * adds a coin or other icon to the left of the price, and the third is a strip that repeats one
 * tile across the menu width.
 */
#region using

using System;
using System.Linq;
using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services;
using Ixrivan.Engine.Services.Schedule;
using Microsoft.Xna.Framework;
using ParkingMania.Menu;
using ParkingMania.Services.Friends;

#endregion

namespace ParkingMania.Menu.MenuWindows
{
    public class FriendWithLevelsAndMedalsFragment : FriendPlateFragment
    {
        /// <summary>
        /// Gap, in units, between the user name and the icon row, and between an icon and its
        /// count.
        /// </summary>
        private const float OFFSET = 5;
        private static readonly TimeSpan SWAP_INTERVAL = TimeSpan.FromSeconds(4);
        private bool _isAnimated;
        private Window _medalsWnd;
        private Window _levelsWnd;
        private Label _levelsCountLabel;
        private Label _medalsCountLabel;

        private ScheduleEntry _timer;

        /// <summary>
        /// These fields are read by the two players' setter lambdas at each step. Setting them
        /// before Play lets one pair of players cross-fade in either direction.
        /// </summary>
        private Window _windowToFade;
        private Window _windowToShow;

        private AnimationPlayerBase _fadePlayer;
        private AnimationPlayerBase _showPlayer;

        public FriendWithLevelsAndMedalsFragment(bool isCurrentUser, bool isAnimated, bool startWithMedals) : base(isCurrentUser)
        {
            _isAnimated = isAnimated;
            if (isAnimated)
            {
                var fade = GE.AnimationStorage.GetAnimation<float>("alphaFade");
                var show = GE.AnimationStorage.GetAnimation<float>("alphaShow");
                _fadePlayer = new AnimationPlayer<float>(fade, a => _windowToFade.Alpha = a);
                _showPlayer = new AnimationPlayer<float>(show, a => _windowToShow.Alpha = a);
            }

            _medalsWnd = new Window("_medalsWnd");
            AddChild(_medalsWnd);
            _levelsWnd = new Window("_levelsWnd");
            AddChild(_levelsWnd);

            Image levelIcon = new Image("common/icon_level_complete", "levelIcon");
            _levelsWnd.AddChild(levelIcon);
            // The icon row sits just below the base plate's user name label.
            levelIcon.Position = new Vector2(_userName.X, _userName.Bottom + OFFSET);

            Image medalIcon = new Image("common/icon_medal", "medalIcon");
            _medalsWnd.AddChild(medalIcon);
            medalIcon.Position = levelIcon.Position;


            // Both counts start after the wider icon, so they line up at one x whichever
            // sub-window is visible.
            float iconWidth = Math.Max(levelIcon.Width, medalIcon.Width);

            // The placeholder text is replaced with the real count in Setup.
            _levelsCountLabel = new Label("supafont_32.fnt", "000"){Color = Color.Black, Name = "_levelsCountLabel"};
            _levelsWnd.AddChild(_levelsCountLabel);

            // The count is centred vertically on the medal icon's middle; both icons share that
            // position.
            _levelsCountLabel.SetPosition(new Vector2(_userName.X + iconWidth + OFFSET, medalIcon.Y + medalIcon.Height / 2), WindowHAlign.Left, WindowVAlign.Middle);
            _medalsCountLabel = new Label("supafont_32.fnt", "777"){Color = Color.Black, Name = "_medalsCountLabel"};
            _medalsWnd.AddChild(_medalsCountLabel);
            _medalsCountLabel.Position = _levelsCountLabel.Position;

            // Exactly one sub-window starts fully visible, chosen by startWithMedals.
            _medalsWnd.Alpha = startWithMedals ? 1 : 0;
            _levelsWnd.Alpha = startWithMedals ? 0 : 1;
        }

        public override void Setup(Friend user, int number = -1)
        {
            base.Setup(user, number);
            _levelsCountLabel.Text = user.LevelsCompleted.ToString();
            _medalsCountLabel.Text = user.Medals.ToString();
        }

        private void _StopAnimation()
        {
            // Ends any pending swap so that only one swap loop runs at a time.
            if (_timer != null)
            {
                _timer.Terminate();
                _timer = null;
            }
            if (_fadePlayer != null)
            {
                _fadePlayer.Stop();
            }
            if (_showPlayer != null)
            {
                _showPlayer.Stop();
            }
        }

        private void _SwapLevelsAndMedals()
        {
            _StopAnimation();
            if (!_isAnimated) return;

            // Whichever window is mostly visible now fades out. For example, medals at alpha 1
            // fade while levels go from hidden to shown.
            if (_medalsWnd.Alpha > 0.5)
            {
                _windowToFade = _medalsWnd;
                _windowToShow = _levelsWnd;
            }
            else
            {
                _windowToFade = _levelsWnd;
                _windowToShow = _medalsWnd;
            }

            GE.AnimationManager.Play(_fadePlayer);
            GE.AnimationManager.Play(_showPlayer);

            // The swap reschedules itself, so swaps repeat every SWAP_INTERVAL until
            // _StopAnimation terminates the entry.
            _timer = GE.SchedulerService.CallAfter(SWAP_INTERVAL, _SwapLevelsAndMedals);
        }

        public override void OnShown()
        {
            base.OnShown();
            if(_isAnimated)
            {
                _SwapLevelsAndMedals();
            }
        }

        public override void OnHidden()
        {
            _StopAnimation();
            base.OnHidden();
        }

        public override void Dispose()
        {
            // Reuses OnHidden to end the timer and the players, so no scheduled swap remains
            // pending once the plate is disposed.
            OnHidden();
            base.Dispose();
        }

    }

    public class PriceLabel : Window
    {
        protected Label _priceLabel;
        public PriceLabel(string fontName, string price)
        {
            _priceLabel = new Label(fontName, price);
            _priceLabel.Name = "price";
            // The wrapper takes the text's size, and UpdatePrice re-measures it after each change.
            Size = _priceLabel.Size;
            AddChild(_priceLabel);
            Name = "priceLabel";
        }

        public virtual void UpdatePrice(string price)
        {
            _priceLabel.Clear();
            _priceLabel.Text = price;
            Size = _priceLabel.Size;
        }
    }

    public class LocalPriceLabel : PriceLabel
    {
        Image _coin;
        public LocalPriceLabel(string fontName, string price) : base(fontName, price)
        {
            _coin = new Image("common/coin00", "coin");
            AddChild(_coin);
            // The base constructor sized the window to the text alone. This call lays the price
            // out beside the icon and resizes the window to fit both.
            UpdatePrice(price);
        }

        /// <summary>
        /// Same layout with another icon (a ticket, say), drawn at iconScale of its atlas size.
        /// </summary>
        public LocalPriceLabel(string fontName, string price, string iconName, float iconScale) : base(fontName, price)
        {
            _coin = new Image(iconName, "coin");
            // The icon is scaled from its atlas size; for example, iconScale 0.5 on a 64×64 icon
            // gives 32×32.
            _coin.FixedSize = _coin.Size * iconScale;
            AddChild(_coin);
            UpdatePrice(price);
        }

        /// <summary>
        /// Uses the icon constructor at scale 1, then colours the price text through the Color
        /// property.
        /// </summary>
        public LocalPriceLabel(string fontName, string price, Color color, string iconName) : this(fontName, price, iconName, 1f)
        {
            Color = color;
        }

        public override void UpdatePrice(string price)
        {
            _priceLabel.Clear();
            _priceLabel.Text = price;
            // The price starts 5 units right of the icon and is centred on the icon's middle. For
            // example, with an icon 40 tall at Y 0 and text 30 tall, the text goes at Y 5.
            _priceLabel.Position = new Vector2(_coin.Width + 5, _coin.Y + _coin.Height / 2 - _priceLabel.Height / 2);
            // The width covers the icon, the 5-unit gap and the text, and the height is the taller
            // of the icon and the text.
            Size = new Vector2(_coin.Width + _priceLabel.Width + 5, Math.Max(_coin.Height, _priceLabel.Height));
        }

        public Color Color { get { return _priceLabel.Color; } set { _priceLabel.Color = value; } }
    }

    class TileWindow : Window
    {
        public TileWindow(string tileName, string name = "") : base(name)
        {
            float x = 0;
            float tileHeight = 0;
            // Tiles go left to right until x reaches the menu width. For example, with a width of
            // 1000 and tiles 300 wide, tiles sit at 0, 300, 600 and 900. The strip's height comes
            // from the last tile.
            while (x < PlatformPreferences.MenuWidth)
            {
                Image tile = new Image(tileName, "tile");
                tile.SetPosition(x, 0, WindowHAlign.Left, WindowVAlign.Top);
                AddChild(tile);
                x += tile.Width;
                tileHeight = tile.Height;
            }
            Size = new Vector2(PlatformPreferences.MenuWidth, tileHeight);
        }
    }
}
