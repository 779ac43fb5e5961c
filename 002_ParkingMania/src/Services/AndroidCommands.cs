/*
 * Implements the platform commands for Android. A URL is opened by handing a view intent to the
 * game's activity. Alerts are built as native dialogs, and each button tap is forwarded to the
 * shared platform-command service as an OK or Cancel event, so callers get no return value.
 */
using Android.App;
using Android.Content;
using Android.Net;
using static Ixrivan.Engine.GE;
using Microsoft.Xna.Framework;

namespace ParkingMania.Services
{
    internal class AndroidCommands : IPlatformCommands
    {
        public void OpenUrl(string url)
        {
            Uri uri = Uri.Parse(url);
            // ActionView lets the system pick whichever installed app handles the URI.
            Intent intent = new Intent(Intent.ActionView, uri);
            Microsoft.Xna.Framework.Game.Activity.StartActivity(intent);
        }

        public void ShowAlert(string msg,
                              bool isNeedNegativeButton,
                              string positiveButtonCaption,
                              string negativeButtonCaption)
        {
            var alert = new AlertDialog.Builder(Microsoft.Xna.Framework.Game.Activity);
            
            alert.SetTitle("");
            alert.SetMessage(msg);
            // Captions arrive as keys and are translated here; the handler only raises the OK
            // event.
            alert.SetPositiveButton(LocalizationService.GetTranslation(positiveButtonCaption), (sender, e) =>
            {
                PlatformCommandsService.Instance.RaiseAlertOKClicked();
            });
            // Without the flag the dialog has a single button, so only the OK event can follow.
            if (isNeedNegativeButton)
                alert.SetNegativeButton(LocalizationService.GetTranslation(negativeButtonCaption), (sender, e) =>
                {
                    PlatformCommandsService.Instance.RaiseAlertCancelClicked();
                });
            alert.Show();
        }
    }
}
