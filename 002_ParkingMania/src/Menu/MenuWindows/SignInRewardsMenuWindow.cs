/*
 * Menu screen that shows today's sign-in reward as a button and up to five upcoming rewards in one
 * row. Opening the screen asks SignInRewardsService to generate rewards. The
 * SignInRewardsGenerated event, subscribed from OnLoad until OnUnload, rebuilds the list. Claiming
 * today's reward fills in the shared RewardGivenWindow, gives the reward, rebuilds the list and
 * shows the modal. The modal's own close event hides it again.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.GameContent;

namespace ParkingMania.Menu.MenuWindows
{
    using static ParkingMania.Services.GameContent.GCS;

    public class SignInRewardsMenuWindow : MenuWindowWithSubstrate
    {
        private Window _rewardsWnd;
        private RewardGivenWindow _rewardGivenWnd;

        public SignInRewardsMenuWindow() : base("signInRewardsMenu", "Signin rewards")
        {
            _rewardsWnd = new Window();
            // The list is built once here and rebuilt later only from the generated-event handler
            // and after a claim.
            _RefreshRewardsWindow();

            _workingArea.AddChild(_rewardsWnd);

            _rewardGivenWnd = new RewardGivenWindow(true);
            // The reward modal does not hide itself; closing it is handled here.
            _rewardGivenWnd.WindowClosed += delegate(ClosableModalWindow w) {
                GE.UiSystem.HideModal(_rewardGivenWnd);
            };

            this.IsVisible = false;
            this.Shown += _OnShown;
        }

        public override bool OnLoad()
        {
            // Subscribed here and removed in OnUnload, so the list refreshes only while the menu
            // is loaded.
            SignInRewardsService.SignInRewardsGenerated += _OnSignInRewardsGenerated;

            return true;
        }

        public override void OnUnload()
        {
            SignInRewardsService.SignInRewardsGenerated -= _OnSignInRewardsGenerated;
            _rewardGivenWnd = null;
        }

        public override void OnUpdate(GameTime gameTime)
        {
            base.OnUpdate(gameTime);
        }

        private void _OnShown(Window window)
        {
            // Nothing is rebuilt here directly; the refresh arrives through
            // _OnSignInRewardsGenerated.
            SignInRewardsService.Generate();
        }

        private void _OnSignInRewardsGenerated()
        {
            _RefreshRewardsWindow();
        }

        /// <summary>
        /// Rebuilds every child from scratch, stacking rows downward with the running y. The height
        /// is known only at the end, so the window is sized and centred in the working area last.
        /// </summary>
        private void _RefreshRewardsWindow()
        {
            _rewardsWnd.ClearChildren();
            _rewardsWnd.Size = new Vector2(this.Width, 0);

            float y = 0;
            float gap = 30f;

            Label todaysLabel = new Label(MenuPresets.Font25, "Today's reward:");
            todaysLabel.SetPosition(_rewardsWnd.Width / 2f, y, WindowHAlign.Center, WindowVAlign.Top);
            _rewardsWnd.AddChild(todaysLabel);
            y += todaysLabel.Height + 5f;

            Reward r = SignInRewardsService.CurrentReward;
            RewardButton rewardButton = new RewardButton(r);
            // A reward that has already been given still gets a button, but clicking it does
            // nothing.
            if (!r.IsGiven)
            {
                rewardButton.Clicked += _OnRewardButtonClicked;
            }
            
            rewardButton.SetPosition(_rewardsWnd.Width / 2, y, WindowHAlign.Center, WindowVAlign.Top);
            _rewardsWnd.AddChild(rewardButton);
            y += rewardButton.Height + gap;

            Label futureLabel = new Label(MenuPresets.Font25, "Future rewards:");
            futureLabel.SetPosition(this.Width / 2, y, WindowHAlign.Center, WindowVAlign.Top);
            _rewardsWnd.AddChild(futureLabel);
            y += futureLabel.Height + 5f;

            int gapH = 12;
            int maxRewardsCount = 5;
            // Width of the future row, always laid out for five panels: five panel widths plus
            // four 12-pixel gaps. With a 100-wide panel that is 548, and x centres that span;
            // fewer rewards leave the row starting from the same x.
            float width = MenuPresets.CreateSlicedImage(MenuPresets.SigninRewardPanelSize,
                MenuPresets.SigninRewardGivenColor).Width*maxRewardsCount + gapH*(maxRewardsCount - 1);
            float x = (this.Width - width)/2f;
            int i = 0;
            foreach (Reward reward in SignInRewardsService.GetRewardsAfterCurrent(maxRewardsCount))
            {
                RewardImage rewardImage = new RewardImage(reward);
                rewardImage.SetPosition(x + (rewardImage.Width + gapH)*i, y, WindowHAlign.Left, WindowVAlign.Top);
                _rewardsWnd.AddChild(rewardImage);
                i++;
            }

            // The row's height is taken from the reward button's height instead of being measured
            // from the images.
            y += rewardButton.Height;

            _rewardsWnd.Height = y;
            _rewardsWnd.SetPosition(_workingArea.Size/2, WindowHAlign.Center, WindowVAlign.Center);
        }

        private void _OnRewardButtonClicked(Window window)
        {
            // The reward comes from the clicked button's Tag. The modal is set up before
            // GiveReward, and the rebuild then creates a fresh button that has no click handler.
            Reward rew = window.Tag as Reward;
            _rewardGivenWnd.Setup(rew);
            SignInRewardsService.GiveReward(rew);
            _RefreshRewardsWindow();
            GE.UiSystem.ShowModal(_rewardGivenWnd, false);
        }

        /// <summary>
        /// This menu exposes no menu items.
        /// </summary>
        public override Window[][] GuiMenuItems
        {
            get { return null; }
        }

        public override Window GuiMenuItem
        {
            get { return null; }
        }
    }

}
