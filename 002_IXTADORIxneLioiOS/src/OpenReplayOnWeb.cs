/*
 * Asks the model for a shareable web URL for a finished game and opens it in the system browser.
 * If that fails, it shows an alert instead.
 */
using System;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using UIKit;
using IXTADOR.IxneLio.Shared.Business;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business.CustomApi;

namespace IXTADOR.IxneLio.iOS
{
    public static partial class OpenReplayOnWeb
    {
        public static async Task ReplayGame(ShareGameInfo shareGameInfo)
        {
            Model model = Model.Instance;

            ShareGameResult shareGameResult = await model.ShareGameResultAndGetURL(shareGameInfo);
            // The URL is opened only when the model reports success; otherwise execution falls
            // through to the alert.
            if (shareGameResult.IsSuccess)
            {
                UIApplication.SharedApplication.OpenUrl(new NSUrl(shareGameResult.URL));
                return;
            }

            ShowAlert("Share Game Failed", "Please retry or try again later.", "OK");
        }

        static void ShowAlert(string title, string message, string button)
        {
            // No delegate is passed, so the single button only dismisses the alert.
            new UIAlertView(title, message, null, button).Show();
        }
    }
}
