/*
 * Builds the language menu: a header with a back button and a title above a panel of fifteen
 * locale buttons in five rows of three. Each button is positioned relative to a neighbour, and the
 * same rows are kept in _buttons, which feeds GuiMenuItems and GuiMenuItem. Checking a radio
 * button whose locale differs from the saved preference stores that locale, saves user data and
 * switches the localization service. At construction the button matching the current preference is
 * checked, and the window starts hidden. OnUnload clears every child.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Localization;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using System.Collections.Generic;

namespace ParkingMania.Menu.MenuWindows
{
    internal class LanguageMenuWindow : MenuWindow
    {
        /// <summary>
        /// Holds rows of buttons in top-to-bottom order, each row in left-to-right order;
        /// GuiMenuItems and GuiMenuItem read this layout.
        /// </summary>
        List<List<Window>> _buttons;

        public LanguageMenuWindow() : base("languageMenu")
        {
            _buttons = new List<List<Window>>();

            var mainWnd = new Window();
            base.Size = mainWnd.Size = PlatformPreferences.MenuSize;
            AddChild(mainWnd);

            var mapWnd = new TileWindow("menu/menu_levels_bg", "");
            mapWnd.SetPosition(0, PlatformPreferences.MenuHeight, WindowHAlign.Left, WindowVAlign.Bottom);
            mainWnd.AddChild(mapWnd);

            var headerTileWnd = new TileWindow("menu/menu_background_tile_up", "");
            mainWnd.AddChild(headerTileWnd);

            var btnBack = new Button("common/menu_button_back_off", "common/menu_button_back_on", "");
            // Offsets the back button by half of whatever menu width exceeds 960; for example, a
            // 1280-wide menu gives X = 160.
            btnBack.Position = new Vector2((PlatformPreferences.MenuWidth - 960) / 2, 0);
            btnBack.Clicked += _BackButtonClicked;
            mainWnd.AddChild(btnBack);

            var titleLabel = new Ixrivan.Engine.Gui.Element.Label("supafont_48.fnt", "Language");
            titleLabel.Color = Color.Black;
            titleLabel.SetPosition(new Vector2(btnBack.Right + 30, btnBack.Bottom - btnBack.Height / 2f), WindowHAlign.Left, WindowVAlign.Center);
            mainWnd.AddChild(titleLabel);

            var wnd = new Window("langsWnd");
            // The panel fills the menu below the header tile; its Y is replaced later by the
            // vertical centering step.
            wnd.Size = new Vector2(PlatformPreferences.MenuWidth, PlatformPreferences.MenuHeight - headerTileWnd.Height);
            wnd.Position = new Vector2(0, headerTileWnd.Height);
            mainWnd.AddChild(wnd);

            LanguageButton enBtn = LanguageButton.ButtonWithText("menu/menu_language_uk", "English", Locale.English);
            // English anchors the first row: it is centered horizontally, 2 pixels below the
            // panel's top, and Auto and French attach to its left and right with 2-pixel gaps.
            enBtn.SetPosition(wnd.Width / 2f, 2, Ixrivan.Engine.Gui.WindowHAlign.Center, Ixrivan.Engine.Gui.WindowVAlign.Top);

            LanguageButton autoLangBtn = LanguageButton.ButtonWithText("menu/menu_button_icon_no", "Auto", Locale.Auto);
            // Auto's flag starts as the red "no" icon; _AutoLangButtonCheckedChanged switches it
            // between this look and a green "yes" icon.
            autoLangBtn.FlagImage.Color = Color.Red;
            autoLangBtn.SetPosition(enBtn.X - 2, enBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Right, Ixrivan.Engine.Gui.WindowVAlign.Top);
            autoLangBtn.CheckedChanged += _AutoLangButtonCheckedChanged;

            LanguageButton frBtn = LanguageButton.ButtonWithText("menu/menu_language_france", "Français", Locale.French);
            frBtn.SetPosition(enBtn.Right + 2, enBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            _buttons.Add(new List<Window>() { autoLangBtn, enBtn, frBtn });

            LanguageButton brBtn = LanguageButton.ButtonWithText("menu/menu_language_brazil", "Português do Brasil", Locale.PtBr);
            // Every later row starts at Auto's left edge, 2 pixels below the bottom of the row
            // above.
            brBtn.SetPosition(autoLangBtn.X, autoLangBtn.Bottom + 2, WindowHAlign.Left, WindowVAlign.Top);

            LanguageButton cnBtn = LanguageButton.ButtonWithImage("menu/menu_language_china", "menu/lang_china_img", Locale.Chinese);
            cnBtn.SetPosition(brBtn.Right + 2, brBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            LanguageButton tcnBtn = LanguageButton.ButtonWithImage("menu/menu_language_china", "menu/lang_china2_img", Locale.ChineseT);
            tcnBtn.SetPosition(cnBtn.Right + 2, cnBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            _buttons.Add(new List<Window>() { brBtn, cnBtn, tcnBtn });

            LanguageButton deBtn = LanguageButton.ButtonWithText("menu/menu_language_germany", "Deutsch", Locale.German);
            deBtn.SetPosition(brBtn.X, brBtn.Bottom + 2, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            LanguageButton itBtn = LanguageButton.ButtonWithText("menu/menu_language_italy", "Italiano", Locale.Italian);
            itBtn.SetPosition(deBtn.Right + 2, deBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            LanguageButton plBtn = LanguageButton.ButtonWithText("menu/menu_language_poland", "Polski", Locale.Polish);
            plBtn.SetPosition(itBtn.Right + 2, itBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            _buttons.Add(new List<Window>() { deBtn, itBtn, plBtn });

            LanguageButton ptBtn = LanguageButton.ButtonWithText("menu/menu_language_portugal", "Português", Locale.PtPt);
            ptBtn.SetPosition(deBtn.X, deBtn.Bottom + 2, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            LanguageButton ruBtn = LanguageButton.ButtonWithText("menu/menu_language_russia", "Русский", Locale.Russian);
            ruBtn.SetPosition(ptBtn.Right + 2, ptBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            LanguageButton spBtn = LanguageButton.ButtonWithText("menu/menu_language_spain", "Español", Locale.Spanish);
            spBtn.SetPosition(ruBtn.Right + 2, ruBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            _buttons.Add(new List<Window>() { ptBtn, ruBtn, spBtn });

            LanguageButton koBtn = LanguageButton.ButtonWithImage("menu/menu_language_korea", "menu/lang_korea_img", Locale.Korean);
            koBtn.SetPosition(ptBtn.X, ptBtn.Bottom + 2, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            LanguageButton coBtn = LanguageButton.ButtonWithText("menu/menu_language_columbia", "Español (Colombia)", Locale.SpanishCO);
            coBtn.SetPosition(koBtn.Right + 2, koBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            LanguageButton jpBtn = LanguageButton.ButtonWithImage("menu/menu_language_japan", "menu/lang_japan_img", Locale.Japanese);
            jpBtn.SetPosition(coBtn.Right + 2, coBtn.Y, Ixrivan.Engine.Gui.WindowHAlign.Left, Ixrivan.Engine.Gui.WindowVAlign.Top);

            _buttons.Add(new List<Window>() { koBtn, coBtn, jpBtn });

            // The buttons become children only here, so the loop over wnd.Children below finds
            // them.
            foreach (List<Window> row in _buttons)
                foreach (Window button in row)
                    wnd.AddChild(button);

            {
                // Centers the five rows vertically in the panel, assuming every button is as tall
                // as Auto; the 8 covers four 2-pixel gaps between rows. For example, a 600-high
                // panel with 100-high buttons gives (600 - 500 - 8) / 2 = 46, then adds the header
                // height because the panel sits in mainWnd coordinates.
                float y = headerTileWnd.Height + (wnd.Height - autoLangBtn.Height * 5 - 8) / 2f;
                wnd.SetY(y);

                foreach (Window child in wnd.Children)
                {
                    // Only children that are RadioButton instances get the handler and the initial
                    // check; the cast filters out anything else.
                    var btn = child as RadioButton;

                    if (btn != null)
                    {
                        btn.Checked += _LanguageButtonChecked;

                        // Checks the button whose Tag locale equals the saved preference. If
                        // setting IsChecked raises Checked, _LanguageButtonChecked returns early
                        // because the locale already matches.
                        if ((Locale)btn.Tag == DataService.Instance.Preferences.Locale)
                        {
                            btn.IsChecked = true;
                        }
                    }
                }

                this.IsVisible = false;
            }
        }

        public override bool OnLoad()
        {
            // Reports a successful load with no work, because all content is built in the
            // constructor.
            return true;
        }

        public override void OnUnload()
        {
            // Removes every child the constructor added, and nothing in this class rebuilds them.
            base.ClearChildren();
        }

        private void _BackButtonClicked(Window window)
        {
            RaiseBackMenuButtonClicked();
        }

        private void _AutoLangButtonCheckedChanged(Window window)
        {
            // The cast is not null-checked, so the handler relies on being attached only to
            // LanguageButton instances, as it is for Auto.
            LanguageButton btn = window as LanguageButton;

            if (btn.IsChecked)
            {
                btn.FlagImage.Picture = GE.AtlasManager["menu/menu_button_icon_yes"];
                btn.FlagImage.Color = Color.Green;
            }
            else
            {
                btn.FlagImage.Picture = GE.AtlasManager["menu/menu_button_icon_no"];
                btn.FlagImage.Color = Color.Red;
            }
        }

        private void _LanguageButtonChecked(Window window)
        {
            RadioButton btn = window as RadioButton;

            // Ignores senders that are not radio buttons.
            if (btn == null) return;

            Locale locale = (Locale)btn.Tag;
            // Re-checking the locale already in preferences skips the save and the locale switch.
            if (locale == DataService.Instance.Preferences.Locale) return;

            // The new preference is saved under the "LanguageChanged" label before the
            // localization service is switched to it.
            DataService.Instance.Preferences.Locale = locale;
            DataService.Instance.SaveUserData("LanguageChanged");
            GE.LocalizationService.SetLocale(locale);
        }

        public override Window[][] GuiMenuItems
        {
            get
            {
                // Builds fresh arrays on each read, one per row; the five rows here give five
                // arrays of three buttons.
                Window[][] arr = new Window[_buttons.Count][];

                for (int i = 0; i < _buttons.Count; i++)
                    arr[i] = _buttons[i].ToArray();

                return arr;
            }
        }

        public override Window GuiMenuItem
        {
            // Returns the first button of the first row, which is the Auto button.
            get { return _buttons[0][0]; }
        }
    }
}
