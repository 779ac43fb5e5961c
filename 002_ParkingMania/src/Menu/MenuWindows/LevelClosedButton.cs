/*
 * Level button for a locked level. The left side shows a lock icon and a translated "Level N". A
 * green panel on the right shows an unlock prompt and the coin price to open the level. Clicks
 * reach the level callback through the base class, as with any other level button.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using static Ixrivan.Engine.GE;

namespace ParkingMania.Menu.MenuWindows
{
    public class LevelClosedButton : ALevelButton
    {

        #region constructor
        public LevelClosedButton(LevelSimple level, LevelClicked clicked) : base(level, clicked, MenuPresets.SlicedButtonName, MenuPresets.LevelAdButtonNormalColor, MenuPresets.LevelAdButtonPressedColor, MenuPresets.LevelButtonSize, MenuPresets.SlicedButtonOffset, "")
        {
            Label numLabel = new Label(MenuPresets.LevelButtonFontName, string.Format(LocalizationService.GetTranslation("Level {0}"), level.Number));
            numLabel.Color = MenuPresets.DarkFontColor;
            numLabel.SetPosition(90, Height / 2, WindowHAlign.LEFT, WindowVAlign.CENTER);
            AddChild(numLabel);

            Image lockImg = new Image("menu/icon_lock", "lock");
            lockImg.Scale = 0.9f;
            lockImg.SetPosition(50, Height / 2 - 3, WindowHAlign.CENTER, WindowVAlign.CENTER);
            AddChild(lockImg);

            // The panel is 180 wide, as tall as the button, and right-aligned to the button's
            // right edge.
            SlicedImage image = MenuPresets.CreateSlicedImage(new Microsoft.Xna.Framework.Vector2(180, Height), MenuPresets.GreenButtonNormalColor);
            image.SetPosition(Width, Height / 2, WindowHAlign.RIGHT, WindowVAlign.CENTER);
            AddChild(image);

            Label unlockLabel = new Label(MenuPresets.LevelButtonFontName, "Unlock");
            // The unlock text is centred at one third of the panel's height and the price at two
            // thirds, stacking the two inside the panel.
            unlockLabel.SetPosition(image.Width / 2, image.Height / 3, WindowHAlign.CENTER, WindowVAlign.CENTER);
            image.AddChild(unlockLabel);

            LocalPriceLabel priceLable = new LocalPriceLabel(MenuPresets.Font25, DataService.GetSeparatedString(level.PriceToOpen), "common/coin00", 1f);
            priceLable.SetPosition(image.Width / 2, image.Height * 2 / 3, WindowHAlign.CENTER, WindowVAlign.CENTER);
            image.AddChild(priceLable);
        }
        #endregion

    }
}
