using System;
using System.Collections.Generic;
using System.Linq;
using Facebook.CoreKit;
using Facebook.LoginKit;
using Facebook.ShareKit;
using Foundation;
using IXTADOR.IxneLio.Shared;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    /// <summary>
    /// Sets up and shows the Facebook app invite dialog.
    /// </summary>
    public class FacebookHandler
    {
        private AppInviteDialog appInvite;

        /// <summary>
        /// Initializes a new instance of the <see cref="IXTADOR.IxneLio.iOS.FacebookHandler"/> class.
        /// </summary>
        public FacebookHandler()
        {


        }

        /// <summary>
        /// The invite rows' form; the controller is handed to PrepareInvite.
        /// </summary>
        public FacebookHandler(UIViewController controller, Action<bool> activate) : this()
        {
        }

        /// <summary>
        /// Finisheds the launching.
        /// </summary>
        public static void FinishedLaunching()
        {
            // Lets the Facebook profile refresh whenever the access token changes.
            Facebook.CoreKit.Profile.EnableUpdatesOnAccessTokenChange(true);
        }

        /// <summary>
        /// Prepares the invite.
        /// </summary>
        /// <param name="controller">Controller.</param>
        public void PrepareInvite(UIViewController controller)
        {
            // PrepareInvite must be called before InviteFriends, which uses appInvite without a
            // null check.
            appInvite = new AppInviteDialog();
            appInvite.PresentingViewController = controller;
            appInvite.AppInviteContent = new AppInviteContent
            {
                AppLinkURL = new NSUrl(Constants.APPSTOREURL)
            };
            appInvite.Delegate = new InviteDelegate();
            appInvite.DidFail += OnInviteFriendsException;
        }

        /// <summary>
        /// Invites the friends.
        /// </summary>
        public void InviteFriends()
        {

            appInvite.Show();

        }

        /// <summary>
        /// Logs a failed invite dialog.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Failure details.</param>
        private static void OnInviteFriendsException(object sender, AppInviteDialogFailedEventArgs e)
        {
            // Logs the class name and the error's debug description.
            var log = new List<string>() { "FacebookHandler", e.Error.DebugDescription };

            MWLogger.Default.Error(log.ToArray());
        }
    }
}
