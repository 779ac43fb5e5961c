/*
 * Shows a closable modal window telling the player that free car lives were used and how many free
 * lives remain. The constructor builds a private info image, centres it in the window and forwards
 * the image's Closed event as this window's own closed notification. Setup must be called before
 * the window is shown. It fills both labels and stores the count in LivesCount. The
 * remaining-lives text is read from DataService when Setup runs, and nothing here refreshes it
 * afterwards.
 */
using Ixrivan.Engine;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services.Data;

namespace ParkingMania.Menu.MenuWindows
{
    public class FreeLivesSpendWindow : ClosableModalWindow
    {
        //--------------------------------------------------------------------------
        public int LivesCount { get; private set; }

        //--------------------------------------------------------------------------
        private SpendLivesInfoImage _infoImage;

        //--------------------------------------------------------------------------
        public FreeLivesSpendWindow() :
            base("freeLivesSpendWnd", 0.8f)
        {
            //---
            _infoImage = new SpendLivesInfoImage();
            // Half the window size, with centre alignment on both axes, puts the image's centre on
            // the window's centre.
            _infoImage.SetPosition(Size / 2, WindowHAlign.Center, WindowVAlign.Center);
            // Closing the inner image is the only route shown here that closes this window, so the
            // handler must be attached before the image can be interacted with.
            _infoImage.Closed += _OnInfoImageClosed;
            AddChild(_infoImage);
        }

        //--------------------------------------------------------------------------
        public void Setup(int livesCount)
        {
            // The count goes to the image only to pick its wording; LivesCount keeps it for
            // callers that read the window after it closes.
            _infoImage.Setup(livesCount);
            LivesCount = livesCount;
        }


        #region [Events]

        //--------------------------------------------------------------------------
        private void _OnInfoImageClosed()
        {
            // Turns the child's close into this window's close, so listeners subscribe to the
            // window rather than to the private image.
            RaiseWindowClosed(this);
        }

        #endregion


        //--------------------------------------------------------------------------
        private class SpendLivesInfoImage : InfoImage
        {
            //--------------------------------------------------------------------------
            private Label _livesSpendLabel;
            private Label _livesLeftLabel;


            //--------------------------------------------------------------------------
            public SpendLivesInfoImage() :
                base("signInRewardInfoImage")
            {
                //---
                WindowNameLabel.Text = " ";

                //---
                _livesSpendLabel = new Label(MenuPresets.Font28, " ");
                _livesSpendLabel.Color = Color.Black;
                _livesSpendLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
                // The label is 40 px narrower than the image, leaving a 20 px margin on each side
                // for the wrapped text.
                _livesSpendLabel.Size = new Vector2(Width - 40, 0);
                // The top edge sits 10 px above one third of the image height. For example, a 400
                // px tall image puts it at 400 / 3 - 10 ≈ 123.
                _livesSpendLabel.SetPosition(Width / 2.0f , Height / 3.0f - 10, WindowHAlign.Center, WindowVAlign.Top);
                _livesSpendLabel.IsMultiline = true;
                AddChild(_livesSpendLabel);

                //---
                _livesLeftLabel = new Label(MenuPresets.Font28, " ");
                _livesLeftLabel.Color = Color.Black;
                _livesLeftLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
                _livesLeftLabel.Size = new Vector2(Width - 40, 0);
                // The position is computed once, here, from the first label's Bottom at
                // construction time, when it still holds a single space. Setup changes the text of
                // both labels but moves neither.
                _livesLeftLabel.SetPosition(Width / 2.0f, _livesSpendLabel.Bottom + 10, WindowHAlign.Center, WindowVAlign.Top);
                _livesLeftLabel.IsMultiline = true;
                AddChild(_livesLeftLabel);
            }

            //--------------------------------------------------------------------------
            public void Setup(int livesCount)
            {
                // Only a count of exactly 1 selects the singular sentence. Every other value,
                // including 0 or 2, shows the fixed three-lives sentence, which does not use
                // livesCount.
                if(livesCount == 1)
                {
                    _livesSpendLabel.Text = "You have used the free car life";
                }
                else
                {
                    _livesSpendLabel.Text = "You have used 3 free car lives";
                }

                // The template is translated first and then {0} is filled. The number comes from
                // DataService's current FreeLivesCount, not from livesCount, so it shows the
                // stored remainder.
                _livesLeftLabel.Text = string.Format(GE.LocalizationService.GetTranslation("There are {0} free car lives left"), DataService.Instance.FreeLivesCount);
            }
        }
    }
}
