/*
 * Builds and drives the in-level heads-up bar, a translucent strip to the right of the pause
 * button with a collected-coins counter, the player's money, up to eight car-life icons with a
 * gold-car variant, a buy-lives button and a red-light warning that fades in and out. The
 * constructor lays everything out once and subscribes to the level model, the money service and
 * the store service. Those notifications then call Update, UpdateCoinsAndMoney or UpdateCarLives
 * to refresh text and visibility. Dispose has to be called to detach the window and remove those
 * subscriptions. The back key and gamepad Start are turned into pause-button clicks.
 */
using System;

using Ixrivan.Engine;
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Input;
using Ixrivan.Engine.Services.Render2D;
using Ixrivan.Engine.Services.Render2D.Nodes;

using Microsoft.Xna.Framework;

using ParkingMania.Model;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.GameWindows
{
    public class GameHudBarWindow : Window, IDisposable, IBackKeyHandler, IGamepadButtonHandler
	{
        /// <summary>
        /// Raised on every click of the buy-lives button; the bar does nothing else with that
        /// click.
        /// </summary>
        public event Action BuyLivesButtonClicked = () => {};
        /// <summary>
        /// Raised only by a bar that made its own pause button (the constructor without one).
        /// </summary>
        public event Action PauseButtonClicked = () => {};

        private Image _coinsImage, _moneyImage;
        private Label _coinsLabel, _moneyLabel;
        /// <summary>
        /// Eight life icons with index 0 rightmost: 0 to 4 use the ordinary car icon and 5 to 7 the
        /// extra-life icon.
        /// </summary>
        private Image[] _lives;
        /// <summary>
        /// Drawn in the slot of _lives[0] and shown instead of that icon when the level has the
        /// golden car.
        /// </summary>
        private Image _goldLife;
        private Button _buyLivesBtn;
        private Image _redLightImage;
        private FrameSprite _redLightGlow;
        private AnimationBase<float> _redLightAnimation;
        /// <summary>
        /// Non-null only while the red-light fade is running; the finish callback clears it, and
        /// _OnRanRedLight uses it to choose between restarting and starting.
        /// </summary>
        private AnimationPlayerBase _redLightAnimPlayer;

        /// <summary>
        /// Left edge of the coin counter, 20 units to the right of the pause button's right edge.
        /// </summary>
        private float _xForElements;

        private const int TIMER_OFFSET = 12;

        /// <summary>
        /// Called on each UpdateCarLives for the current number of car lives; the bar keeps no
        /// count of its own.
        /// </summary>
        private Func<int> _carLivesCountFunc;
        private LevelModel _levelModel;
        private Button _pauseButton;
        public Button Bar { get; private set; }
        public Button PauseButton { get { return _pauseButton; } }
        public Button BuyLifeButton { get { return _buyLivesBtn; } }

        public Vector2 GoldenCarImagePosition { get { return _goldLife.Position; } }

        public GameHudBarWindow(
            Window parent,
            Button pauseButton, Func<int> carLivesCountFunc,
            LevelModel levelModel)
        {
            _pauseButton = pauseButton;
            // The window takes the pause button's full height, while the visible strip is two
            // thirds of it.
            float barHeight = _pauseButton.Height;
            float x = _pauseButton.Right;
            // Новые элементы располагаются правее кнопки паузы.
            Name = "GameHudBarWindow";

            _xForElements = x + 20;
            _carLivesCountFunc = carLivesCountFunc;
            _levelModel = levelModel;

            Size = new Vector2(PlatformPreferences.MenuWidth, barHeight);
            Bar = new Button("bar");
            Bar.Size = new Vector2(Width, barHeight * 2 / 3f);
            AddChild(Bar);
            // Black at alpha 128 of 255, so the level shows through the strip.
            Bar.AddRenderNode(new ColorSprite(new Color(0, 0, 0, 128)) { Size = Bar.Size });

            _coinsImage = new Image("game_common/coin_icon", "coinsImage");
            // Shows collected over total: 12 coins with 5 left reads "7 / 12". UpdateCoinsAndMoney
            // rebuilds the same text.
            _coinsLabel = new Label(
                "supafont_23.fnt",
                string.Format(
                    "{0} / {1}",
                    _levelModel.CoinsTotalCount - _levelModel.CoinsLeftCount,
                    _levelModel.CoinsTotalCount));

            _coinsImage.SetPosition(
                _xForElements,
                Bar.Height / 2,
                WindowHAlign.Left, WindowVAlign.Center);
            _coinsLabel.SetPosition(
                _coinsImage.Right + 5,
                Bar.Height / 2,
                WindowHAlign.Left, WindowVAlign.Center);

            Bar.AddChild(_coinsImage);
            Bar.AddChild(_coinsLabel);

            _moneyImage = new Image("common/coin00", "moneyImage");
            // Starts as a single space; the amount appears on the first UpdateCoinsAndMoney, from
            // Update or a MoneyChanged notification.
            _moneyLabel = new Label("supafont_23.fnt", " ");

            // Placed from the coin label's width at construction; later changes to the coin text
            // do not move it.
            _moneyImage.SetPosition(
                _coinsLabel.Right + 30,
                Bar.Height / 2,
                WindowHAlign.Left, WindowVAlign.Center);
            _moneyLabel.SetPosition(
                _moneyImage.Right + 5,
                Bar.Height / 2,
                WindowHAlign.Left, WindowVAlign.Center);

            Bar.AddChild(_moneyImage);
            Bar.AddChild(_moneyLabel);

            _lives = new Image[8];

            // 5 обычных жизней.
            for (int i = 0; i < 5; i++)
            {
                _lives[i] = new Image("game_common/menu_car_icon", "life" + (i + 1).ToString());
            }
            // 3 экстра жизни.
            for (int i = 5; i < 8; i++)
            {
                _lives[i] = new Image("common/menu_car_icon_extra", "life" + (i + 1).ToString());
            }

            // Lays the icons out from the right edge leftwards, each step moving left by the icon
            // width plus a 7-unit gap, so _lives[0] ends rightmost and _lives[7] leftmost.
            float xForLifes = Width;
            foreach (Image image in _lives)
            {
                xForLifes -= image.Width + 7;
                image.SetPosition(
                    xForLifes,
                    Bar.Height / 2,
                    WindowHAlign.Left, WindowVAlign.Center);
                Bar.AddChild(image);
            }

            _goldLife = new Image("game_common/menu_car_gold_icon", "goldLife");
            _goldLife.IsVisible = false;
            _goldLife.Position = _lives[0].Position;
            Bar.AddChild(_goldLife);

            _buyLivesBtn = new Button(
                "game/buy_life_button_off", "game/buy_life_button_on",
                "buyLivesBtn");
            _buyLivesBtn.HorizontalAlignment = HorizontalAlignment.Center;
            _buyLivesBtn.VerticalAlignment = VerticalAlignment.Center;
            // A Vector2 built from one value grows width and height by the same amount, so the
            // button ends exactly Bar.Height tall: a 30-high button on a 40-high bar grows by 10
            // each way.
            _buyLivesBtn.Size += new Vector2(Bar.Height - _buyLivesBtn.Height);
            _buyLivesBtn.Clicked += (btn) => BuyLivesButtonClicked();
            // Added to the window, not to Bar; its horizontal place is set later by
            // UpdateCarLives.
            AddChild(_buyLivesBtn);

            _redLightImage = new Image("game/hud/red_light", "_redLightImage");
            // Centred horizontally 150 units below the window top, and hidden until a red light is
            // run.
            _redLightImage.SetPosition(
                Width / 2f, 150f,
                WindowHAlign.Center, WindowVAlign.Top);
            _redLightImage.IsVisible = false;
            AddChild(_redLightImage);

            _redLightGlow = new FrameSprite(GE.AtlasManager["game/hud/red_light_glow"]);
            _redLightGlow.Scale = 4f;
            // The glow, scaled 4x, hangs off the light image at depth -0.01, and both get the same
            // alpha during the fade.
            _redLightImage.AddRenderNode(_redLightGlow, -0.01f);

            // The alpha curve over 3250 ms eases up to 1 by key time 250, holds at 1 through key
            // time 1250, then eases back to 0 at the end on an overshooting back curve.
            _redLightAnimation = new KeyFrameAnimation<float>(
                TimeSpan.FromMilliseconds(3250),
                new KeyFrame<float>[]
                {
                    new FloatLinearKeyFrame(1f,
                        KeyTime.FromTime(250),
                        InterpolationType.EaseOutQuad),
                    new FloatDiscreteKeyFrame(1f,
                        KeyTime.FromTime(1250)),
                    new FloatLinearKeyFrame(0f,
                        KeyTime.FromPercent(100),
                        InterpolationType.EaseInOutBack)
                });

            // These subscriptions keep the window reachable from the level model and both service
            // singletons until Dispose removes them.
            _levelModel.CoinsLeftChanged += Update;
            _levelModel.RanRedLight += _OnRanRedLight;
            MoneyService.Instance.MoneyChanged += OnMoneyChanged;
            StoreService.Instance.PurchaseReceived += OnPurchaseReceived;

            parent.AddChild(this);
        }

        /// <summary>
        /// Makes its own pause button at the top left of the parent, as the caller of the other
        /// constructor does, and reports its clicks through PauseButtonClicked. The camera is
        /// accepted for the caller's sake; the bar does not use it.
        /// </summary>
        public GameHudBarWindow(
            Window parent,
            Func<int> carLivesCountFunc,
            LevelModel levelModel,
            Func<RenderNode2D> cameraFunc)
            : this(parent, _CreatePauseButton(parent), carLivesCountFunc, levelModel)
        {
            _pauseButton.Clicked += (btn) => PauseButtonClicked();
        }

        /// <summary>
        /// Runs as an argument of the chained constructor, so the button exists and is already in
        /// the parent before the main constructor reads its height and right edge.
        /// </summary>
        private static Button _CreatePauseButton(Window parent)
        {
            var pauseButton = new Button("game_common/menu_button_pause_off", "game_common/menu_button_pause_on", "pauseBtn");
            pauseButton.Position = new Vector2(15.0f, 0.0f);
            parent.AddChild(pauseButton);
            return pauseButton;
        }

        public void Dispose()
        {
            // Takes the bar out of the parent's window tree.
            Parent = null;

            BuyLivesButtonClicked = null;
            PauseButtonClicked = null;

            // Removes exactly the handlers added in the constructor; without this the level model
            // and services would keep calling into a disposed window.
            _levelModel.CoinsLeftChanged -= Update;
            _levelModel.RanRedLight -= _OnRanRedLight;
            _levelModel = null;
            MoneyService.Instance.MoneyChanged -= OnMoneyChanged;
            StoreService.Instance.PurchaseReceived -= OnPurchaseReceived;

            // Stops a red-light fade that is still in progress.
            if (_redLightAnimPlayer != null)
            {
                _redLightAnimPlayer.Stop();
            }
        }

        /// <summary>
        /// Full refresh of counters and life icons; also the handler for CoinsLeftChanged.
        /// </summary>
        public void Update()
        {
            UpdateCoinsAndMoney();
            UpdateCarLives();
        }

        private void _OnRanRedLight()
        {
            if (_redLightAnimation != null)
            {
                // A red light during a running fade resets the same player rather than starting a
                // second one, so the alpha curve starts over.
                if (_redLightAnimPlayer != null)
                {
                    _redLightAnimPlayer.Reset();
                }
                else
                {
                    _redLightImage.IsVisible = true;

                    // Each step writes the value to the light and its glow; on finish the player
                    // reference is cleared and the light hidden, so the next red light starts a
                    // fresh player.
                    _redLightAnimPlayer = GE.AnimationManager.Play(_redLightAnimation, 0, (alpha) =>
                    {
                        _redLightImage.Alpha = alpha;
                        _redLightGlow.Alpha = alpha;
                    }, () => {
                        _redLightAnimPlayer = null;
                        _redLightImage.IsVisible = false;
                    });
                }
            }
        }

        private void UpdateCoinsAndMoney()
        {
            _coinsLabel.Text = string.Format("{0} / {1}",
                _levelModel.CoinsTotalCount - _levelModel.CoinsLeftCount,
                _levelModel.CoinsTotalCount);
            _moneyLabel.Text = MoneyService.Instance.CurrentMoneyString;
        }

        private void UpdateCarLives()
        {
            int carCount = _carLivesCountFunc.Invoke();
            _goldLife.IsVisible = DataService.Instance.IsGoldenCarOnLevel;
            
            // With the golden car, the gold icon takes _lives[0]'s slot and that icon is hidden: 3
            // lives with the golden car show gold, _lives[1] and _lives[2].
            _lives[0].IsVisible = carCount > 0 && _goldLife.IsVisible == false;
            for (int i = 1; i < _lives.Length; i++)
            {
                _lives[i].IsVisible = i < carCount;
            }
            
            if(_buyLivesBtn != null)
            {
                if (carCount > 0)
                {
                    // _lives[carCount - 1] is the leftmost icon shown, so the button sits just
                    // left of the row: 3 lives put its right edge at _lives[2].X. It shows only
                    // below five, the number of ordinary icons.
                    Image life = _lives[carCount - 1];
                    _buyLivesBtn.Right = life.X;
                    _buyLivesBtn.IsVisible = carCount < 5;
                }
                else
                {
                    // With no lives left, the gold icon is the anchor if the level has the golden
                    // car; without it the button is hidden.
                    if(DataService.Instance.IsGoldenCarOnLevel) 
                    {
                        _buyLivesBtn.Right = _goldLife.X;
                        _buyLivesBtn.IsVisible = carCount < 5;
                    }
                    else
                    { 
                        _buyLivesBtn.IsVisible = false;
                    }
                }
            }
        }

        /// <summary>
        /// Both arguments are ignored; the label reads the money text from MoneyService directly.
        /// </summary>
        private void OnMoneyChanged(int arg1, int arg2)
        {
            UpdateCoinsAndMoney();
        }

        private void OnPurchaseReceived(ProductId id)
        {
            // Only a golden-car purchase changes the HUD, refreshing the life icons so the gold
            // icon and buy button follow IsGoldenCarOnLevel; other products are ignored.
            switch(id)
            {
                case ProductId.GoldenCar:
                    UpdateCarLives();
				    break;
            }
        }

        #region IBackKeyHandler

        /// <summary>
        /// Back acts as a pause-button click and always reports the key as handled.
        /// </summary>
        bool IBackKeyHandler.OnBackKeyPressed()
        {
            _pauseButton.Click();

            return true;
        }

        #endregion

        #region IGamepadButtonHandler

        bool IGamepadButtonHandler.OnGamepadButton(GamepadButton button, bool isPressed)
        {
            // Start is ignored while the level is paused, and other buttons return false so that
            // other handlers get them.
            if (_levelModel.IsPaused == false && button == GamepadButton.ButtonStart)
            {
                // Clicks on press only, but returns true on release as well, so neither half of
                // the Start press reaches other handlers.
                if (isPressed)
                {
                    _pauseButton.Click();
                }
                
                return true;
            }

            return false;
        }

        #endregion
	}
}
