/*
 * Shows a success popup when a level pack is unlocked. Under a "Success!" title it stacks an
 * unlock icon and a translated line naming the pack's level range, and each pack gets its own
 * window name.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows {
    class LevelsUnlockedWindow : InfoImage {
        public LevelsUnlockedWindow(LevelPack lp) :
            base("levelPackUnlockedWnd" + lp.Name) {
            WindowNameLabel.Text = "Success!";

            var image = new Image("game/icon_unlock", "img");
            image.SetPosition(Width / 2, WindowNameLabel.Bottom + 30, WindowHAlign.Center, WindowVAlign.Top);
            AddChild(image);
            // For levels 21 to 40 this gives the translated text followed directly by "(21 - 40)",
            // with no space before the bracket.
            var text = GE.LocalizationService.GetTranslation("New levels unlocked") + "(" + lp.LevelFirst + " - " + lp.LevelLast + ")";
            var newLevelsUnlocked = new Label("supafont_23.fnt", text);
            newLevelsUnlocked.SetPosition(Width / 2, image.Bottom + 5, WindowHAlign.Center, WindowVAlign.Top);
            newLevelsUnlocked.Color = Color.Black;
            AddChild(newLevelsUnlocked);
        }
    }
}
