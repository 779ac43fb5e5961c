/*
 * Acts as the shared factory and value table for menu UI. It creates tinted sliced buttons,
 * images, panels, dialogs and help windows, and holds the colours, sizes, slice offsets, spacings,
 * font names and asset paths other windows read. Every sliced button and image created here uses
 * the "common/but_slice" asset with SlicedButtonOffset and differs only in tint, size, text and
 * children. Each creator returns a new element per call. SafeZoneWindow, HudInfoSize and
 * InGameBottomButtonsOffset recompute from PlatformPreferences on every read. Many values are
 * aliases of others, so changing one base value changes several elements.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Render2D.Nodes;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Store;

namespace ParkingMania.Menu.MenuWindows
{
    static class MenuPresets
    {
        //--------------------------------------------------------------------------
        #region [Creators]

        public static SlicedButton CreateGreenButton(string name = "")
        {
            // Creates a label-less green button at GreenButtonSize, which is an alias of
            // BlueButtonSize (285x80).
            return new SlicedButton(
                    SlicedButtonName,
                    GreenButtonNormalColor,
                    GreenButtonPressedColor,
                    GreenButtonSize,
                    SlicedButtonOffset,
                    name);
        }

        /// <summary>
        /// Label-less green button of the given size; the caller adds its content as children.
        /// </summary>
        public static SlicedButton CreateGreenButton(Vector2 size, string name = "")
        {
            return new SlicedButton(
                    SlicedButtonName,
                    GreenButtonNormalColor,
                    GreenButtonPressedColor,
                    size,
                    SlicedButtonOffset,
                    name);
        }

        /// <summary>
        /// Creates a label-less blue button at the default 285x80.
        /// </summary>
        public static SlicedButton CreateBlueButton(string name = "")
        {
            return new SlicedButton(
                    SlicedButtonName,
                    BlueButtonNormalColor,
                    BlueButtonPressedColor,
                    BlueButtonSize,
                    SlicedButtonOffset,
                    name);
        }

        /// <summary>
        /// This text overload takes the font as an asset name, such as Font28 below, and keeps the
        /// default green size.
        /// </summary>
        public static SlicedButton CreateGreenButton(string text, string font, string name = "")
        {
            return new SlicedButton(
                    SlicedButtonName,
                    GreenButtonNormalColor,
                    GreenButtonPressedColor,
                    GreenButtonSize,
                    SlicedButtonOffset,
                    text,
                    font,
                    name);
        }

        /// <summary>
        /// Creates a blue button with text at the default size. Only the yellow creators change the
        /// text colour; this one keeps the button's default.
        /// </summary>
        public static SlicedButton CreateBlueButton(string text, string font, string name = "")
        {
            return new SlicedButton(
                    SlicedButtonName,
                    BlueButtonNormalColor,
                    BlueButtonPressedColor,
                    BlueButtonSize,
                    SlicedButtonOffset,
                    text,
                    font,
                    name);
        }

        /// <summary>
        /// This is the same as the text overload above, but the size overrides GreenButtonSize.
        /// </summary>
        public static SlicedButton CreateGreenButton(string text, string font, Vector2 size, string name = "")
        {
            return new SlicedButton(
                    SlicedButtonName,
                    GreenButtonNormalColor,
                    GreenButtonPressedColor,
                    size,
                    SlicedButtonOffset,
                    text,
                    font,
                    name);
        }

        /// <summary>
        /// This is the same as the text overload above, but the size overrides BlueButtonSize.
        /// </summary>
        public static SlicedButton CreateBlueButton(string text, string font, Vector2 size, string name = "")
        {
            return new SlicedButton(
                    SlicedButtonName,
                    BlueButtonNormalColor,
                    BlueButtonPressedColor,
                    size,
                    SlicedButtonOffset,
                    text,
                    font,
                    name);
        }

        /// <summary>
        /// The object initializer sets dark text after construction. The green, blue and red
        /// creators leave SlicedButton's default text colour.
        /// </summary>
        public static SlicedButton CreateYellowButton(string text, string font, string name = "")
        {
            return new SlicedButton(SlicedButtonName,
                                    YellowButtonNormalColor,
                                    YellowButtonPressedColor,
                                    YellowButtonSize,
                                    SlicedButtonOffset,
                                    text,
                                    font,
                                    name)
            {
                NormalTextColor = DarkFontColor,
            };
        }

        /// <summary>
        /// Custom-size yellow button, with the same dark text as the default-size one.
        /// </summary>
        public static SlicedButton CreateYellowButton(string text, string font, Vector2 size, string name = "")
        {
            return new SlicedButton(SlicedButtonName,
                                    YellowButtonNormalColor,
                                    YellowButtonPressedColor,
                                    size,
                                    SlicedButtonOffset,
                                    text,
                                    font,
                                    name)
            {
                NormalTextColor = DarkFontColor,
            };
        }

        /// <summary>
        /// Red button for the negative answer of a dialog.
        /// </summary>
        public static SlicedButton CreateRedButton(string text, string font, Vector2 size, string name = "")
        {
            // Uses the red tints below; the size is always supplied by the caller, since red has
            // no default size here.
            return new SlicedButton(
                    SlicedButtonName,
                    RedButtonNormalColor,
                    RedButtonPressedColor,
                    size,
                    SlicedButtonOffset,
                    text,
                    font,
                    name);
        }

        /// <summary>
        /// Blue button with the share icon at its left end; the text stays centred.
        /// </summary>
        public static SlicedButton CreateShareButton(string text, string font, Vector2 size, string name = "")
        {
            //---
            var shareButton = CreateBlueButton(text, font, size, name);

            //---
            var shareIcon = new Image("common/icon_share");
            // The icon's left edge sits at SlicedButtonOffset.Left (12 px), just inside the slice
            // border, and is centred vertically. The button's own text is not shifted to make room
            // for it.
            shareIcon.SetPosition(SlicedButtonOffset.Left, shareButton.Height / 2.0f, WindowHAlign.Left, WindowVAlign.Center);
            shareButton.AddChild(shareIcon);

            //---
            return shareButton;
        }

        #region [Images]

        /// <summary>
        /// Creates a plain tinted plate from the button slice asset. SubstratePlate and the text
        /// overload below build on it.
        /// </summary>
        public static SlicedImage CreateSlicedImage(Vector2 size, Color color, string name = "")
        {
            //---
            return new SlicedImage(SlicedButtonName,
                                   size,
                                   SlicedButtonOffset,
                                   color,
                                   name);
        }

        /// <summary>
        /// Use this when none of the preset tints fit. It takes any normal and pressed colours, but
        /// still uses the shared slice asset and offset.
        /// </summary>
        public static SlicedButton CreateButton(Color normalColor, Color pressedColor, Vector2 size, string name = "")
        {
            //---
            return new SlicedButton(SlicedButtonName,
                                   normalColor,
                                   pressedColor,
                                   size,
                                   SlicedButtonOffset,
                                   name);
        }

        public static SlicedImage CreateSlicedImage(Vector2 size, Color color, string text, string font, string name = "")
        {
            //---
            var slicedImage = CreateSlicedImage(size, color, name);

            //---
            var label = new Label(font, text);
            // The label gets no size, so it keeps its text-measured size, and only its centre is
            // placed at the plate's centre.
            label.SetPosition(slicedImage.Size / 2, WindowHAlign.Center, WindowVAlign.Center);
            slicedImage.AddChild(label);

            //---
            return slicedImage;
        }

        /// <summary>
        /// Titled popup panel with a close button; the caller centres it and listens to Closed.
        /// </summary>
        public static SlicedPanel CreateSlicedPanel(string title, Vector2 size)
        {
            return new SlicedPanel(title, size);
        }

        public static SlicedImage CreateSubstratePlateImage(string name = "")
        {
            // Creates a white plate at 720x400, the same size as InfoImageSize.
            return CreateSlicedImage(SubstratePlateImageSize, SubstratePlateImageColor, name);
        }

        #endregion

        #region [Buttons]

        public static SlicedButton CreateBackButton()
        {
            //---
            SlicedButton backButton = new SlicedButton(
                SlicedButtonName,
                BackButtonNormalColor,
                BackButtonPressedColor,
                BackButtonSize,
                SlicedButtonOffset);         

            //---
            Image arrowImage = new Image("common/icon_back");
            // The arrow is bottom-anchored with a bottom margin equal to half the horizontal
            // leftover, so its side and bottom gaps match. For example, a 40 px wide icon on the
            // 96x134 button gives (96 - 40) / 2 = 28, placing its bottom at 134 - 28 = 106.
            arrowImage.SetPosition(
                backButton.Width / 2.0f,
                backButton.Height - (backButton.Width - arrowImage.Width) / 2.0f,
                WindowHAlign.Center,
                WindowVAlign.Bottom);
            backButton.AddChild(arrowImage);

            //---
            backButton.Position = BackButtonPosition;

            //---
            return backButton;
        }

        public static SlicedButton CreatePauseButton()
        {
            //---
            SlicedButton pauseButton = new SlicedButton(
                SlicedButtonName,
                BackButtonNormalColor,
                BackButtonPressedColor,
                BackButtonSize,
                SlicedButtonOffset);

            //---
            Image pauseImage = new Image("game_common/icon_pause");
            // Uses the same layout formula as the back arrow, so the pause icon sits at the same
            // spot on the same-size button.
            pauseImage.SetPosition(
                pauseButton.Width / 2.0f,
                pauseButton.Height - (pauseButton.Width - pauseImage.Width) / 2.0f,
                WindowHAlign.Center,
                WindowVAlign.Bottom);
            pauseButton.AddChild(pauseImage);

            return pauseButton;
        }

        #endregion

        #region [Safezone]

        //--------------------------------------------------------------------------
        public static Window SafeZoneWindow
        {
            // Each read builds a new Window, so callers that keep the result hold their own
            // instance.
            get 
            {
                // Position is the top-left corner, found by stepping back half the size from the
                // centre. For example, centre (640, 360) and size (1200, 680) give (40, 20).
                return new Window()
                {
                    Size = PlatformPreferences.SafeZoneSize,
                    Position = PlatformPreferences.SafeZoneCenter - PlatformPreferences.SafeZoneSize / 2,
                };
            }
        }

        #endregion

        #region [Tasks]

        //--------------------------------------------------------------------------
        public static TapToContinueWindow CreateDailyTasksHelpWindow()
        {
            // Returns a fresh tap-to-continue window on each call, with its name and help text
            // fixed here.
            return new TapToContinueWindow("dailyTasksHelpWnd",
               "Complete daily tasks to earn tickets. Tickets are used to buy sticker packs.", 
               0.9f);
        }

        #region Stickerbook
        //--------------------------------------------------------------------------
        public static TapToContinueWindow CreateHelpStickerbookWindow()
        {
            // The text ties duplicates to the General Pack exchange. Keep it in step with the rule
            // wherever that exchange is implemented.
            return new TapToContinueWindow(
                "helpStickerbookWnd",
                "Spend tickets to buy sticker packs to get stickers. 10 duplicates will be exchanged for General Pack.",
                0.9f);
        }
        #endregion

        #endregion

        #region [Purchasing]

        //--------------------------------------------------------------------------
        public static BuyLifesDialog CreateBuyOneLiveDialog()
        {
            // The dialog name, prompt and product must agree. This one sells ProductId.Life.
            return new BuyLifesDialog("buyLifeDlg", "Purchase a car life?", ProductId.Life);
        }

        //--------------------------------------------------------------------------
        public static BuyLifesDialog CreateBuyThreeLifesDialog()
        {
            // This one sells ProductId.ThreeLives and promises to resume the game, so it belongs
            // to a flow that can resume.
            return new BuyLifesDialog("buyThreeLifeDlg", "Purchase 3 car lives and resume game?", ProductId.ThreeLives);
        }

        #endregion

        #region [Yes/No dialogs]

        //--------------------------------------------------------------------------
        public static YesNoMenuWindowWithCaution CreateRestartDialog()
        {
            // The three caution dialogs differ only in prompt and name. Callers tell them apart by
            // the second argument.
            return new YesNoMenuWindowWithCaution("Level progress will be lost. Restart the game?", "restartDialog");
        }

        //--------------------------------------------------------------------------
        public static YesNoMenuWindowWithCaution CreateExitDialog()
        {
            return new YesNoMenuWindowWithCaution("Level progress will be lost. Exit to menu?", "exitDialog");
        }

        //--------------------------------------------------------------------------
        public static YesNoMenuWindowWithCaution CreateSkipDialog()
        {
            return new YesNoMenuWindowWithCaution("Level progress will be lost. Skip the level?", "skipDialog");
        }

        #endregion

        #region [HUD]

        //--------------------------------------------------------------------------
        public static SlicedButton CreateBuyLifeButton()
        {
            //---
            var button = new SlicedButton(SlicedButtonName,
                                          BlueButtonNormalColor,
                                          BlueButtonPressedColor,
                                          new Vector2(50, 50),
                                          SlicedButtonOffset);
            
            //---
            var buyLiveIcon = new Image("common/icon_plus");
            // The icon is centred on the 50x50 button and then pushed 4 px down, so its centre
            // lands at (25, 29) rather than (25, 25).
            buyLiveIcon.SetPosition(button.Width / 2.0f, button.Height / 2.0f + 4, WindowHAlign.Center, WindowVAlign.Center);
            button.AddChild(buyLiveIcon);

            //---
            return button;
        }

        #endregion

        private static Image CreateScrollCursor()
        {
            // The image is given the element name "scrollCursor" alongside its asset path.
            return new Image("common/menu_level_scroll", "scrollCursor");
        }
        #endregion

        //--------------------------------------------------------------------------
        #region [Values]

        #region [Strings]
        public static readonly string SlicedButtonName = "common/but_slice";
        /// <summary>
        /// Popup panels use the white sliced plate, as the substrate plate does. The green one marks
        /// a completed stage.
        /// </summary>
        public static readonly string SlicedPanelImageName = SlicedButtonName;
        /// <summary>
        /// This green panel asset is separate from the shared slice asset. It is referenced only by
        /// name here, so its use lies with callers.
        /// </summary>
        public static readonly string SlicedPanelImageNameGreen = "common/panel_sliced_green";
        /// <summary>
        /// The close button asset name, used as a plain path.
        /// </summary>
        public static readonly string CloseButtonName = "common/but_close";

        /// <summary>
        /// Unlike the sliced asset names above, this one is a plain image path.
        /// </summary>
        public static readonly string ImageGirl = "common/menu_background_girl";
        /// <summary>
        /// This is the only path here with a folder other than "common" and a file extension, so it
        /// is loaded as a standalone picture.
        /// </summary>
        public static readonly string ImageBackground = "images/menu_background_pic.jpg";
        #endregion

        #region [Colors]

        #region [Buttons]

        /// <summary>
        /// Each pressed tint is a darker version of its normal tint. For blue, (49, 162, 242)
        /// becomes (0, 87, 132).
        /// </summary>
        public static readonly Color BlueButtonNormalColor = new Color(49, 162, 242);
        public static readonly Color BlueButtonPressedColor = new Color(0, 87, 132);
        public static readonly Color GreenButtonNormalColor = new Color(0, 184, 0);
        public static readonly Color GreenButtonPressedColor = new Color(0, 145, 0);
        public static readonly Color YellowButtonNormalColor = new Color(236, 201, 0);
        public static readonly Color YellowButtonPressedColor = new Color(220, 180, 0);
        public static readonly Color RedButtonNormalColor = new Color(226, 40, 40);
        /// <summary>
        /// Red has the largest drop between normal and pressed, from 226 to 160 on the red channel.
        /// </summary>
        public static readonly Color RedButtonPressedColor = new Color(160, 16, 16);

        #endregion

        #region [Menu]

        //--------------------------------------------------------------------------
        public static readonly Color CreditsButtonNormalColor = Color.White;
        /// <summary>
        /// The credits and watch-ad pressed tints share the same grey.
        /// </summary>
        public static readonly Color CreditsButtonPressedColor = new Color(105, 113, 117);
        //--------------------------------------------------------------------------
        public static readonly Color RadioButtonNormalColor = new Color(179, 172, 178);
        /// <summary>
        /// Radio buttons brighten to white when pressed or checked, unlike the other buttons, which
        /// darken.
        /// </summary>
        public static readonly Color RadioButtonPressedColor = Color.White;
        public static readonly Color RadioButtonCheckedColor = Color.White;
        //--------------------------------------------------------------------------
        public static readonly Color ControlsButtonNormalColor = RadioButtonNormalColor;
        public static readonly Color ControlsButtonPressedColor = Color.White;
        //--------------------------------------------------------------------------
        public static readonly Color InfoImageColor = Color.White;
        //--------------------------------------------------------------------------
        public static readonly Color BankImageColor = Color.White;
        public static readonly Color BankButtonNormalColor = Color.White;
        /// <summary>
        /// The bank pressed grey is reused through aliases by the ticket and options buttons, so
        /// changing it affects all three.
        /// </summary>
        public static readonly Color BankButtonPressedColor = Color.Gray;
        //--------------------------------------------------------------------------
        public static readonly Color BackButtonNormalColor = BlueButtonNormalColor;
        public static readonly Color BackButtonPressedColor = BlueButtonPressedColor;
        //--------------------------------------------------------------------------
        public static readonly Color BoosterImageColor = BankImageColor;
        public static readonly Color TicketButtonNormalColor =  BankButtonNormalColor;
        public static readonly Color TicketButtonPressedColor = BankButtonPressedColor;
        //--------------------------------------------------------------------------
        public static readonly Color OptionsButtonNormalColor = BankButtonNormalColor;
        public static readonly Color OptionsButtonPressedColor = BankButtonPressedColor;
        //--------------------------------------------------------------------------
        public static readonly Color DailyTaskUndoneImageColor = Color.White;
        /// <summary>
        /// A completed daily task reuses the green button tint.
        /// </summary>
        public static readonly Color DailyTaskDoneImagerColor = GreenButtonNormalColor;
        //--------------------------------------------------------------------------
        public static readonly Color WatchAdButtonNormalColor =  Color.White;
        public static readonly Color WatchAdButtonPressedColor = new Color(105, 113, 117);
        //--------------------------------------------------------------------------
        public static readonly Color LevelOpenButtonNormalColor =  BlueButtonNormalColor;
        /// <summary>
        /// Open levels share the blue tints and played levels share the green ones, so all of them
        /// follow the button colours above.
        /// </summary>
        public static readonly Color LevelOpenButtonPressedColor = BlueButtonPressedColor;
        public static readonly Color LevelAdButtonNormalColor = Color.White;
        public static readonly Color LevelAdButtonPressedColor = new Color(220, 220, 220);
        public static readonly Color LevelPlayedButtonNormalColor = GreenButtonNormalColor;
        public static readonly Color LevelPlayedButtonPressedColor = GreenButtonPressedColor;
        //--------------------------------------------------------------------------
        public static readonly Color SubstratePlateImageColor = Color.White;
        //--------------------------------------------------------------------------
        public static readonly Color SigninRewardGivenColor = GreenButtonNormalColor;
        public static readonly Color SigninRewardCurrentColor = BlueButtonNormalColor;
        public static readonly Color SigninRewardFutureColor = Color.White;
        public static readonly Color SigninRewardShadowColor = Color.Black;
        /// <summary>
        /// A mid-grey background for stickers, used with StickerBackgroundLineThickness below.
        /// </summary>
        public static readonly Color StickerBackgroundColor = new Color(180, 178, 178);

        #endregion

        #region [Labels]

        /// <summary>
        /// White, and it also tints the MoneyImage plate.
        /// </summary>
        public static readonly Color RankImageColor = Color.White;

        #endregion

        #region [Backgrounds]

        public static readonly Color MenuBkgColor = new Color(70, 48, 66);
        /// <summary>
        /// The loading screen aliases the menu background, so both always match.
        /// </summary>
        public static readonly Color LoadingBkgColor = MenuBkgColor;

        #endregion

        #region [Fonts]

        /// <summary>
        /// Dark text used on yellow buttons and on the white money and ticket plates.
        /// </summary>
        public static readonly Color DarkFontColor = new Color(80, 72, 70);
        /// <summary>
        /// Titles on dark backdrops, in the yellow button colour.
        /// </summary>
        public static readonly Color YellowFontColor = YellowButtonNormalColor;
        /// <summary>
        /// White text for star counts.
        /// </summary>
        public static readonly Color StarsCountFontColor = Color.White;

        #endregion

        #endregion
        
        #region [Sizes]

        #region [Buttons]

        /// <summary>
        /// Green and yellow alias this size. Static readonly fields initialise in file order, so an
        /// alias must stay below its source or it would read a zero vector.
        /// </summary>
        public static readonly Vector2 BlueButtonSize = new Vector2(285, 80);
        public static readonly Vector2 GreenButtonSize = BlueButtonSize;
        public static readonly Vector2 YellowButtonSize = GreenButtonSize;
        /// <summary>
        /// Dialog buttons: two fit side by side in a ConfirmWindowSize panel.
        /// </summary>
        public static readonly Vector2 SlicedButtonSize = new Vector2(220, 80);
        /// <summary>
        /// A smaller size for stage selection buttons, separate from the dialog button size.
        /// </summary>
        public static readonly Vector2 StageSelectionButtonSize = new Vector2(240, 72);
        #endregion
        #region [Menu]

        //--------------------------------------------------------------------------
        public static readonly Vector2 OptionButtonSize = new Vector2(352, 96);
        public static readonly Vector2 CreditsButtonSize = new Vector2(256, 72);
        /// <summary>
        /// The language and controls buttons share the 316x84 size but are declared separately.
        /// </summary>
        public static readonly Vector2 LanguageButtonSize = new Vector2(316, 84);
        //--------------------------------------------------------------------------
        public static readonly Vector2 ControlsRadioButtonSize = new Vector2(254, 212);
        public static readonly Vector2 ControlsButtonSize = new Vector2(316, 84);
        //--------------------------------------------------------------------------
        public static readonly Vector2 InfoImageSize = new Vector2(720, 400);
        //--------------------------------------------------------------------------
        public static readonly Vector2 BankImageSize = new Vector2(300, 400);
        /// <summary>
        /// TicketButton takes this size through TicketButtonSize. Its plus-plate and icon margins
        /// are derived from the 72 px height.
        /// </summary>
        public static readonly Vector2 BankButtonSize = new Vector2(285, 72);
        //--------------------------------------------------------------------------
        public static readonly Vector2 BackButtonSize = new Vector2(96, 134);
        //--------------------------------------------------------------------------
        public static readonly Vector2 BoosterImageSize = BankImageSize;
        /// <summary>
        /// Tickets and the sticker shop reuse the bank button size.
        /// </summary>
        public static readonly Vector2 TicketButtonSize = BankButtonSize;
        //---
        public static readonly Vector2 MainMenuButtonSize = new Vector2(296, 96);
        public static readonly Vector2 MainMenuSmallButtonSize = new Vector2(96, 96);
        /// <summary>
        /// The same 96x96 as MainMenuSmallButtonSize, declared separately.
        /// </summary>
        public static readonly Vector2 SmallButtonSize = new Vector2(96, 96);
        //--------------------------------------------------------------------------
        public static readonly Vector2 SubstratePlateImageSize = new Vector2(720, 400);
        //--------------------------------------------------------------------------
        public static readonly Vector2 DailyTaskImageSize = new Vector2(584, 96);
        /// <summary>
        /// Daily task image and button share the 96 px height, so they line up in a row.
        /// </summary>
        public static readonly Vector2 DailyTaskButtonSize = new Vector2(256, 96);
        //--------------------------------------------------------------------------
        public static readonly Vector2 StickerShopButtonSize = BankButtonSize;
        //--------------------------------------------------------------------------
        public static readonly Vector2 WatchAdButtonSize = GreenButtonSize;
        //--------------------------------------------------------------------------
        public static readonly Vector2 LevelButtonSize = new Vector2(690, 96);
        //--------------------------------------------------------------------------
        public static readonly Vector2 GiftButtonSize = new Vector2(80, 80);
        //--------------------------------------------------------------------------
        public static readonly Vector2 SigninRewardPanelSize = new Vector2(164, 136);
        //--------------------------------------------------------------------------
        public static readonly Vector2 StagePanelSize = new Vector2(320, 440);
        #endregion

        #region [Popups]

        /// <summary>
        /// Each panel leaves room for its content: the 495x329 info plate and a button for the
        /// booster window, the 500x220 cars plate and the play button for the level info window.
        /// </summary>
        public static readonly Vector2 BuyBoosterWindowSize = new Vector2(560, 560);
        /// <summary>
        /// The level info window is 120 px shorter than the booster window but the same width.
        /// </summary>
        public static readonly Vector2 LevelInfoWindowSize = new Vector2(560, 440);
        /// <summary>
        /// ConfirmWindowSize sets the room SlicedButtonSize is fitted to.
        /// </summary>
        public static readonly Vector2 ConfirmWindowSize = new Vector2(560, 360);

        #endregion

        #region [HUD]

        /// <summary>
        /// Top bar across the whole menu width, read live like the other menu-size values.
        /// </summary>
        public static Vector2 HudInfoSize
        {
            // Computed on every read, so it follows the current MenuWidth. The readonly fields are
            // fixed once at type initialisation.
            get { return new Vector2(PlatformPreferences.MenuWidth, 96); }
        }

        #endregion

        #region [Ingame]
        /// <summary>
        /// In-game uses its own 96x96 size rather than WatchAdButtonSize.
        /// </summary>
        public static readonly Vector2 InGameWatchAdButtonSize = new Vector2(96, 96);
        #endregion

        #region [Labels]

        /// <summary>
        /// The money plate is 65 px narrower than the rank plate but the same height.
        /// </summary>
        public static readonly Vector2 RankImageSize = new Vector2(285  , 68);
        public static readonly Vector2 MoneyImageSize = new Vector2(220, 68);

        #endregion

        #region [Bubbles]

        /// <summary>
        /// Level pack buttons alias the bank image size (300x400).
        /// </summary>
        public static readonly Vector2 LevelpackButtonSize = BankImageSize;

        #endregion

        #endregion

        #region [Components]

        /// <summary>
        /// Every sliced creator here passes this 12 px border on all four sides. The panel offset
        /// below is an alias of it.
        /// </summary>
        public static readonly SliceOffset SlicedButtonOffset = new SliceOffset(12, 12, 12, 12);
        public static readonly SliceOffset SlicedPanelOffset = SlicedButtonOffset;
        /// <summary>
        /// For the blue info plate inside popup panels.
        /// </summary>
        public static readonly SliceOffset SlicedPanelInfoOffset = new SliceOffset(16, 16, 16, 16);

        #endregion

        #region [Offsets]

        //--------------------------------------------------------------------------
        public static readonly float HorizontalScrollOffset = 20;
        //--------------------------------------------------------------------------
        public static readonly float BankButtonOffset = 30;
        /// <summary>
        /// Tickets and the sticker shop space themselves like bank buttons through this alias.
        /// </summary>
        public static readonly float TicketButtonOffset = BankButtonOffset;
        //--------------------------------------------------------------------------
        public static readonly float ButtonsTitleOffset = 26;
        /// <summary>
        /// The main menu uses a tighter button spacing than ButtonsTitleOffset.
        /// </summary>
        public static readonly float MainMenuButtonsOffset = 14;
        //--------------------------------------------------------------------------
        public static readonly float StickerShopButtonOffset = BankButtonOffset;
        //--------------------------------------------------------------------------
        public static readonly float InGameBottomButtonsOffsetSimple = 11;
        public static float InGameBottomButtonsOffset
        {
            get
            {
                // Adds the platform's bottom safe-zone inset to the fixed 11 px. For example, an
                // inset of 34 gives 45; with no inset the value stays 11.
                return InGameBottomButtonsOffsetSimple + PlatformPreferences.SafeZoneOffsets.Bottom;
            }
        }
        //--------------------------------------------------------------------------
        public static readonly float BangeNumOffset = 12;
        //--------------------------------------------------------------------------

        #endregion

        #region [Sream width]

        public static readonly int StickerBackgroundLineThickness = 3;

        #endregion

        #region [Fonts]

        /// <summary>
        /// These are font file names passed as the font argument to Label and the text button
        /// creators.
        /// </summary>
        public static readonly string Font18 = "supafont_18.fnt";
        public static readonly string Font23 = "supafont_23.fnt";
        public static readonly string Font25 = "supafont_25.fnt";
        public static readonly string Font28 = "supafont_28.fnt";

        #endregion

        /// <summary>
        /// The back button's fixed placement, applied only by CreateBackButton.
        /// </summary>
        public static readonly Vector2 BackButtonPosition = new Vector2(30, -34);

        #region [Level button font]

        /// <summary>
        /// An alias of Font25 that must stay below Font25, because of static initialisation order.
        /// </summary>
        public static readonly string LevelButtonFontName = Font25;

        #endregion

        #endregion
    }
}
