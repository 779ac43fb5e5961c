/*
 * Modal window that shows one received reward inside a nested info panel and closes when that
 * panel closes. Whether the "sign in tomorrow" hint appears is fixed when the window is
 * constructed. Setup can be called again for each new reward: it replaces the reward image and
 * moves the hint below it.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;
using static ParkingMania.Services.GameContent.GCS;

namespace ParkingMania.Menu.MenuWindows
{
    public class RewardGivenWindow : ClosableModalWindow
    {
        private RewardInfoImage _infoImage;

        /// <summary>
        /// Pass true when showing a sign-in reward; this controls whether the hint label is
        /// visible.
        /// </summary>
        public RewardGivenWindow(bool isForSignInReward) : base("SignInRewardGivenWindow", 0.7f)
        {
            _infoImage = new RewardInfoImage(isForSignInReward);
            _infoImage.SetPosition(this.Size / 2f, WindowHAlign.Center, WindowVAlign.Center);
            // Closing the inner panel is forwarded as this window's WindowClosed, so owners only
            // need to listen here.
            _infoImage.Closed += _OnInfoImageClosed;
            base.AddChild(_infoImage);
        }

        public void Setup(Reward r)
        {
            _infoImage.Setup(r);
        }
        
        private void _OnInfoImageClosed()
        {
            RaiseWindowClosed(this);
        }

        #region RewardInfoImage
        /// <summary>
        /// Info panel with a title, one reward image and a hint label whose position follows the
        /// image.
        /// </summary>
        private class RewardInfoImage : InfoImage
        {
            private RewardImage _rewardImage;
            private Label _label;

            public RewardInfoImage(bool isForSignInReward) : base("signInRewardInfoImage")
            {
                this.WindowNameLabel.Text = "You have received";

                _label = new Label(MenuPresets.Font23, "Sign in tomorrow for the next reward");
                _label.IsMultiline = true;
                _label.Size = new Vector2(this.Width - 20, 0);
                _label.Color = MenuPresets.DarkFontColor;
                _label.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
                _label.SetPosition(this.Width / 2f, this.Height * 3f / 4f, WindowHAlign.Center, WindowVAlign.Center);
                // The hint's visibility is set only here, so one instance always shows it or
                // always hides it.
                _label.IsVisible = isForSignInReward;
                this.AddChild(_label);
            }

            public void Setup(Reward r)
            {
                // Detaches the previous reward's image so that repeated Setup calls do not stack
                // images on top of each other.
                if (_rewardImage != null)
                {
                    _rewardImage.Parent = null;
                    _rewardImage = null;
                }
                float gap = 20f;
                _rewardImage = new RewardImage(r);
                _rewardImage.Color = MenuPresets.SigninRewardGivenColor;
                _rewardImage.SetPosition(this.Width / 2f, this.WindowNameLabel.Bottom + gap, WindowHAlign.Center,
                    WindowVAlign.Top);
                this.AddChild(_rewardImage);

                // Moves the hint to 15 pixels below the new image (gap 20 minus 5), because the
                // image height can differ from one reward to the next.
                _label.SetPosition(this.Width / 2f, _rewardImage.Bottom + gap - 5f, WindowHAlign.Center,
                    WindowVAlign.Top);
            }
        }
        #endregion RewardInfoImage
    }

}
