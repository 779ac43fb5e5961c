/*
 * A debug modal that flips global game and service flags and opens debug sub-screens. It lays out
 * blue buttons in up to three columns, all cloned from one template. Each sub-screen is opened by
 * hiding this modal and showing the sub-screen, and closing it reverses that swap. Several toggle
 * buttons are stored in fields so that _UpdateButtons can rewrite their captions from the current
 * static flag values, both when the window is shown and after each toggle. The performance and ads
 * sub-menus must therefore be built in the constructor before Shown can fire.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Render2D.Scenes;
using ParkingMania.Services;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using ParkingMania.Services.Facebook;
using ParkingMania.Services.Physics;
using ParkingMania.Services.Profiles;
using ParkingMania.Model;
using static ParkingMania.Services.GameContent.GCS;
using ParkingMania.Services.Ads;

namespace ParkingMania.Menu.MenuWindows
{
  /// <summary>
  /// Closes through RaiseWindowClosed for both the BACK button and the hardware back key. Dispose
  /// detaches the handlers it added to the long-lived Facebook service and to the achievements
  /// window.
  /// </summary>
  public sealed class DebugMenuWindow: ClosableModalWindow, IDisposable, IBackKeyHandler
  {
    /// <summary>
    /// Template with the blue background images and font. It is never added to a window itself;
    /// every main-menu, performance-menu and ads-menu button is a Clone of it, so changing its look
    /// changes all of them.
    /// </summary>
    private Button _btnToClone;
    private Button _freePurchases;
    private Button _physicsDebugView;
    private Button _rTreeBtn;
    private Button _trafficBtn;
    private Button _timestepBtn;
    private Button _aiSensorsBtn;
    private Button _renderSlideshowBtn;
    private Button _noAdsBtn;
    private Button _moreAdsBtn;
    private Button _testTorralioAdsBtn;
    /// <summary>
    /// Sub-screens that replace this modal while open. Their own back or close paths call
    /// ShowModal(this, false) to return here.
    /// </summary>
    private Window _labelsTestMenu;
    private Window _performanceMenu;
    private Window _adsMenu;
    private AchievementsDebugWindow _achsDebugWnd;
    private RanksDebugWindow _ranksDebugWnd;
    private TipsDebugMenuWindow _tipsDebugMenuWnd;
    private UiRectangle _labelsTestBg;
    private Label _testLabel;
    private bool _isMultiline;
    private bool _isVerticalScrollingEnabled;
    /// <summary>
    /// Cycles 0, 1, 2 for OFF, FAST and SLOW in _OnRenderSlideshowBtnClicked.
    /// </summary>
    private int _slideShowMode;

    /// <summary>
    /// forMainMenu adds the labels test screen and the AI sensors toggle, which are left out
    /// otherwise.
    /// </summary>
    public DebugMenuWindow(bool forMainMenu) : base("DebugMenuWindow", 0.7f)
    {
      _isMultiline = true;
      _isVerticalScrollingEnabled = true;
      // Starting at 2 when a slideshow is already running makes the next click wrap to 0 (OFF),
      // and starting at 0 makes it go to 1 (FAST).
      _slideShowMode = BasicRenderScene2D.IsSlideshow ? 2 : 0;
            
      _btnToClone = new Button
      {
        NormalImage = GE.AtlasManager["common/menu_button_blue_bg_off"],
        PressedImage = GE.AtlasManager["common/menu_button_blue_bg_on"],
        Font = "supafont_23.fnt"
      };

      // Buttons stack downward with a 5-unit gap, using y = previous Bottom + 5. For buttons of
      // height H, the rows sit at 0, H+5, 2H+10 and so on.
      float x = 0;
      float y = 0;

      var backBtn = _btnToClone.Clone() as Button;
      backBtn.Text = "BACK";
      backBtn.Name = "backBtn";
      backBtn.Position = new Vector2(x, y);
      backBtn.Clicked += OnBackButtonClicked;
      AddChild(backBtn);
      // _freePurchases is given no Text here; _UpdateButtons fills it in when the window is shown.
      y = backBtn.Bottom + 5;

      var makeHoliday = _btnToClone.Clone() as Button;
      makeHoliday.Text = "MAKE HOLIDAY NOW";
      makeHoliday.Name = "makeHoliday";
      makeHoliday.Position = new Vector2(x, y);
      makeHoliday.Clicked += MakeHolidayButtonClicked;
      AddChild(makeHoliday);
      y = makeHoliday.Bottom + 5;

      _freePurchases = _btnToClone.Clone() as Button;
      _freePurchases.Name = "FreePurchasesbtn";
      _freePurchases.Position = new Vector2(x, y);
      _freePurchases.Clicked += FreePurchasesButtonClicked;
      AddChild(_freePurchases);
      y = _freePurchases.Bottom + 5;

      var openAllLevels = _btnToClone.Clone() as Button;
      openAllLevels.Text = "OPEN ALL LEVELS";
      openAllLevels.Name = "openAllLevels";
      openAllLevels.Position = new Vector2(x, y);
      // Opens every level pack and then rebuilds the menu controller, so that menus already built
      // pick up the newly opened packs.
      openAllLevels.Clicked += delegate
      {
        LevelPackService.OpenAllPacks();
        ParkingManiaGame.Instance.ReloadMenuController();
      };
      AddChild(openAllLevels);
      y = openAllLevels.Bottom + 5;

      _physicsDebugView = _btnToClone.Clone() as Button;
      _physicsDebugView.Name = "_physicsDebugView";
      _physicsDebugView.Position = new Vector2(x, y);
      _physicsDebugView.Clicked += OnPhysicsDebugViewButtonClicked;
      AddChild(_physicsDebugView);
      y = _physicsDebugView.Bottom + 5;

      var clearProgress = _btnToClone.Clone() as Button;
      clearProgress.Text = "CLEAR PROGRESS";
      clearProgress.Name = "clearProgress";
      clearProgress.Position = new Vector2(x, y);
      clearProgress.Clicked += _OnClearProgressBtnClicked;
      AddChild(clearProgress);
      y = clearProgress.Bottom + 5;

      // Starts the second column one button width plus 5 to the right, back at the top.
      x = backBtn.Right + 5;
      y = 0;
      
      // Must run before _UpdateButtons is first called, because it creates _rTreeBtn, _trafficBtn,
      // _timestepBtn and _aiSensorsBtn.
      CreatePerformanceMenu(forMainMenu);

      var performanceBtn = _btnToClone.Clone() as Button;
      performanceBtn.Text = "PERFORMANCE MENU";
      performanceBtn.Name = "performanceBtn";
      performanceBtn.Position = new Vector2(x, y);
      // Hide before show, so that only the sub-menu is modal. Its BACK button swaps the two back
      // again.
      performanceBtn.Clicked +=
        delegate
        {
          GE.UiSystem.HideModal(this);
          GE.UiSystem.ShowModal(_performanceMenu, false);
        };
      AddChild(performanceBtn);
      y = performanceBtn.Bottom + 5;

      // The labels test screen and its button exist only for the main-menu variant. In the other
      // variant the next button takes this slot in the column.
      if (forMainMenu)
      {
        CreateLabelsTestMenu();

        var labelsTestBtn = _btnToClone.Clone() as Button;
        labelsTestBtn.Text = "LABELS TEST MENU";
        labelsTestBtn.Name = "labelsTestBtn";
        labelsTestBtn.Position = new Vector2(x, y);
        labelsTestBtn.Clicked +=
            delegate
            {
              GE.UiSystem.HideModal(this);
              GE.UiSystem.ShowModal(_labelsTestMenu, false);
            };
        AddChild(labelsTestBtn);
        y = labelsTestBtn.Bottom + 5;
      }

      // This creates _noAdsBtn, _moreAdsBtn and _testTorralioAdsBtn, which _UpdateButtons reads.
      CreateAdsMenu();
      var adsBtn = _btnToClone.Clone() as Button;
      adsBtn.Text = "ADS MENU";
      adsBtn.Name = "adsBtn";
      adsBtn.Position = new Vector2(x, y);
      adsBtn.Clicked +=
          delegate
          {
            GE.UiSystem.HideModal(this);
            GE.UiSystem.ShowModal(_adsMenu, false);
          };
      AddChild(adsBtn);
      y = adsBtn.Bottom + 5;
      
      var achsBtn = _btnToClone.Clone() as Button;
      achsBtn.Text = "ACHIEVEMENTS";
      achsBtn.Name = "achsBtn";
      achsBtn.Position = new Vector2(x, y);
      achsBtn.Clicked += delegate
      {
        GE.UiSystem.HideModal(this);
        GE.UiSystem.ShowModal(_achsDebugWnd, false);
      };
      AddChild(achsBtn);
      y = achsBtn.Bottom + 5;

      var ranksBtn = _btnToClone.Clone() as Button;
      ranksBtn.Text = "RANKS";
      ranksBtn.Name = "ranksBtn";
      ranksBtn.Position = new Vector2(x, y);
      ranksBtn.Clicked += delegate
      {
        GE.UiSystem.HideModal(this);
        GE.UiSystem.ShowModal(_ranksDebugWnd, false);
      };
      AddChild(ranksBtn);
      y = ranksBtn.Bottom + 5;
      
      // Created after achsBtn and ranksBtn even though their click delegates use them. The
      // delegates read the fields at click time, by which point the constructor has finished.
      _achsDebugWnd = new AchievementsDebugWindow();
      _achsDebugWnd.WindowClosed += _AchsDebugWndClosed;

      _ranksDebugWnd = new RanksDebugWindow();
      // Anonymous handler, so Dispose cannot detach it; only the achievements window uses a named
      // method that Dispose removes.
      _ranksDebugWnd.WindowClosed += delegate
      {
        GE.UiSystem.HideModal(_ranksDebugWnd);
        GE.UiSystem.ShowModal(this, false);
      };

      var fuseConfigBtn = _btnToClone.Clone() as Button;
      fuseConfigBtn.Text = "FUSE CONFIG";
      fuseConfigBtn.Name = "fuseConfigBtn";
      fuseConfigBtn.Position = new Vector2(x, y);
      fuseConfigBtn.Clicked += delegate
      {
        // Shows the config description text in a platform alert with OK and Cancel buttons.
        // Neither choice is acted on here.
        PlatformCommandsService.Instance.ShowAlert(Fuse.Instance.DebugConfigDescription, false, "OK", "Cancel");
      };
      AddChild(fuseConfigBtn);
      y = fuseConfigBtn.Bottom + 5;

      // The third column starts right of the second, measured from ranksBtn's right edge.
      x = ranksBtn.Right + 5;
      y = 0;

      var tipsBtn = _btnToClone.Clone() as Button;
      tipsBtn.Text = "TIPS";
      tipsBtn.Name = "tipsBtn";
      tipsBtn.Position = new Vector2(x, y);
      tipsBtn.Clicked += delegate
      {
        GE.UiSystem.HideModal(this);
        GE.UiSystem.ShowModal(_tipsDebugMenuWnd, false);
      };
      AddChild(tipsBtn);

      _tipsDebugMenuWnd = new TipsDebugMenuWindow();
      _tipsDebugMenuWnd.WindowClosed += delegate
      {
        GE.UiSystem.HideModal(_tipsDebugMenuWnd);
        GE.UiSystem.ShowModal(this, false);
      };

      // Subscribes to a long-lived service from this window; Dispose removes this handler again.
      FacebookService.Instance.SessionStateChanged += FacebookSessionStateChanged;
      // Refreshes all toggle captions each time the modal appears, so flags changed elsewhere
      // since the last showing are reflected.
      Shown += delegate
      { _UpdateButtons(); };
    }

    /// <summary>
    /// Blue debug button with the given text, placed at position inside parent. Used by the debug
    /// sub-screens, which lay their buttons out in columns from the returned button's bounds.
    /// </summary>
    public static SlicedButton CreateDebugButton(string name, string text, Vector2 position, Window parent)
    {
      var button = MenuPresets.CreateBlueButton(text, MenuPresets.Font23, name);
      button.Position = position;
      parent.AddChild(button);
      return button;
    }

    /// <summary>
    /// Rewrites the toggle captions from the static flags. It requires every one of these button
    /// fields to exist, including _aiSensorsBtn, which is still created when it is not added to the
    /// performance menu.
    /// </summary>
    private void _UpdateButtons()
    {
      // This one concatenates a bool, so the caption reads True or False rather than ON or OFF.
      _freePurchases.Text = "FREE PURCHASES: " + DebugDefines.IS_FREE_PURCHASES;
      _physicsDebugView.Text = "PHYSICS DEBUG VIEW: " + (PhysicsService.Instance.IsDebugViewEnabled ? "ON" : "OFF");
      _rTreeBtn.Text = "PRELOADED RTREE: " + (LevelLayers.IsUsingPreloadedRTree ? "ON" : "OFF");
      _trafficBtn.Text = "TRAFFIC: " + (TrafficService.IsTrafficOn ? "ON" : "OFF");
      _timestepBtn.Text = "TIMESTEP: " + (LevelModel.IsDoubleTimestep ? "2/60s" : "1/60s");
      _aiSensorsBtn.Text = "AI SENSORS: " + (TrafficService.UseSensorsInsteadOfRaycasts ? "ON" : "OFF");
      _noAdsBtn.Text = "NO ADS: " + (AdService.NoAds ? "ON" : "OFF");
      _moreAdsBtn.Text = "MORE ADS: " + (AdService.MoreAds ? "ON" : "OFF");
      _testTorralioAdsBtn.Text = "TEST TORRALIO ADS: " + (AdService.TestTorralioAds ? "ON" : "OFF");
    }
    
    /// <summary>
    /// Detaches the two named handlers that would otherwise keep this window referenced from the
    /// Facebook service and the achievements window.
    /// </summary>
    public void Dispose()
    {
      FacebookService.Instance.SessionStateChanged -= FacebookSessionStateChanged;
      _achsDebugWnd.WindowClosed -= _AchsDebugWndClosed;
    }

    private void _AchsDebugWndClosed(Window window)
    {
      GE.UiSystem.HideModal(window);
      GE.UiSystem.ShowModal(this, false);
    }

    /// <summary>
    /// Sends the back key through the same close path as the BACK button and reports the key as
    /// handled by returning true.
    /// </summary>
    public bool OnBackKeyPressed()
    {
      OnBackButtonClicked(null);
      return true;
    }

    private void OnBackButtonClicked(Window window)
    {
      RaiseWindowClosed(this);
    }

    private void MakeHolidayButtonClicked(Window window)
    {
      // Sets the forced-holiday flag, then reloads through the loading controller. NextController
      // is set before the change, so loading finishes in a rebuilt main menu that reads the flag.
      StoreData.IsForcedHoliday = true;
      ParkingManiaGame.Instance.LoadingController.NextController = ParkingManiaGame.Instance.MenuController;
      GE.ControllerService.Change(ParkingManiaGame.Instance.LoadingController, true);
    }

    private void FreePurchasesButtonClicked(Window window)
    {
      DebugDefines.IS_FREE_PURCHASES = !DebugDefines.IS_FREE_PURCHASES;
      _UpdateButtons();
    }

    private void OnPhysicsDebugViewButtonClicked(Window window)
    {
      PhysicsService.Instance.IsDebugViewEnabled = !PhysicsService.Instance.IsDebugViewEnabled;
      _UpdateButtons();
    }

    /// <summary>
    /// Declared async void, so the click returns at the first await. The profile reset and menu
    /// reload run only after ProfileReset completes, and any exception there reaches no caller.
    /// </summary>
    private async void _OnClearProgressBtnClicked(Window window)
    {
      // Saves the current user data, tagged with a reason string, before anything is reset.
      DataService.Instance.SaveUserData("before ClearProgress");

      // Takes one of two paths: when the reset needs an HTTP request it is awaited; otherwise a
      // local Facebook logout is done with no wait.
      if (FbSync.Instance.ProfileResetWillSendHttpRequest)
        await FbSync.Instance.ProfileReset();
      else
        FacebookService.Instance.Logout(false);

      // Local profile reset and menu rebuild come last on both paths.
      ProfileManager.Instance.ResetCurrentProfile();
      ParkingManiaGame.Instance.ReloadMenuController();
    }

    private void FacebookSessionStateChanged()
    {
      var isOpen = FacebookService.Instance.IsSessionOpen;
      var isOpening = FacebookService.Instance.IsSessionOpening;
    }

    /// <summary>
    /// Builds a screen for testing Label alignment, multiline and vertical scrolling. Note that
    /// Size, Width and Height here are this debug window's own, not _labelsTestMenu's.
    /// </summary>
    private void CreateLabelsTestMenu()
    {
      _labelsTestMenu = new Window("_labelsTestMenu");
      _labelsTestMenu.Size = PlatformPreferences.MenuSize;

      var button = new Button
      {
        NormalImage = GE.AtlasManager["menu/menu_selection_white_language_off"],
        PressedImage = GE.AtlasManager["menu/menu_selection_white_language_hover"],
        Font = "supafont_23.fnt"
      };

      // Dim full-size backdrop behind the test controls.
      var rect = new UiRectangle("bg");
      rect.Color = new Color(0f, 0f, 0f, 0.7f);
      rect.Size = Size;
      _labelsTestMenu.AddChild(rect);

      // Blue box at a quarter of the window size, centered. Each test label copies its position
      // and size.
      _labelsTestBg = new UiRectangle("_labelsTestBg");
      _labelsTestBg.Color = new Color(0f, 0f, 1f, 0.7f);
      _labelsTestBg.Size = Size * 0.25f;
      _labelsTestBg.SetPosition(Width / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Middle);
      _labelsTestMenu.AddChild(_labelsTestBg);

      // Closing uses btn.Parent, so the handler hides whichever window the button sits in, which
      // is _labelsTestMenu.
      var backBtn = button.Clone() as Button;
      backBtn.Text = "BACK";
      backBtn.Name = "backBtn";
      backBtn.Position = new Vector2(0, 0);
      backBtn.Clicked +=
        delegate (ButtonBase btn)
        {
          var modal = btn.Parent;
          GE.UiSystem.HideModal(modal);

          GE.UiSystem.ShowModal(this, false);
        };
      _labelsTestMenu.AddChild(backBtn);

      // Toggling multiline or scrolling only changes the flag and the caption. The label picks it
      // up the next time an alignment button recreates it.
      var isMultilineBtn = button.Clone() as Button;
      isMultilineBtn.Text = "Multiline: OFF";
      isMultilineBtn.Name = "isMultilineBtn";
      isMultilineBtn.Position = new Vector2(backBtn.Right + 5, 0);
      isMultilineBtn.Clicked +=
        delegate
        {
          _isMultiline = !_isMultiline;
          isMultilineBtn.Text = _isMultiline ? "Multiline: ON" : "Multiline: OFF";
        };
      _labelsTestMenu.AddChild(isMultilineBtn);

      var isVScroll = button.Clone() as Button;
      isVScroll.Text = "VScroll: OFF";
      isVScroll.Name = "isVScroll";
      isVScroll.Position = new Vector2(isMultilineBtn.Right + 5, 0);
      isVScroll.Clicked +=
        delegate
        {
          _isVerticalScrollingEnabled = !_isVerticalScrollingEnabled;
          isVScroll.Text = _isVerticalScrollingEnabled ? "VScroll: ON" : "VScroll: OFF";
        };
      _labelsTestMenu.AddChild(isVScroll);

      // Builds a 3x3 grid of alignment buttons. The row is i / 3 and the column is i % 3. For
      // example, i = 5 gives row 1 (Middle) and column 2 (Right), so the button is placed
      // mid-height against the right edge.
      var btns = new List<Button>(9);

      for (int i = 0; i < 9; i++)
      {
        var btn = button.Clone() as Button;

        // The top row sits below the back button, the middle row is centered vertically, and the
        // bottom row ends one back-button height plus 5 above the bottom edge.
        switch (i / 3)
        {
        case 0:
          btn.VerticalAlignment = VerticalAlignment.Top;
          btn.Y = backBtn.Height + 5;
          break;

        case 1:
          btn.VerticalAlignment = VerticalAlignment.Middle;
          btn.Y = (Height / 2) - (btn.Height / 2);
          break;

        default:
          btn.VerticalAlignment = VerticalAlignment.Bottom;
          btn.Bottom = Height - backBtn.Height - 5;
          break;
        }

        // The left column is at x 0, the middle column is centered, and the right column's right
        // edge meets the window width.
        switch (i % 3)
        {
        case 0:
          btn.HorizontalAlignment = HorizontalAlignment.Left;
          btn.X = 0;
          break;

        case 1:
          btn.HorizontalAlignment = HorizontalAlignment.Center;
          btn.X = (Width / 2) - (btn.Width / 2);
          break;

        default:
          btn.HorizontalAlignment = HorizontalAlignment.Right;

          btn.Right = Width;
          break;
        }

        btns.Add(btn);
      }

      // Each caption joins the two enum names, for example LeftTop, and a click applies that same
      // pair to the label's text alignment.
      foreach (var btn in btns)
      {
        btn.Text = btn.HorizontalAlignment + "" + btn.VerticalAlignment;
        btn.Clicked += OnLabelButtonClicked;
        _labelsTestMenu.AddChild(btn);
      }

      // Four resize buttons along the bottom edge, spaced one back-button width plus 5 apart. Each
      // resizes the blue box by 1 and copies its size onto the current label.
      var widthMinusBtn = button.Clone() as Button;
      widthMinusBtn.Text = "Width -";
      widthMinusBtn.SetPosition(0, Height, WindowHAlign.Left, WindowVAlign.Bottom);
      widthMinusBtn.Clicked += delegate
      {
        _labelsTestBg.Width -= 1;
        _testLabel.Size = _labelsTestBg.Size;
      };
      _labelsTestMenu.AddChild(widthMinusBtn);

      var widthPlusBtn = button.Clone() as Button;
      widthPlusBtn.Text = "Width +";
      widthPlusBtn.SetPosition((backBtn.Width + 5) * 1, Height, WindowHAlign.Left, WindowVAlign.Bottom);
      widthPlusBtn.Clicked += delegate
      {
        _labelsTestBg.Width += 1;
        _testLabel.Size = _labelsTestBg.Size;
      };
      _labelsTestMenu.AddChild(widthPlusBtn);

      var heightMinusBtn = button.Clone() as Button;
      heightMinusBtn.Text = "Height -";
      heightMinusBtn.SetPosition((backBtn.Width + 5) * 2, Height, WindowHAlign.Left, WindowVAlign.Bottom);
      heightMinusBtn.Clicked += delegate
      {
        _labelsTestBg.Height -= 1;
        _testLabel.Size = _labelsTestBg.Size;
      };
      _labelsTestMenu.AddChild(heightMinusBtn);

      var heightPlusBtn = button.Clone() as Button;
      heightPlusBtn.Text = "Height +";
      heightPlusBtn.SetPosition((backBtn.Width + 5) * 3, Height, WindowHAlign.Left, WindowVAlign.Bottom);
      heightPlusBtn.Clicked += delegate
      {
        _labelsTestBg.Height += 1;
        _testLabel.Size = _labelsTestBg.Size;
      };
      _labelsTestMenu.AddChild(heightPlusBtn);

      // Creates the first test label (Left, Top) so that _testLabel is not null when the resize
      // buttons are clicked.
      OnLabelButtonClicked(btns[0]);
    }

    /// <summary>
    /// Recreates the test label each time rather than editing it, so new multiline and scrolling
    /// settings apply. window must be one of the grid Buttons, because its alignment values are
    /// read.
    /// </summary>
    private void OnLabelButtonClicked(Window window)
    {
      var btn = window as Button;

      // Detaching the previous label by clearing its Parent keeps only one label on the screen.
      if (_testLabel != null)
        _testLabel.Parent = null;

      _testLabel = new Label("supafont_32.fnt", "Lorem ipsum dolor sit amet, mel hinc noster intellegat id, idque scripserit te pro, ius in eruditi minimum antiopam.");
      _testLabel.Position = _labelsTestBg.Position;
      _testLabel.Size = _labelsTestBg.Size;

      // Multiline and scrolling are applied before alignment, in the same order for every
      // recreated label.
      _testLabel.IsMultiline = _isMultiline;

      if (_isVerticalScrollingEnabled)
        _testLabel.EnableVerticalScrolling();

      _testLabel.SetTextAlignment(btn.HorizontalAlignment, btn.VerticalAlignment);

      _labelsTestMenu.AddChild(_testLabel);
    }

    /// <summary>
    /// Builds the performance sub-menu. The first column holds the fps and simulation toggles, and
    /// the second holds the render slideshow cycle.
    /// </summary>
    private void CreatePerformanceMenu(bool forMainMenu)
    {
      _performanceMenu = new Window("_performanceMenu");
      _performanceMenu.Size = PlatformPreferences.MenuSize;

      var rect = new UiRectangle("bg");
      rect.Color = new Color(0f, 0f, 0f, 0.7f);
      rect.Size = Size;
      _performanceMenu.AddChild(rect);

      float x = 0;
      float y = 0;

      var backBtn = _btnToClone.Clone() as Button;
      backBtn.Text = "BACK";
      backBtn.Name = "backBtn";
      backBtn.Position = new Vector2(x, y);
      backBtn.Clicked +=
          delegate(ButtonBase btn)
          {
            var modal = btn.Parent;
            GE.UiSystem.HideModal(modal);

            GE.UiSystem.ShowModal(this, false);
          };
      _performanceMenu.AddChild(backBtn);
      y = backBtn.Bottom + 5;

      var toggleFpsBtn = _btnToClone.Clone() as Button;
      toggleFpsBtn.Text = "TOGGLE FPS";
      toggleFpsBtn.Name = "toggleFpsBtn";
      toggleFpsBtn.Position = new Vector2(x, y);
      toggleFpsBtn.Clicked += _OnToggleFpsBtnClicked;
      _performanceMenu.AddChild(toggleFpsBtn);
      y = toggleFpsBtn.Bottom + 5;

      _rTreeBtn = _btnToClone.Clone() as Button;
      _rTreeBtn.Text = "PRELOAD RTREE: ";
      _rTreeBtn.Name = "_rTreeBtn";
      _rTreeBtn.Position = new Vector2(x, y);
      _rTreeBtn.Clicked += _OnRTreeBtnClicked;
      _performanceMenu.AddChild(_rTreeBtn);
      y = _rTreeBtn.Bottom + 5;

      _trafficBtn = _btnToClone.Clone() as Button;
      _trafficBtn.Text = "TRAFFIC: ";
      _trafficBtn.Name = "_trafficBtn";
      _trafficBtn.Position = new Vector2(x, y);
      _trafficBtn.Clicked += _OnTrafficBtnClicked;
      _performanceMenu.AddChild(_trafficBtn);
      y = _trafficBtn.Bottom + 5;

      _timestepBtn = _btnToClone.Clone() as Button;
      _timestepBtn.Text = "TIMESTEP: ";
      _timestepBtn.Name = "_timestepBtn";
      _timestepBtn.Position = new Vector2(x, y);
      _timestepBtn.Clicked += _OnTimestepBtnClicked;
      _performanceMenu.AddChild(_timestepBtn);
      y = _timestepBtn.Bottom + 5;

      _aiSensorsBtn = _btnToClone.Clone() as Button;
      _aiSensorsBtn.Text = "AI SENSORS: ";
      _aiSensorsBtn.Name = "_aiSensorsBtn";
      _aiSensorsBtn.Position = new Vector2(x, y);
      _aiSensorsBtn.Clicked += _OnAiSensorsBtnClicked;
      // The AI sensors button is always created and wired, because _UpdateButtons sets its
      // caption, but it is only shown for the main menu.
      if (forMainMenu)
      {
        _performanceMenu.AddChild(_aiSensorsBtn);
        y = _aiSensorsBtn.Bottom + 5;
      }

      // Second column, starting back at the top.
      x = backBtn.Right + 5;
      y = 0;

      _renderSlideshowBtn = _btnToClone.Clone() as Button;
      _renderSlideshowBtn.Text = "RENDER SLIDESHOW: OFF";
      _renderSlideshowBtn.Name = "_renderSlideshowBtn";
      _renderSlideshowBtn.Position = new Vector2(x, y);
      _renderSlideshowBtn.Clicked += _OnRenderSlideshowBtnClicked;
      _performanceMenu.AddChild(_renderSlideshowBtn);
      y = _renderSlideshowBtn.Bottom + 5;
    }

    /// <summary>
    /// After each click the fixed time step is the opposite of the debug service's enabled state:
    /// enabling it turns the fixed step off, and disabling it turns the step back on.
    /// </summary>
    private void _OnToggleFpsBtnClicked(Window window)
    {
      GE.DebugService.IsEnabled = !GE.DebugService.IsEnabled;
      ParkingManiaGame.Instance.IsFixedTimeStep = !GE.DebugService.IsEnabled;
    }

    private void _OnRTreeBtnClicked(Window window)
    {
      LevelLayers.IsUsingPreloadedRTree = !LevelLayers.IsUsingPreloadedRTree;
      _UpdateButtons();
    }

    private void _OnTrafficBtnClicked(Window window)
    {
      TrafficService.IsTrafficOn = !TrafficService.IsTrafficOn;
      _UpdateButtons();
    }

    private void _OnTimestepBtnClicked(Window window)
    {
      LevelModel.IsDoubleTimestep = !LevelModel.IsDoubleTimestep;
      _UpdateButtons();
    }

    private void _OnAiSensorsBtnClicked(Window window)
    {
      TrafficService.UseSensorsInsteadOfRaycasts = !TrafficService.UseSensorsInsteadOfRaycasts;
      _UpdateButtons();
    }

    /// <summary>
    /// Advances the mode with wrap-around, 0 to 1 to 2 to 0, and sets the slideshow flag and
    /// interval to match. FAST uses 0.1 and SLOW uses 0.25 as the interval.
    /// </summary>
    private void _OnRenderSlideshowBtnClicked(Window window)
    {
      _slideShowMode++;
      _slideShowMode %= 3;
      string text;

      switch (_slideShowMode)
      {
        case 0:
          BasicRenderScene2D.IsSlideshow = false;
          text = "OFF";
          break;

        case 1:
          BasicRenderScene2D.IsSlideshow = true;
          BasicRenderScene2D.SlideshowInterval = 0.1f;
          text = "FAST";
          break;

        default:
          BasicRenderScene2D.IsSlideshow = true;
          BasicRenderScene2D.SlideshowInterval = 0.25f;
          text = "SLOW";
          break;
      }

      _renderSlideshowBtn.Text = "RENDER SLIDESHOW: " + text;
    }

    /// <summary>
    /// Builds the ads sub-menu. It has the same dim backdrop and BACK swap as the other sub-menus,
    /// and its three toggles are stored in fields for _UpdateButtons.
    /// </summary>
    private void CreateAdsMenu()
    {
      _adsMenu = new Window("_adsMenu");
      _adsMenu.Size = PlatformPreferences.MenuSize;

      var rect = new UiRectangle("bg");
      rect.Color = new Color(0f, 0f, 0f, 0.7f);
      rect.Size = Size;
      _adsMenu.AddChild(rect);

      float x = 0;
      float y = 0;

      var backBtn = _btnToClone.Clone() as Button;
      backBtn.Text = "BACK";
      backBtn.Name = "backBtn";
      backBtn.Position = new Vector2(x, y);
      backBtn.Clicked +=
          delegate (ButtonBase btn)
          {
            var modal = btn.Parent;
            GE.UiSystem.HideModal(modal);
            GE.UiSystem.ShowModal(this, false);
          };
      _adsMenu.AddChild(backBtn);
      y = backBtn.Bottom + 5;

      _noAdsBtn = _btnToClone.Clone() as Button;
      _noAdsBtn.Text = "NO ADS: ";
      _noAdsBtn.Name = "_noAdsBtn";
      _noAdsBtn.Position = new Vector2(x, y);
      _noAdsBtn.Clicked += _OnNoAdsBtnClicked;
      _adsMenu.AddChild(_noAdsBtn);
      y = _noAdsBtn.Bottom + 5;

      _moreAdsBtn = _btnToClone.Clone() as Button;
      _moreAdsBtn.Text = "MORE ADS: ";
      _moreAdsBtn.Name = "_moreAdsBtn";
      _moreAdsBtn.Position = new Vector2(x, y);
      _moreAdsBtn.Clicked += _OnMoreAdsBtnClicked;
      _adsMenu.AddChild(_moreAdsBtn);
      y = _moreAdsBtn.Bottom + 5;

      _testTorralioAdsBtn = _btnToClone.Clone() as Button;
      _testTorralioAdsBtn.Text = "TEST TORRALIO ADS: ";
      _testTorralioAdsBtn.Name = "_testTorralioAdsBtn";
      _testTorralioAdsBtn.Position = new Vector2(x, y);
      _testTorralioAdsBtn.Clicked += _OnTestTorralioAdsBtnClicked;
      _adsMenu.AddChild(_testTorralioAdsBtn);
      y = _testTorralioAdsBtn.Bottom + 5;
    }

    /// <summary>
    /// Each ads handler flips one static AdService flag and then refreshes all captions.
    /// </summary>
    private void _OnNoAdsBtnClicked(Window window)
    {
      AdService.NoAds = !AdService.NoAds;
      _UpdateButtons();
    }

    private void _OnMoreAdsBtnClicked(Window window)
    {
      AdService.MoreAds = !AdService.MoreAds;
      _UpdateButtons();
    }

    private void _OnTestTorralioAdsBtnClicked(Window window)
    {
      AdService.TestTorralioAds = !AdService.TestTorralioAds;
      _UpdateButtons();
    }
  }
}
