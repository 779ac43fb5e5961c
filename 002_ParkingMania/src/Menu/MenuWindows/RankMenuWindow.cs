/*
 * Shows the player's current rank in a modal window. The rank picture carries the rank name, and
 * under it a progress bar fills by medals earned against the medals the target rank needs. Labels
 * give the current and target rank numbers. The inner info image raises Closed, and the outer
 * window turns that into its own window-closed notice. Sharing hides the share button until the
 * share call finishes.
 */
using System.Threading.Tasks;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Data;
using ParkingMania.Services.GameContent;
using Ixrivan.Engine;

namespace ParkingMania.Menu.MenuWindows
{
    using static Ixrivan.Engine.GE;
    using static ParkingMania.Services.GameContent.GCS;

    public class RankMenuWindow : ClosableModalWindow
    {
        public RankMenuWindow()
            : base("rankMenuWindow", 0.8f)
        {
            // The info image is built from the current rank and centred in the window.
            var infoImage = new RankInfoImage(RankService.CurrentRank);
            infoImage.SetPosition(Width / 2, Height / 2, WindowHAlign.Center, WindowVAlign.Center);
            // Closing the info image closes the whole modal window.
            infoImage.Closed += Close;
            AddChild(infoImage);
        }

        private void Close()
        {
            RaiseWindowClosed(this);
        }

        class RankInfoImage : InfoImage
        {
            public RankInfoImage(Rank rank)
                : base("rankInfoImage")
            {
                // The window title is hidden; the rank picture and name take its place.
                WindowNameLabel.IsVisible = false;
                var bg = new Image(rank.PictureName, "rankIname");
                bg.SetPosition(Width / 2, 20, WindowHAlign.Center, WindowVAlign.Top);
                bg.RenderNode.Scale = 0.9f;
                AddChild(bg);

                var rankLabel = new Label("supafont_28.fnt", rank.Name) {Color = Color.Black};
                // This position is in the picture's own coordinates, because the label is added to
                // the picture: centred, at two-thirds of its height.
                rankLabel.SetPosition(bg.Width/2, bg.Height*2/3, WindowHAlign.Center, WindowVAlign.Center);
                bg.AddChild(rankLabel);

                var progressBarRect = new UiRectangle("progressBar")
                {
                    Color = Color.Orange
                };
                // The bar rectangle is added as a child before the panel image, so it comes
                // earlier in child order.
                AddChild(progressBarRect);

                // RankNum is used as an index into Ranks, so as the list starts at rank 1 this
                // picks the next rank; at the last rank it stays on the last rank.
                var currentRank = RankService.Ranks[System.Math.Min(RankService.CurrentRank.RankNum, RankService.Ranks.Count - 1)];
                var progressBarBg = new Image("menu/panel_progress", "progressBar");
                progressBarBg.SetPosition(Width/2, bg.Bottom + 15, WindowHAlign.Center, WindowVAlign.Top);

                // The bar width scales with the medal ratio: 30 medals of 120 on a 400-wide panel
                // gives 400 * 0.25 = 100, with a fixed height of 50.
                progressBarRect.Size = new Vector2(progressBarBg.Width * (DataService.Instance.CurrentMedals / (float)currentRank.MedalsNeeded), 50);
                // The bar's left edge lines up with the panel, and it is centred vertically: its
                // top is at the panel's middle minus 25.
                progressBarRect.Position = new Vector2(progressBarBg.X, progressBarBg.Y + progressBarBg.Height / 2 - progressBarRect.Height/2);
                AddChild(progressBarBg);

                // Shown as "earned/needed", for example "30/120".
                var medalsNeeded = DataService.Instance.CurrentMedals + "/" + currentRank.MedalsNeeded;
                // One translated mask with a {0} placeholder serves both rank-number labels.
                var rankMask = LocalizationService.GetTranslation("Rank {0}");

                var rankLabelStr = string.Format(rankMask, RankService.CurrentRank.RankNum);
                var currentRankLabel = new Label("supafont_23.fnt", rankLabelStr) { Color = Color.Gray };
                currentRankLabel.SetPosition(progressBarBg.X, progressBarBg.Y + 10, WindowHAlign.Left, WindowVAlign.Bottom);
                AddChild(currentRankLabel);

                // On the last rank this number equals the current rank number, because of the
                // clamped index above.
                rankLabelStr = string.Format(rankMask, currentRank.RankNum);
                var nextRankLabel = new Label("supafont_23.fnt", rankLabelStr) { Color = Color.Gray };
                // Anchored by its right edge to the panel's right edge, at the same Y as the
                // current-rank label.
                nextRankLabel.SetPosition(progressBarBg.X + progressBarBg.Width, currentRankLabel.Y, WindowHAlign.Right, WindowVAlign.Top);
                AddChild(nextRankLabel);

                var medalsLabel = new Label("supafont_23.fnt", medalsNeeded) { Color = Color.Black };
                medalsLabel.SetPosition(progressBarBg.Width/2, progressBarBg.Height/2, WindowHAlign.Center, WindowVAlign.Center);
                progressBarBg.AddChild(medalsLabel);

                var medalImage = new Image("menu/icon_medal", "medal");
                medalImage.SetPosition(5, 14, WindowHAlign.Left, WindowVAlign.Top);
                progressBarBg.AddChild(medalImage);

                // Wires the inherited share button to the async share routine.
                ShareButtonAction = _OnShareButtonClicked;
            }

            /// <summary>
            /// Wraps the Task-returning share call so it fits the parameterless action slot.
            /// </summary>
            private async void _OnShareButtonClicked()
            {
                await _ShareAsync();
            }

            private async Task _ShareAsync()
            {
                // The button stays hidden while the share call is awaited, which blocks a second
                // tap during sharing.
                ShareButton.IsVisible = false;
                var dataToShare = "My progress in #parkingmania.";
                await ShareService.Instance.Share(dataToShare, true);
                ShareButton.IsVisible = true;
            }
        }
    }
}
