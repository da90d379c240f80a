/*
 * Shows a rating alert once more than ten rounds have been played and the alert has not been
 * marked as displayed. The alert is built in the animation block of a 3-second curl-down
 * transition on the given view.
 */
using System;
using IXTADOR.IxneLio.Shared;
using static IXTADOR.IxneLio.Shared.Helpers;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public static class RateApp
    {
        public static void PerformCheck(UIView view)
        {
            if (!UserDefaults.GetBool(Constants.REGISTRATION_DISPLAYEDRATEPOPUP) &&
                UserDefaults.GetInt(Constants.REGISTRATION_ROUNDSPLAYED) > 10)
            {
                UIView.Transition(
                view,
                3.0,
                UIViewAnimationOptions.TransitionCurlDown,
                delegate
                {
                    var prompt = new UIAlertView(GameStrings.Get("RATE_TITLE"), GameStrings.Get("RATE_MESSAGE"), null, GameStrings.Get("RATE_NOW"), GameStrings.Get("RATE_LATER"), GameStrings.Get("RATE_NEVER"));
                    prompt.Clicked += (sender, e) =>
                    {
                        // Index 0 is the cancel button (rate now), and 1 and 2 follow in order.
                        // Rate now and never both set the displayed flag, so the check stays off.
                        // Later only zeroes the round count, so the alert returns after eleven
                        // more rounds.
                        if (e.ButtonIndex == 0)
                            RateNow();
                        else if (e.ButtonIndex == 1)
                            RateLater();
                        else
                            RateNever();
                    };
                    prompt.Show();
                },
                delegate { });
            }
        }

        private static void RateNow()
        {
            var appID = GameAPIKeys.AppID;
            // The App Store link opens only when an app id is set, but the displayed flag is set
            // either way.
            if (!string.IsNullOrEmpty(appID))
            {
                UIApplication.SharedApplication.OpenUrl(new Uri(Constants.APPSTOREURL));
            }
            UserDefaults.SetBool(true, Constants.REGISTRATION_DISPLAYEDRATEPOPUP);
        }

        private static void RateLater()
        {
            UserDefaults.SetInt(0, Constants.REGISTRATION_ROUNDSPLAYED);
        }

        private static void RateNever()
        {
            UserDefaults.SetBool(true, Constants.REGISTRATION_DISPLAYEDRATEPOPUP);
        }
    }
}
