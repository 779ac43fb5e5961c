/*
 * Clickable sign-in reward tile. It wraps a RewardImage, takes its size, and stores the reward in
 * Tag for click handlers to read back. A "new" badge is added only for the current reward that has
 * not been given yet.
 */
using Microsoft.Xna.Framework;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;
    using static Ixrivan.Engine.GE;

    public class RewardButton : SlicedButton
    {
        #region params
        RewardImage _rewardImage;
        Image _newIcon;
        #endregion

        #region properties
        /// <summary>
        /// Write-only, and it does nothing on tiles without the badge, because the badge exists
        /// only for the current ungiven reward.
        /// </summary>
        public bool IsNewIconVisible
        {
            set
            {
                if(_newIcon!=null)
                {
                    _newIcon.IsVisible = value;
                }
            }
        }
        #endregion

        #region            constructor
        /// <summary>
        /// Normal and pressed colours are the same preset, so pressing does not change the tile's
        /// tint.
        /// </summary>
        public RewardButton(Reward r): base(MenuPresets.SlicedButtonName, MenuPresets.SigninRewardFutureColor, MenuPresets.SigninRewardFutureColor, MenuPresets.SigninRewardPanelSize, MenuPresets.SlicedButtonOffset, "")
        {
            _rewardImage = new RewardImage(r);
            AddChild(_rewardImage);
            Size = _rewardImage.Size;

            Tag = r;

            if (SignInRewardsService.IsCurrentReward(r) && !r.IsGiven)
            {
                _newIcon = new Image("common/icon_new_count", "");
                _newIcon.SetPosition(Width-5, 5, WindowHAlign.CENTER, WindowVAlign.CENTER);
                AddChild(_newIcon);
            }
        }
        #endregion
    }
}
