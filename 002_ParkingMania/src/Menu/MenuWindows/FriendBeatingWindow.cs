/*
 * Builds a popup announcing that the player has overtaken a friend, or another driver when the
 * friend is fake. The player's plate sits left of an up arrow and the overtaken friend's plate
 * right of a down arrow, with rank labels above and below them. The reason, medals or levels,
 * picks the plate setup, and the ranks are hidden for levels. Only real friends get a share action
 * that posts a bragging message naming the friend.
 */
using System.Threading.Tasks;

using Ixrivan.Engine.Animation;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Ixrivan.Engine.Services.Render2D;

using Microsoft.Xna.Framework;

using ParkingMania.Services;
using ParkingMania.Services.Friends;

namespace ParkingMania.Menu.MenuWindows
{
    class FriendBeatingWindow : InfoImage
    {
        private Friend _friendPassed;

        public FriendBeatingWindow(
            Friend friendPassed, 
            int mePosition, 
            FriendBeatenReason reason) : base("friendBeatenWnd")
        {
            // Fake friends are titled as drivers rather than friends.
            if (friendPassed.Type == FriendType.Fake)
            {
                WindowNameLabel.Text = "Driver beaten";
            }
            else
            {
                WindowNameLabel.Text = "Friend beaten";
            }

            _friendPassed = friendPassed;

            FriendPlateFragment me = null;
            FriendPlateFragment passedFriend = null;

            // Both reasons use the same fragment type and differ only in its third constructor
            // flag.
            switch (reason)
            {
                case FriendBeatenReason.Medals:
                    me = new FriendWithLevelsAndMedalsFragment(true, false, true);
                    passedFriend = new FriendWithLevelsAndMedalsFragment(false, false, true);
                    break;

                case FriendBeatenReason.Levels:
                    me = new FriendWithLevelsAndMedalsFragment(true, false, false);
                    passedFriend = new FriendWithLevelsAndMedalsFragment(false, false, false);
                    break;
            }

            var arrowUpImage = new Image("game_common/arrow_up", "arrowUp");
            // Centring at the 3/7-height line minus half the arrow height puts the up arrow's
            // bottom on that line, where the down arrow starts and both plates are centred.
            arrowUpImage.SetPosition(Width / 2, Height * 3f / 7f - arrowUpImage.Height / 2,
                WindowHAlign.Center, WindowVAlign.Center);
            AddChild(arrowUpImage);


            // The player's plate ends at the up arrow's left edge.
            me.SetPosition(arrowUpImage.X, Height * 3f / 7f, WindowHAlign.Right, WindowVAlign.Center);
            me.Setup(FriendService.Instance.CurrentUser, -1);
            AddChild(me);

            var positionLabelMe = new Label("supafont_23.fnt", "#" + mePosition.ToString());
            positionLabelMe.Color = Color.Green;
            positionLabelMe.SetPosition(
                arrowUpImage.X + arrowUpImage.Width / 2f, arrowUpImage.Y,
                WindowHAlign.Center, WindowVAlign.Bottom);
            // Ranks are shown for medals and hidden when the reason is Levels.
            positionLabelMe.IsVisible = reason != FriendBeatenReason.Levels;
            AddChild(positionLabelMe);

            var arrowDownImage = new Image("game_common/arrow_down", "arrowDown");
            arrowDownImage.SetPosition(Width / 2, arrowUpImage.Bottom,
                WindowHAlign.Center, WindowVAlign.Top);
            AddChild(arrowDownImage);

            passedFriend.SetPosition(arrowDownImage.Right, Height * 3f / 7f,
                WindowHAlign.Left, WindowVAlign.Center);
            passedFriend.Setup(friendPassed, -1);
            AddChild(passedFriend);

            // The friend is shown one rank lower: mePosition 3 gives #3 for the player and #4 for
            // the friend.
            var positionLabelPassedFriend = new Label(
                "supafont_23.fnt",
                "#" + (mePosition + 1).ToString());
            positionLabelPassedFriend.Color = Color.Red;
            positionLabelPassedFriend.IsVisible = reason != FriendBeatenReason.Levels;
            positionLabelPassedFriend.SetPosition(
                arrowDownImage.X + arrowDownImage.Width / 2, arrowDownImage.Bottom,
                WindowHAlign.Center, WindowVAlign.Top);
            AddChild(positionLabelPassedFriend);

            // Only real friends get a share action.
            if (friendPassed.Type != FriendType.Fake)
            {
                ShareButtonAction = _OnShareButtonClicked;
            }
        }

        /// <summary>
        /// async void because it is stored in ShareButtonAction; all it does is await _ShareAsync.
        /// </summary>
        private async void _OnShareButtonClicked()
        {
            await _ShareAsync();
        }

        private async Task _ShareAsync()
        {
            // Hiding the button while sharing stops it being pressed again before Share completes;
            // it comes back once the await returns.
            ShareButton.IsVisible = false;
            // The message names the overtaken friend with an @ prefix.
            string inviteText = string.Format(
                "I am cooler parker than @{0}", _friendPassed.Name);
            await ShareService.Instance.Share(inviteText, true);
            ShareButton.IsVisible = true;
        }
    }
}
