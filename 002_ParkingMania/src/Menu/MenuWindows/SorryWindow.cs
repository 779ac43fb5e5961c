/*
 * Shows an apology notice that tells the player about restored controls and a coin gift. NeedShow
 * is true only on iOS or Windows when the loaded save game version is 200. Each time the window is
 * shown, it hides the PopTheOffer overlay, remembering whether it was visible, and adds 100000
 * money. When hidden, it restores the overlay's earlier visibility. Closing the inner info image
 * raises the window's closed notice.
 */
using Ixrivan.Engine;
using static Ixrivan.Engine.GE;
using Ixrivan.Engine.Gui;
using Ixrivan.Engine.Gui.Element;
using Microsoft.Xna.Framework;
using ParkingMania.Services;
using ParkingMania.Services.Profiles;

namespace ParkingMania.Menu.MenuWindows
{
    class SorryWindow : ClosableModalWindow
    {
        public SorryWindow() : base("SorryWindow", 0.8f)
        {
            var infoImage = new SorryInfoImage();
            infoImage.SetPosition(Size / 2, WindowHAlign.Center, WindowVAlign.Center);
            infoImage.Closed += _OnClosed;
            AddChild(infoImage);
            Shown += _OnShown;
            Hidden += _OnHidden;
        }

        private void _OnShown(Window window)
        {
            // The visibility must be saved before it is forced off, so _OnHidden can put back the
            // earlier state. If Hidden fires without a Shown before it, the saved value is still
            // false.
            _prevPopTheOfferVisible = PopTheOffer.Instance.IsVisible;
            PopTheOffer.Instance.IsVisible = false;
            // The coins are added on every Shown event, not only the first.
            Services.GameContent.GCS.MoneyService.IncMoney(100000);
        }

        private void _OnHidden(Window window)
        {
            PopTheOffer.Instance.IsVisible = _prevPopTheOfferVisible;
        }

        private bool _prevPopTheOfferVisible;

        public static bool NeedShow
        {
            get
            {
                return (Platform.IsIOS || Platform.IsWindows) &&
                    ProfileManager.Instance.LoadedSaveGameVersion == 200;
            }
        }

        private void _OnClosed()
        {
            RaiseWindowClosed(this);
        }

        class SorryInfoImage : InfoImage
        {
            public SorryInfoImage()
                : base("SorryInfoImage")
            {
                WindowNameLabel.IsVisible = false;
                var sorryLabel = new Label("supafont_25.fnt", "We've tinkered under the hood to restore the classic control options and give you 100,000 coins to spend.\n\nPlease let us know what you think by rating the game.");
                sorryLabel.IsMultiline = true;
                // The label's height reaches down to the OK button's Y, so the centred text fills
                // the area above the button.
                sorryLabel.Size = new Vector2(Width - 50, OkButton.Y);
                sorryLabel.Color = Color.Black;
                sorryLabel.SetPosition(Width/2, 0, WindowHAlign.Center, WindowVAlign.Top);
                sorryLabel.SetTextAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
                AddChild(sorryLabel);

            }
        }
    }
}
