/*
 * Builds the options screen, a scrolling column of buttons under a top stripe, with a back button
 * and a title. Toggle buttons write straight into the stored preferences or into the sound, music
 * and notification services. Plain buttons either ask the parent menu to move to a sibling menu by
 * name or open a help dialog as a modal. The notification toggle stays tied to LocalNotifications
 * through its permission event, so that subscription and the help window's close handler are
 * removed in Dispose.
 */
using System;
using System.Collections.Generic;
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Localization;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
    class OptionsMenuWindow : MenuWindow, IDisposable
    {
        /// <summary>
        /// This stripe must exist before the scroll is sized and filled, because its Height and
        /// Bottom are used in both steps.
        /// </summary>
        Window _upStripe;
        ScrollWindow _scroll;
        HelpWindow _helpWindow;
        OptionCheckButton _notifBtn;
        NotifsWindow _notifsWindow;


        /// <summary>
        /// Maps each locale to the flag image shown on the language button. Traditional and
        /// simplified Chinese share one image.
        /// </summary>
        Dictionary<Locale, string> _langsImages;

        public OptionsMenuWindow()
            : base("optionsMenu")
        {
            _langsImages = new Dictionary<Locale, string>();
            _langsImages.Add(Locale.English, "menu/menu_language_uk");
            _langsImages.Add(Locale.French, "menu/menu_language_france");
            _langsImages.Add(Locale.Italian, "menu/menu_language_italy");
            _langsImages.Add(Locale.German, "menu/menu_language_germany");
            _langsImages.Add(Locale.Spain, "menu/menu_language_spain");
            _langsImages.Add(Locale.Japanese, "menu/menu_language_japan");
            _langsImages.Add(Locale.Korean, "menu/menu_language_korea");
            _langsImages.Add(Locale.CnTrad, "menu/menu_language_china");
            _langsImages.Add(Locale.CnSimp, "menu/menu_language_china");
            _langsImages.Add(Locale.Russian, "menu/menu_language_russia");
            _langsImages.Add(Locale.Polish, "menu/menu_language_poland");
            _langsImages.Add(Locale.LatinAmerica, "menu/menu_language_columbia");
            _langsImages.Add(Locale.Brazilian, "menu/menu_language_brazil");
            _langsImages.Add(Locale.Portuguese, "menu/menu_language_portugal");

            var containerWin = new Window();
            // Both the container and this menu take the platform menu size.
            containerWin.Size = base.Size = PlatformPreferences.MenuSize;
            AddChild(containerWin);


            var sceneWin = new TileWindow("menu/menu_levels_bg", "");
            // The background tile is anchored at its bottom-left corner to the bottom of the menu.
            sceneWin.SetPosition(0, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);
            containerWin.AddChild(sceneWin);

            _upStripe = new TileWindow("menu/menu_background_tile_up", "");

            _scroll = new ScrollWindow();
            _scroll.SetScrollCursor(new global::Ixrivan.Engine.Gui.Element.Image("common/menu_level_scroll", "scrollCursor"));
            // The scroll area's height is the menu height minus the stripe height, less 20 pixels
            // of margin.
            _scroll.SetScrollCursorWindowSize(500, PlatformPreferences.MenuHeight - _upStripe.Height - 20);

            containerWin.AddChild(_scroll);

            // The stripe is added after the scroll, so it comes later in the container's child
            // order.
            containerWin.AddChild(_upStripe);

            _CreateOptionsScroll();

            _CreateHelpMenu();

            _notifsWindow = new NotifsWindow();
            // Any button in the notifications dialog closes it. Yes also triggers a permission
            // request inside NotifsWindow.
            _notifsWindow.AnyButtonClicked += w => GE.UiSystem.HideModal(w);

            var backButton = new Button("common/menu_button_back_off", "common/menu_button_back_on", "");
            // This centres a 960-pixel-wide region horizontally and puts the back button at its
            // left edge. For example, a menu width of 1136 gives x = 88.
            backButton.Position = new Vector2((PlatformPreferences.MenuWidth - 960) / 2, 0);
            backButton.Clicked += _BackButtonClicked;
            containerWin.AddChild(backButton);

            var label = new global::Ixrivan.Engine.Gui.Element.Label("supafont_48.fnt", "Options");
            label.Color = Color.Black;
            // The title starts 30 pixels to the right of the back button and is centred vertically
            // on it.
            label.SetPosition(new Vector2(backButton.Right + 30, backButton.Bottom - backButton.Height / 2),
                              WindowHAlign.Left, WindowVAlign.Center);
            containerWin.AddChild(label);

            IsVisible = false;

            Shown += _OnShown;

            LocalNotifications.Instance.PermissionChanged += _OnLocalNotificationsPermissionChanged;
        }

        /// <summary>
        /// This unhooks the help window and the LocalNotifications singleton. The singleton
        /// outlives this menu, and without this step it would keep calling back into the disposed
        /// window.
        /// </summary>
        public void Dispose()
        {
            _helpWindow.HelpWindowClosed -= _HelpWindowClosed;
            _helpWindow = null;

            LocalNotifications.Instance.PermissionChanged -= _OnLocalNotificationsPermissionChanged;

            ClearChildren();
        }

        public override bool OnLoad()
        {
            return true;
        }

        public override void OnUnload()
        {
            // Unloading removes every child window; the fields still point at the old instances.
            base.ClearChildren();
        }

        public override void OnUpdate(GameTime gameTime)
        {
            if (!IsVisible)
                return;

            // Scroll input and animation only advance while this menu is visible.
            if (_scroll != null)
                _scroll.Update(gameTime);
        }

        void _CreateOptionsScroll()
        {
            var statsBtn = new OptionButton("statsBtn", "menu/icon_stats", "Statistics");
            statsBtn.Clicked += _StatsButtonClicked;
            _scroll.AddNode(statsBtn);

            var progressBtn = new OptionButton("controlsBtn", "menu/menu_button_icon_controls", "Controls");
            progressBtn.Clicked += _ControlsButtonClicked;
            _scroll.AddNode(progressBtn);

            var mpCheckbtn = new OptionCheckButton("musicBtn", "menu/menu_button_icon_music_off",
                                                   "menu/menu_button_icon_music_on", "Music");
            mpCheckbtn.IsChecked = DataService.Instance.Preferences.MusicEnabled;
            mpCheckbtn.CheckedChanged += _MusicButtonCheckedChanged;
            _scroll.AddNode(mpCheckbtn);

            var gpCheckbtn = new OptionCheckButton("soundBtn", "menu/menu_button_icon_sound_off",
                                                   "menu/menu_button_icon_sound_on", "Sound");
            gpCheckbtn.IsChecked = DataService.Instance.Preferences.SoundsEnabled;
            gpCheckbtn.CheckedChanged += _SoundButtonCheckedChanged;
            _scroll.AddNode(gpCheckbtn);

            var wbtn = new OptionCheckButton("weatherBtn", "menu/icon_weather_off", "menu/icon_weather_on", "Weather");
            wbtn.IsChecked = DataService.Instance.Preferences.IsWeatherAvailable;
            wbtn.CheckedChanged += _WeatherButtonCheckedChanged;
            _scroll.AddNode(wbtn);

            var vbtn = new OptionCheckButton("vibrationsBtn", "menu/icon_vibration_off", "menu/icon_vibration_on",
                                             "Vibrations");
            // The vibration button always has its state set, but it is wired up and added to the
            // list only on devices that can vibrate, so the list is one item shorter on all other
            // devices.
            vbtn.IsChecked = DataService.Instance.Preferences.VibrationEnabled;
            if (Vibrator.Instance.CanVibrate)
            {
                vbtn.CheckedChanged += _VibrationsButtonCheckedChanged;
                _scroll.AddNode(vbtn);
            }

            _notifBtn = new OptionCheckButton("notifBtn", "menu/menu_button_icon_notif_off",
                                              "menu/menu_button_icon_notif_on", "Notifications");
            _notifBtn.IsChecked = LocalNotifications.Instance.IsEnabled;
            _notifBtn.CheckedChanged += _NotifButtonCheckedChanged;
            _scroll.AddNode(_notifBtn);

            string imName;
            // If the effective locale has no entry, for example one that is not in the map, the
            // English flag is shown instead.
            if (!_langsImages.TryGetValue(GE.LocalizationService.EffectiveLocale, out imName))
                imName = _langsImages[Locale.English];

            var langbtn = new OptionButton("langBtn", imName, "Language");
            langbtn.Clicked += _LanguageButtonClicked;
            _scroll.AddNode(langbtn);

            var creditsbtn = new OptionButton("creditsBtn", "menu/menu_button_icon_credits", "Credits");
            creditsbtn.Clicked += _CreditsButtonClicked;
            _scroll.AddNode(creditsbtn);

            var helpbtn = new OptionButton("helpBtn", "menu/icon_help", "Help");
            helpbtn.Clicked += _HelpButtonClicked;
            _scroll.AddNode(helpbtn);

            // The scroll is centred horizontally using its visible width and starts 10 pixels
            // below the stripe.
            _scroll.SetPosition(Width / 2 - _scroll.VisibleScollWindowSize.X / 2, _upStripe.Bottom + 10);
        }

        void _CreateHelpMenu()
        {
            _helpWindow = new HelpWindow(true);
            _helpWindow.HelpWindowClosed += _HelpWindowClosed;
        }

        void _StatsButtonClicked(Window window)
        {
            // Navigation goes through the parent by sibling name, so the parent must contain a
            // child registered as "statsMenu"; the same holds for the other named menus below.
            RaiseNextMenuButtonClicked(Parent["statsMenu"]);
        }

        void _ControlsButtonClicked(Window window)
        {
            RaiseNextMenuButtonClicked(Parent["controlsMenu"]);
        }

        void _MusicButtonCheckedChanged(Window window)
        {
            DataService.Instance.Preferences.MusicEnabled = (window as CheckButton).IsChecked;

            // Music starts or stops right away so that the change can be heard while the player is
            // still in the options menu.
            if (DataService.Instance.Preferences.MusicEnabled)
            {
                MusicService.Instance.PlayMusic("sounds/music/main_theme");
            }
            else
                MusicService.Instance.StopMusic();
        }

        void _SoundButtonCheckedChanged(Window window)
        {
            // The chained assignment stores the new setting in preferences and applies it to the
            // sound service in a single step.
            SoundService.Instance.IsEnabled = DataService.Instance.Preferences.SoundsEnabled =
                                              (window as CheckButton).IsChecked;
        }

        void _VibrationsButtonCheckedChanged(Window window)
        {
            DataService.Instance.Preferences.VibrationEnabled = (window as CheckButton).IsChecked;
        }

        void _NotifButtonCheckedChanged(Window window)
        {
            var on = _notifBtn.IsChecked;
            var mgr = LocalNotifications.Instance;
            // If the player turns notifications on without permission, they are not enabled here;
            // the explanation dialog is shown instead.
            if (!mgr.HasPermission && on)
            {
                GE.UiSystem.ShowModal(_notifsWindow, false);
            }
            else
            {
                mgr.IsEnabled = on;
            }
            // The button always snaps back to LocalNotifications.IsEnabled. When permission is
            // missing, a tap to turn it on therefore shows the dialog while the button stays off
            // until a PermissionChanged event refreshes it.
            _UpdateNotifButton();
        }

        void _OnLocalNotificationsPermissionChanged(bool isGranted)
        {
            _UpdateNotifButton();
        }

        void _UpdateNotifButton()
        {
            _notifBtn.IsChecked = LocalNotifications.Instance.IsEnabled;
        }

        void _WeatherButtonCheckedChanged(Window window)
        {
            // The stored flag is flipped on every change event instead of being read from the
            // button, so it follows the button only while both start out equal, as they do when
            // the button is created.
            DataService.Instance.Preferences.IsWeatherAvailable =
            !DataService.Instance.Preferences.IsWeatherAvailable;
        }

        void _LanguageButtonClicked(Window window)
        {
            RaiseNextMenuButtonClicked(Parent["languageMenu"]);
        }

        void _CreditsButtonClicked(Window window)
        {
            RaiseNextMenuButtonClicked(Parent["creditsMenu"]);
        }

        void _HelpButtonClicked(Window window)
        {
            // The help window is created once in the constructor and reused on every open.
            GE.UiSystem.ShowModal(_helpWindow, false);
        }

        void _HelpWindowClosed(Window window)
        {
            GE.UiSystem.HideModal(_helpWindow);
        }

        void _BackButtonClicked(Window window)
        {
            RaiseBackMenuButtonClicked();
        }

        void _OnShown(Window window)
        {

        }

        public override Window[][] GuiMenuItems
        {
            get
            {
                // Gamepad or keyboard navigation sees one row with a single item, the scroll list.
                return new[] { new[] { _scroll } };
            }
        }

        public override Window GuiMenuItem
        {
            get
            {
                return _scroll;
            }
        }
    }
}
