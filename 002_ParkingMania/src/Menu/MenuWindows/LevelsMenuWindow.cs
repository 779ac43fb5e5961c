/*
 * Builds the level-selection menu: a scroll list of level plates, a friend list, rank and progress
 * buttons, and a back button. The constructor creates the widgets in a fixed order and fills the
 * scroll list through _CreateLevelsList. OnLoad hooks store events so pack prices update and a
 * purchase rebuilds the list, and OnUnload unhooks them and drops every widget. Level and
 * level-of-the-day plates raise StartSingleplayerGame with a level number, while pack plates
 * request a payment. On the first visit, showing the window starts a chain: rank help, rank
 * window, stats help, then the stats menu.
 */
using System.Collections.Generic;
using System.Threading;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.MenuWindows
{
    public class LevelsMenuWindow : MenuWindow
    {
        #region Fields and Properties

        /// <summary>
        /// Width given to the scroll cursor window in _CreateLevelsList.
        /// </summary>
        private float SCROLLING_WINDOWS_WIDTH = 100f;
        private ScrollWindow _levelsScroll;
        private FriendListFragment _friendList;
        private List<Button> _levelSubscribers;
        private List<Button> _packSubscribers;
        private List<LevelpackInAppButton> _levelPackButtons;
        /// <summary>
        /// Maps each level pack product id to its index in _levelPackButtons, or -1 when the
        /// current list has no purchase plate for that pack; ProductInfoReceived reads it.
        /// </summary>
        private Dictionary<ProductId, int> _levelPackButtonsIndeces;
        private RankMenuWindow _rankMenuWnd;
        private LevelOfTheDayButton _lotdScrollButton;
        /// <summary>
        /// Kept with _lotdScrollButton so OnShown can rebuild that button after the level of the
        /// day is regenerated.
        /// </summary>
        private LevelPackLevelOfTheDay _lotdLevelPack;
        private CancellationTokenSource _ctsFriendAvatars;

        private Button _rankButton;
        private FbSyncIndicator _fbSyncIndicator;
        private Button _backBtn;
        private LevelsProgressButton _levelsProgressBtn;
        private Window _upStripe;

        #endregion

        public LevelsMenuWindow()
            : base("levelsMenu")
        {
            _levelPackButtons = new List<LevelpackInAppButton>();
            _levelPackButtonsIndeces = new Dictionary<ProductId, int>();
            _levelSubscribers = new List<Button>();
            _packSubscribers = new List<Button>();

            // The initializer assigns the menu size to both this inner window and the menu itself,
            // so Width and Height below are the menu's size.
            var wnd = new Window
            {
                Size = Size = PlatformPreferences.MenuSize
            };
            AddChild(wnd);

            var bg = new TileWindow("menu/menu_levels_bg", "");
            // Anchored bottom-left at the menu height, so the background sits on the bottom edge.
            bg.SetPosition(0, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);
            wnd.AddChild(bg);

            _levelsScroll = new ScrollWindow();
            wnd.AddChild(_levelsScroll);

            _upStripe = new TileWindow("menu/menu_background_tile_up", "");
            wnd.AddChild(_upStripe);

            // Order matters: the progress button must exist before the rank button, which is
            // placed from its X, and _upStripe must exist before _CreateLevelsList reads its
            // height.
            CreateLevelsProgressUI(wnd);
            CreateRankButton(wnd);

            _CreateLevelsList();

            _backBtn = new Button("common/menu_button_back_off", "common/menu_button_back_on")
            {
                Position = new Microsoft.Xna.Framework.Vector2((PlatformPreferences.MenuWidth - 960) / 2, 0)
            };
            _backBtn.Clicked += _BackButtonClicked;
            wnd.AddChild(_backBtn);

            var backBtLabel = new Label("supafont_48.fnt", "Controls")
            {
                Color = Microsoft.Xna.Framework.Color.Black
            };
            // Placed 30 px right of the back button and centred vertically on it.
            backBtLabel.SetPosition(new Vector2(_backBtn.Right + 30, _backBtn.Bottom - _backBtn.Height / 2), WindowHAlign.Left, WindowVAlign.Middle);
            wnd.AddChild(backBtLabel);

            _fbSyncIndicator = new FbSyncIndicator();
            _fbSyncIndicator.SetPosition(Width - 10, Height - 10, WindowHAlign.Right, WindowVAlign.Bottom);
            wnd.AddChild(_fbSyncIndicator);

            _rankMenuWnd = new RankMenuWindow();
            // Closing the rank window on the first visit clears the first-time flag and opens the
            // stats help, continuing the chain started in OnShown.
            _rankMenuWnd.WindowClosed += context =>
            {
                GE.UiSystem.HideModal(_rankMenuWnd);
                if (DataService.Instance.Preferences.IsFirstTimeLevelsMenu)
                {
                    DataService.Instance.Preferences.IsFirstTimeLevelsMenu = false;
                    _ShowStatsHelp();
                }
            };

            // Added last, after the scroll list is positioned, because the friend list takes its X
            // from the scroll list and brings the earlier widgets back above itself.
            _AddFriendList(wnd);

            _ctsFriendAvatars = new CancellationTokenSource();

            // Starts hidden; the Shown handler refreshes the level-of-the-day button each time the
            // menu appears.
            IsVisible = false;
            Shown += OnShown;
            Hidden += OnHidden;
        }

        #region Overrides
        public override bool OnLoad()
        {
            //Reward system
            StoreService.Instance.ProductInfoReceived += ProductInfoReceived;
            // Unhooked in OnUnload; a purchase of any pack rebuilds the plate list.
            StoreService.Instance.PurchaseReceived += PurchaseReceived;
            return true;
        }

        /// <summary>
        /// ClearSubscriptions runs before the subscriber lists are cleared and nulled, so every
        /// plate's click handler is detached first. After this the window holds no widgets, which
        /// is why OnUpdate checks for null.
        /// </summary>
        public override void OnUnload()
        {
            _rankMenuWnd = null;
            _rankButton.Clicked -= RankButtonClicked;
            _rankButton = null;

            _fbSyncIndicator.Dispose();
            _fbSyncIndicator = null;

            _ctsFriendAvatars.Cancel();
            _ctsFriendAvatars = null;

            ClearSubscriptions();
            //Reward system
            StoreService.Instance.PurchaseReceived -= PurchaseReceived;
            StoreService.Instance.ProductInfoReceived -= ProductInfoReceived;
            _levelsProgressBtn = null;

            _levelSubscribers.Clear();
            _levelSubscribers = null;
            _packSubscribers.Clear();
            _packSubscribers = null;
            _levelPackButtons.Clear();
            _levelPackButtons = null;
            _levelPackButtonsIndeces.Clear();
            _levelPackButtonsIndeces = null;
            _lotdScrollButton = null;

            _levelsScroll.ClearScroll();
            _levelsScroll = null;

            _DisposeFriendList();

            ClearChildren();
        }
        public override void OnUpdate(GameTime gameTime)
        {
            if (_levelsScroll != null)
            {
                _levelsScroll.Update(gameTime);
            }
            if (_friendList != null)
            {
                _friendList.Update(gameTime);
            }
        }
        #endregion

        #region Controls Initialization
        private void _DisposeFriendList()
        {
            if (_friendList != null)
            {
                _friendList.Dispose();
                _friendList = null;
            }
        }
        /// <summary>
        /// Disposes any earlier friend list first. The list fills the height from the stripe's
        /// bottom to the menu's bottom and starts 10 px below the stripe at the scroll list's X.
        /// Because it is added last, the stripe and top buttons are brought to the front so it does
        /// not cover them.
        /// </summary>
        private void _AddFriendList(Window wnd)
        {
            _DisposeFriendList();

            var topYPos = _upStripe.Bottom;
            _friendList = new FriendListFragment(
                Height - topYPos,
                new Vector2(_levelsScroll.X, topYPos + 10f),
                FriendListFragment.PlateType.LevelsAndMedals
            );
            wnd.AddChild(_friendList);
            _upStripe.BringToFront();
            _backBtn.BringToFront();
            _rankButton.BringToFront();
            _levelsProgressBtn.BringToFront();
        }
        private void CreateLevelsProgressUI(Window wnd)
        {
            _levelsProgressBtn = new LevelsProgressButton();
            // Right-aligned to the right edge of the 960 column with a 10 px margin, 20 px from
            // the top.
            _levelsProgressBtn.Position = new Vector2(PlatformPreferences.MenuWidth - (PlatformPreferences.MenuWidth - 960) / 2 - _levelsProgressBtn.Width - 10, 20f);
            _levelsProgressBtn.Clicked += _LevelProgressButtonClicked;
            _levelsProgressBtn.Update();
            wnd.AddChild(_levelsProgressBtn);
        }
        private void CreateRankButton(Window wnd)
        {
            _rankButton = new RankButton();
            _rankButton.Clicked += RankButtonClicked;
            // Placed 10 px left of the progress button, at the same Y.
            _rankButton.Position = new Vector2(_levelsProgressBtn.X - _rankButton.Width - 10, _levelsProgressBtn.Position.Y);
            wnd.AddChild(_rankButton);
        }
        /// <summary>
        /// Rebuilds all plates; called from the constructor and after a purchase. The three pack
        /// ids are reset to -1 so ProductInfoReceived finds a key for each pack even when its
        /// purchase plate is not shown.
        /// </summary>
        private void _CreateLevelsList()
        {
            ClearSubscriptions();
            _levelPackButtons.Clear();
            _levelPackButtonsIndeces.Clear();
            _levelPackButtonsIndeces.Add(ProductId.LevelPack1, -1);
            _levelPackButtonsIndeces.Add(ProductId.LevelPack2, -1);
            _levelPackButtonsIndeces.Add(ProductId.LevelPack3, -1);

            _levelsScroll.ClearScroll();
            _levelsScroll.SetScrollCursor(new Image("common/menu_level_scroll", "scrollCursor"));
            // The cursor window height fills the space below the stripe, less 20 px.
            _levelsScroll.SetScrollCursorWindowSize(SCROLLING_WINDOWS_WIDTH, PlatformPreferences.MenuHeight - _upStripe.Height - 20);

            // One branch per pack, in this order: the level-of-the-day pack gets its own button,
            // an opened pack gets one plate per level, a closed purchasable pack gets a purchase
            // plate, and a closed conditional pack gets an objective plate. Any other pack adds
            // nothing.
            foreach (var lp in GCS.LevelPackService.LevelPacks)
            {
                if (lp is LevelPackLevelOfTheDay)
                {
                    CreateLOTDPlates(_levelsScroll, lp as LevelPackLevelOfTheDay);
                }
                else if (lp.IsOpened)
                {
                    CreateLevelPlates(_levelsScroll, lp);
                }
                else if (lp is LevelPackIAP)
                {
                    CreatePackIAP(_levelsScroll, lp as LevelPackIAP);
                }
                else if (lp is LevelPackCondition)
                {
                    CreatePackLevels(_levelsScroll, lp as LevelPackCondition);
                }
            }

            // Right edge aligned with the 960 column, 15 px below the stripe; the list then
            // scrolls to the first plate not yet passed.
            _levelsScroll.Position = new Vector2(PlatformPreferences.MenuWidth - (PlatformPreferences.MenuWidth - 960) / 2 - _levelsScroll.VisibleScollWindowSize.X, _upStripe.Height + 15);
            _levelsScroll.SetScrollToNodePosition(GCS.LevelPackService.FirstUnpassedPlateNum);
        }
        /// <summary>
        /// No click handler is attached here; ReconstructLevelOfTheDayButton, called from OnShown,
        /// attaches it.
        /// </summary>
        private void CreateLOTDPlates(ScrollWindow parent, LevelPackLevelOfTheDay lp)
        {
            var btn = new LevelOfTheDayButton(lp);
            btn.Reconstruct(lp);
            parent.AddNode(btn);

            _lotdScrollButton = btn;
            _lotdLevelPack = lp;
        }
        /// <summary>
        /// Attaches the handler only when the pack is opened. The caller must detach first, as
        /// OnShown does, or a click would fire twice.
        /// </summary>
        private void ReconstructLevelOfTheDayButton(LevelOfTheDayButton button, LevelPackLevelOfTheDay lp)
        {
            button.Reconstruct(lp);
            if (lp.IsOpened)
            {
                button.Clicked += LOTDBtnClicked;
            }
        }
        private void LOTDBtnClicked(Window window)
        {
            DataService.Instance.IsLOTDLevel = true;
            StartSingleplayerGame(GCS.LevelOfThDayService.CurrentLevelOfTheDay);
        }
        /// <summary>
        /// LevelFirst to LevelLast is inclusive, so a pack of 10..19 gives ten plates. Completed
        /// levels get a played plate built from their data, and every other level gets an open
        /// plate. Tag stores the level index that LevelButtonClicked parses back.
        /// </summary>
        private void CreateLevelPlates(ScrollWindow parent, LevelPack lp)
        {
            var levels = DataService.Instance.Levels;
            for (int i = lp.LevelFirst; i <= lp.LevelLast; i++)
            {
                var levelData = levels[i];
                Button btn = null;
                if (levelData != null && levelData.IsCompleted)
                {
                    btn = new LevelPlayedButton(levelData);
                }
                else
                {
                    btn = new LevelOpenButton(i);
                }

                btn.Clicked += LevelButtonClicked;
                _levelSubscribers.Add(btn);
                parent.AddNode(btn);
                btn.Tag = i;
            }
        }
        private void CreatePackIAP(ScrollWindow parent, LevelPackIAP lp)
        {
            var btn = new LevelpackInAppButton(lp);
            // Tag holds the ProductId that LevelPackButtonClicked casts back. The recorded index
            // is Count - 1 taken right after the add, which is the new button's position.
            btn.Tag = lp.InAppID;
            btn.Clicked += LevelPackButtonClicked;
            _packSubscribers.Add(btn);

            _levelPackButtons.Add(btn);
            _levelPackButtonsIndeces[lp.InAppID] = _levelPackButtons.Count - 1;

            parent.AddNode(btn);
        }
        private void CreatePackLevels(ScrollWindow parent, LevelPackCondition lp)
        {
            // Objective plates get no click handler and are not tracked.
            var btn = new LevelpackObjectiveButton(lp);
            parent.AddNode(btn);
        }
        #endregion

        /// <summary>
        /// Detaches handlers from tracked plates and empties the lists. The level-of-the-day button
        /// keeps its reference and only loses its handler; removing a handler that was never added
        /// does nothing in C#.
        /// </summary>
        private void ClearSubscriptions()
        {
            if (_levelSubscribers != null)
            {
                foreach (var levelButton in _levelSubscribers)
                {
                    levelButton.Clicked -= LevelButtonClicked;
                }
                _levelSubscribers.Clear();
            }
            if (_packSubscribers != null)
            {
                foreach (var packButton in _packSubscribers)
                {
                    packButton.Clicked -= LevelPackButtonClicked;
                }
                _packSubscribers.Clear();
            }

            if (_lotdScrollButton != null)
            {
                _lotdScrollButton.Clicked -= LOTDBtnClicked;
            }
        }

        private void OnShown(Window window)
        {
            if (_friendList != null)
            {
                _friendList.OnShown();
            }

            // The level of the day is regenerated on every show. Detaching before the rebuild
            // keeps exactly one click handler attached.
            GCS.LevelOfThDayService.Generate();
            _lotdScrollButton.Clicked -= LOTDBtnClicked;
            ReconstructLevelOfTheDayButton(_lotdScrollButton, _lotdLevelPack);

            // First visit only: rank help, then the rank window, then stats help, then the stats
            // menu.
            if (DataService.Instance.Preferences.IsFirstTimeLevelsMenu)
            {
                _ShowRankHelpMenu();
            }
        }
        private void OnHidden(Window window)
        {
            if (_friendList != null)
            {
                _friendList.OnHidden();
            }
        }

        #region Menu Buttons Handlers

        /// <summary>
        /// Called when rank button displaying with amount of coins is clicked by user.
        /// </summary>
        /// <param name="window">Rank button itself.</param>
        private void RankButtonClicked(Window window)
        {
            GE.UiSystem.ShowModal(_rankMenuWnd);
        }
        private void _LevelProgressButtonClicked(Window window)
        {
            // Moves to the sibling menu registered under "statsMenu" on the parent.
            RaiseNextMenuButtonClicked(Parent["statsMenu"]);
        }

        /// <summary>
        /// Called when one of the levels buttons is clicked by user.
        /// Raise StartSingleplayerGame event.
        /// </summary>
        /// <param name="window">Level button.</param>
        private void LevelButtonClicked(Window window)
        {
            DataService.Instance.IsLOTDLevel = false;
            // Tag holds the boxed level index set in CreateLevelPlates; it is turned to text and
            // parsed back to an int.
            StartSingleplayerGame(int.Parse(window.Tag.ToString()));
        }

        /// <summary>
        /// Called when one of the levelspack buttons is clicked by user.
        /// Requests payment for the levelpack.
        /// </summary>
        /// <param name="window">Levelpack button.</param>
        private void LevelPackButtonClicked(Window window)
        {
            // Unboxes the id stored in Tag by CreatePackIAP; ids other than the three packs do
            // nothing.
            ProductId productId = (ProductId)window.Tag;
            switch (productId)
            {
                case ProductId.LevelPack1:
                    this.BuyLevelPack1ButtonClicked(window);
                    break;
                case ProductId.LevelPack2:
                    this.BuyLevelPack2ButtonClicked(window);
                    break;
                case ProductId.LevelPack3:
                    this.BuyLevelPack3ButtonClicked(window);
                    break;
            }
        }

        public delegate void StartSingleplayerGameButtonClicked(int levelNum);
        /// <summary>
        /// Starts with an empty handler so raising it needs no null check.
        /// </summary>
        public event StartSingleplayerGameButtonClicked StartSingleplayerGame = levelNum => { };

        private void _ShowRankHelpMenu()
        {
            // The help window is placed at the rank button so it can point at it.
            var wnd = new RankHelpMenu(_rankButton.Position);
            wnd.WindowClosed += _RankHelpMenuClosed;
            GE.UiSystem.ShowModal(wnd);
        }
        private void _RankHelpMenuClosed(Window window)
        {
            var rank = window as RankHelpMenu;
            // Unhooks the handler so the closed help window holds no reference back to this menu,
            // then opens the rank window, whose close handler continues the first-visit chain.
            rank.WindowClosed -= _RankHelpMenuClosed;

            GE.UiSystem.HideModal(window);
            window = null;
            RankButtonClicked(null);
        }
        private void _ShowStatsHelp()
        {
            var wnd = new StatsHelpWindow(_levelsProgressBtn.Position);
            wnd.WindowClosed += _StatsHelpMenuClosed;
            GE.UiSystem.ShowModal(wnd);
        }
        private void _StatsHelpMenuClosed(Window window)
        {
            var rank = window as StatsHelpWindow;
            rank.WindowClosed -= _StatsHelpMenuClosed;

            GE.UiSystem.HideModal(window);
            window = null;
            // Ends the first-visit chain by moving to the stats menu.
            _LevelProgressButtonClicked(null);
        }

        private void BuyLevelPack1ButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.LevelPack1);
        }
        private void BuyLevelPack2ButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.LevelPack2);
        }
        private void BuyLevelPack3ButtonClicked(Window window)
        {
            StoreService.Instance.RequestPayment(ProductId.LevelPack3);
        }

        /// <summary>
        /// Called when back button is clicked by user.
        /// Raise backButtonClick event.
        /// </summary>
        /// <param name="window">Back button.</param>
        private void _BackButtonClicked(Window window)
        {
            RaiseBackMenuButtonClicked();
        }

        #endregion

        #region Reward System Handlers

        /// <summary>
        /// Only the three packs are handled; the dictionary has a key for each from
        /// _CreateLevelsList. An index of -1 means that pack has no purchase plate, so no price is
        /// updated.
        /// </summary>
        private void ProductInfoReceived(ProductInfo info)
        {
            if (info.ProductId == ProductId.LevelPack1 ||
                info.ProductId == ProductId.LevelPack2 ||
                info.ProductId == ProductId.LevelPack3)
            {
                var btnInd = _levelPackButtonsIndeces[info.ProductId];
                if (btnInd > -1)
                {
                    var btn = _levelPackButtons[btnInd];
                    if (btn == null) { return; }
                    btn.UpdatePrice(info.FormattedPriceString);
                }
            }
        }
        /// <summary>
        /// Called when one of the products (levelpacks) have been purchased by user.
        /// </summary>
        /// <param name="id">ID of product.</param>
        private void PurchaseReceived(ProductId id)
        {
            // A purchase of All or any single pack rebuilds the list, so bought packs show level
            // plates instead of purchase plates.
            switch (id)
            {
                case ProductId.All:
                case ProductId.LevelPack1:
                case ProductId.LevelPack2:
                case ProductId.LevelPack3:
                    _CreateLevelsList();
                    break;
            }
        }

        #endregion

        public override Window GuiMenuItem
        {
            get { return _levelsScroll; }
        }
        /// <summary>
        /// Navigation grid: the leading null leaves the first cell of the top row empty, with the
        /// rank and progress buttons after it; the friend list and scroll list form the second row.
        /// </summary>
        public override Window[][] GuiMenuItems
        {
            get
            {
                return new[]
                {
                    new Window[] {null, _rankButton, _levelsProgressBtn},
                    new Window[] {_friendList, _levelsScroll}
                };
            }
        }
    }
}
