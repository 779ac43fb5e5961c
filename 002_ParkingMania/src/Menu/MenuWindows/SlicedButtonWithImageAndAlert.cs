/*
 * Sliced picture button with an alert badge near its top-right corner, which callers show or hide
 * through IsAlert.
 */
using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using static Ixrivan.Engine.GE;
using static ParkingMania.Services.GameContent.GCS;

namespace ParkingMania.Menu.MenuWindows
{
    public class SlicedButtonWithImageAndAlert : SlicedButtonWithImage
    {
        private Image _alertIcon;
        /// <summary>
        /// Write-only toggle for the badge created in the constructor.
        /// </summary>
        public bool IsAlert
        {
            set
            {
                _alertIcon.IsVisible = value;
            }
        }

        #region constructor
        public SlicedButtonWithImageAndAlert(string image, Microsoft.Xna.Framework.Color normalColor, Microsoft.Xna.Framework.Color pressedColor, Microsoft.Xna.Framework.Vector2 size, string name = "") 
            : base(image, normalColor, pressedColor, size, name)
        {
            // The badge's centre sits 9 in from both the right edge and the top edge.
            int si = 9;
            _alertIcon = new Image("common/icon_new_count", "");
            _alertIcon.SetPosition(Width - si, si, WindowHAlign.CENTER, WindowVAlign.CENTER);
            AddChild(_alertIcon);
        }
        #endregion
    }
}
