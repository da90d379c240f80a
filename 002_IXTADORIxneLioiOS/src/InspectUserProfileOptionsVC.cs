/*
 * A modal options screen with one button that blocks or unblocks another user, depending on the
 * connection status passed in. A tap puts a spinner at the button's frame. It then asks the
 * connection service to deny the user when the status is anything but DENIED, and to accept the
 * user otherwise. On success it reports the new status through dismissAction and dismisses itself.
 * An error removes the spinner, shows a toast (or an alert for a block error object) and leaves
 * the screen open.
 */
using System;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public partial class InspectUserProfileOptionsVC : UIViewController
    {
        bool iPad;

        string userId { get; set; }
        UIButton blockPlayerButton;

        UserConnectionStatus connectionStatus;
        UIActivityIndicatorView activityIndicator;

        /// <summary>
        /// Called with DENIED after a block or ACCEPTED after an unblock, just before the screen
        /// dismisses. It is invoked without a null check, so callers must supply it.
        /// </summary>
        Action<UserConnectionStatus> dismissAction;

        public InspectUserProfileOptionsVC(string userId, UserConnectionStatus status,
            Action<UserConnectionStatus> dismissAction)
        {
            this.userId = userId;
            this.connectionStatus = status;
            this.dismissAction = dismissAction;
        }

        public override void ViewDidLoad()
        {
            Initialize();

            ModalTransitionStyle = UIModalTransitionStyle.CrossDissolve;
            ModalPresentationStyle = iPad ? UIModalPresentationStyle.FormSheet : UIModalPresentationStyle.OverCurrentContext;
        }

        void Initialize()
        {
            blockPlayerButton = new UIButton();
            // This call must come after the button is created, since UpdateButtonText does nothing
            // while the button is null.
            UpdateButtonText();

            // A first frame, 80% of the screen wide; ViewDidLayoutSubviews replaces it with the
            // 200 by 50 frame.
            blockPlayerButton.Frame = new CoreGraphics.CGRect(
                0,
                0,
                UIScreen.MainScreen.Bounds.Width * 0.8,
                50);

            blockPlayerButton.BackgroundColor = Colors.Precise.TransparentBlack;
            blockPlayerButton.TouchUpInside += BlockPlayerButtonTouched;
            blockPlayerButton.SetTitleColor(Colors.Font.Light, UIControlState.Normal);

            View.Add(blockPlayerButton);
        }

        /// <summary>
        /// Any status other than DENIED offers Block, and DENIED offers Unblock. The text is read
        /// from the connectionStatus field.
        /// </summary>
        public void UpdateButtonText()
        {
            if (blockPlayerButton != null)
            {
                var buttonText = (connectionStatus != UserConnectionStatus.DENIED)
                    ? NSBundle.MainBundle.LocalizedString("Block_player", "Block player") : NSBundle.MainBundle.LocalizedString("Unblock_player", "Unblock player");

                blockPlayerButton.SetTitle(buttonText, UIControlState.Normal);
            }
        }

        public override void ViewDidLayoutSubviews()
        {
            base.ViewDidLayoutSubviews();

            int buttonMargin = 0;
            var orientation = UIApplication.SharedApplication.StatusBarOrientation;

            if (orientation == UIInterfaceOrientation.Portrait || orientation == UIInterfaceOrientation.PortraitUpsideDown)
            {
                // Portrait: margin = half the screen width - 100, which centres the 200-point
                // button. For example, width 375 gives 87, so with height 812, y = 812 - 174 = 638.
                buttonMargin = (int)(UIScreen.MainScreen.Bounds.Width * 0.5) - 100;
            }
            else
            {
                // In landscape half the screen height is used. For example, a height of 375 gives
                // a margin of 87, so the button sits at x 87, y = 375 - 174 = 201.
                buttonMargin = (int)(UIScreen.MainScreen.Bounds.Height * 0.5) - 100;
            }

            blockPlayerButton.Frame = new CoreGraphics.CGRect(
                buttonMargin,
                UIScreen.MainScreen.Bounds.Height - (buttonMargin * 2),
                200,
                50);

            blockPlayerButton.SetTitleColor(Colors.Font.Light, UIControlState.Normal);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            rules?.RemoveFromSuperview();
        }

        async void BlockPlayerButtonTouched(object sender, EventArgs e)
        {
            // Each tap creates a new indicator and adds it over the button.
            activityIndicator = new UIActivityIndicatorView();

            // Uses the same margin arithmetic as ViewDidLayoutSubviews, so the spinner lands
            // exactly on the button's frame.
            int buttonMargin = 0;
            var orientation = UIApplication.SharedApplication.StatusBarOrientation;

            if (orientation == UIInterfaceOrientation.Portrait || orientation == UIInterfaceOrientation.PortraitUpsideDown)
            {
                buttonMargin = (int)(UIScreen.MainScreen.Bounds.Width * 0.5) - 100;
            }
            else
            {
                buttonMargin = (int)(UIScreen.MainScreen.Bounds.Height * 0.5) - 100;
            }

            activityIndicator.Frame = new CoreGraphics.CGRect(
                buttonMargin,
                UIScreen.MainScreen.Bounds.Height - (buttonMargin * 2),
                200,
                50);

            View.AddSubview(activityIndicator); activityIndicator.StartAnimating();

            if (connectionStatus != UserConnectionStatus.DENIED)
            {
                var userConnectionService = new Shared.Business2.UserConnectionService(Settings.Instance.AccessToken);
                // PENDING and ACCEPTED are passed on as the previous status; any other status is
                // sent as PENDING.
                ConnectionStatusRequestResult result = await userConnectionService.DenyUser(
                    this.userId,
                    this.connectionStatus == UserConnectionStatus.PENDING || this.connectionStatus == UserConnectionStatus.ACCEPTED
                        ? this.connectionStatus
                        : UserConnectionStatus.PENDING);

                if (result?.ErrorText != null)
                {
                    activityIndicator.RemoveFromSuperview();
                    MWToast.Show(result.ErrorText, superview: View);
                    return;
                }
                else if (result?.Error != null)
                {
                    activityIndicator.RemoveFromSuperview();
                    UIAlertController errorAlert = UIAlertController.Create("", NetworkService.service.PrintError(result.Error), UIAlertControllerStyle.Alert);

                    errorAlert.AddAction(UIAlertAction.Create(
                        "OK", UIAlertActionStyle.Cancel, null));
                    PresentViewController(errorAlert, true, null);
                    return;
                }

                // The caller learns the new status before the dismissal starts.
                dismissAction(UserConnectionStatus.DENIED);
                DismissViewController(true, null);
            }
            else // NOTE - UNBLOCK
            {
                // The unblock path accepts the user again; only userId is sent.
                var userConnectionService = new Shared.Business2.UserConnectionService(Settings.Instance.AccessToken);
                ConnectionStatusRequestResult result = await userConnectionService.AcceptUser(userId);

                if (result?.ErrorText != null)
                {
                    activityIndicator.RemoveFromSuperview();
                    MWToast.Show(result.ErrorText, superview: View);
                    return;
                }
                else if (result?.Error != null)
                {
                    activityIndicator.RemoveFromSuperview();
                    // Unlike the block branch, an unblock error object is shown as a toast, not an
                    // alert.
                    MWToast.Show(NetworkService.service.PrintError(result.Error), superview: View);
                    return;
                }

                this.dismissAction(UserConnectionStatus.ACCEPTED);
                DismissViewController(true, null);
            }
        }
    }
}
