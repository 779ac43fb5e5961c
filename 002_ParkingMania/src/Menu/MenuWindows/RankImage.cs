/*
 * Rank badge: the current rank's icon overlaps the left end of a sliced panel. The panel holds the
 * rank name, a medal progress bar with a "current/needed" label, and a medal icon at the bar's
 * end. Everything is built from RankService and DataService; Refresh discards all children and
 * builds them again to show new values.
 */
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;
using static ParkingMania.Services.GameContent.GCS;

namespace ParkingMania.Menu.MenuWindows
{
    class RankImage : Window
    {
        #region constructor
        public RankImage() : base()
        {
            _Init();
        }
        #endregion

        #region methods
        public void Refresh()
        {
            ClearChildren();
            _Init();
        }
        #endregion

        private void _Init()
        {
            Image icon = new Image(RankService.CurrentRank.PictureName, "");
            icon.Scale = 0.6f;

            float leftOffset = 10;
            SlicedImage rankNameImage = new SlicedImage(MenuPresets.SlicedButtonName, MenuPresets.RankImageSize, MenuPresets.SlicedButtonOffset, MenuPresets.RankImageColor);
            // The icon is drawn at 0.6 scale and overlaps the panel by leftOffset. So the width is
            // the scaled icon width plus the panel width minus 10, and the height is the scaled
            // icon height.
            Size = new Vector2(icon.Width * icon.Scale + rankNameImage.Width - leftOffset, icon.Height * icon.Scale);
            rankNameImage.SetPosition(Width, Height / 2, WindowHAlign.RIGHT, WindowVAlign.CENTER);
            AddChild(rankNameImage);

            icon.Position = new Vector2(-(icon.Width / 2) * (1 - icon.Scale) + leftOffset, (Height - icon.Height) / 2);
            AddChild(icon);

            SlicedImage progressBar = new SlicedImage(MenuPresets.SlicedButtonName, new Vector2(225, 20), MenuPresets.SlicedButtonOffset, MenuPresets.MenuBkgColor);
            progressBar.SetPosition(rankNameImage.Width / 2, rankNameImage.Height / 2, WindowHAlign.CENTER, WindowVAlign.TOP);
            rankNameImage.AddChild(progressBar);


            // Fill fraction: 30 medals of 120 needed gives 0.25, a fill 56.25 wide on the 225 bar.
            // With 0 needed, the float division gives infinity or NaN without throwing, and the
            // next lines replace it with 1 for a full bar.
            float w = (float)DataService.Instance.CurrentMedals / (float)RankService.MedalsNeededForNextRankTotal();
            if(RankService.MedalsNeededForNextRankTotal()==0)
            {
                w = 1;
            }

            SlicedImage progress = new SlicedImage(MenuPresets.SlicedButtonName, new Vector2(progressBar.Width*w, progressBar.Height), MenuPresets.SlicedButtonOffset, new Color(180, 0, 212));
            // Hidden when there are no medals, so an empty fill is not shown.
            progress.IsVisible = DataService.Instance.CurrentMedals != 0;
            progressBar.AddChild(progress);

            Label progressLabel = new Label(MenuPresets.Font18, string.Format("{0}/{1}", DataService.Instance.CurrentMedals, RankService.MedalsNeededForNextRankTotal()));
            progressLabel.SetPosition(progressBar.Size / 2, WindowHAlign.CENTER, WindowVAlign.CENTER);
            progressBar.AddChild(progressLabel);

            Label rankLabel = new Label(MenuPresets.Font18, RankService.CurrentRank.Name);
            rankLabel.Color = MenuPresets.DarkFontColor;
            rankLabel.SetPosition(progressBar.X, 7, WindowHAlign.LEFT, WindowVAlign.TOP);
            rankNameImage.AddChild(rankLabel);

            Image medal = new Image("menu/icon_medal_rank", "");
            medal.Scale = 0.8f;
            medal.SetPosition(progressBar.Width, progressBar.Height / 2, WindowHAlign.CENTER, WindowVAlign.CENTER);
            progressBar.AddChild(medal);
        }
    }
}
