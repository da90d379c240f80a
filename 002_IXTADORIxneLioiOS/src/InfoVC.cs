/*
 * Shows the how-to-play and account-steps screen, revealing one of three blocks (sign up, upgrade,
 * complete) according to the active profile's status. ViewDidLoad fills the texts and button
 * titles through LoadResources, disables the buttons, hides all three blocks and builds a spinner.
 * Each ViewDidAppear then runs startLoading, which picks the block, rewrites the step texts, shows
 * the upgrade button only for the registered status and re-enables the buttons. The button actions
 * push or present other storyboard screens. The swipe recognizer is created once, and only when a
 * navigation controller exists at load time.
 */
using Foundation;
using System;
using UIKit;
using IXTADOR.IxneLio.Shared.Business.VO;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
    [Register("InfoVC")]
    public class InfoVC : UIViewController
    {
        /// <summary>
        /// Spinner centred over the view while startLoading runs; built once in ViewDidLoad, 55 by
        /// 55 points.
        /// </summary>
        UIActivityIndicatorView activityIndicator;
        /// <summary>
        /// Right swipe that pops this screen; it stays null when LoadResources ran without a
        /// navigation controller, and the appear and disappear overrides then skip it.
        /// </summary>
        UISwipeGestureRecognizer swipeBack;
        bool isRegistered = false;

        public InfoVC(IntPtr handle) : base(handle)
        {
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            LoadResources();
            // Buttons stay disabled until startLoading has chosen the status block, so no tap can
            // navigate before the screen is filled in.
            EnableButtons(false);
            // All three status blocks start hidden; startLoading shows one pair, and nothing in
            // this class hides them again on later appearances.
            lblSignupTitle.Hidden = true;
            lblUpgradeTitle.Hidden = true;
            lblCompleteTitle.Hidden = true;
            lblSignupText.Hidden = true;
            lblUpgradeText.Hidden = true;
            lblCompleteText.Hidden = true;
            activityIndicator = new UIActivityIndicatorView();
            activityIndicator.Frame = new CoreGraphics.CGRect(0, 0, 55, 55);
            activityIndicator.TintColor = UIColor.LightGray;
            activityIndicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.Gray;
            // Lets the long seven-paragraph steps text shrink its font rather than be cut off when
            // it is wider than the label.
            lblText.AdjustsFontSizeToFitWidth = true;
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);
            // Re-attaches the swipe when coming back to this screen, since ViewWillDisappear takes
            // it off the navigation bar.
            if (swipeBack != null)
                NavigationController.NavigationBar.AddGestureRecognizer(swipeBack);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Runs on every appearance, so the block shown and the upgrade button follow the
            // profile status as it is at that moment.
            startLoading();
        }

        /// <summary>
        /// The swipe on the shared navigation bar is this page's only while it is shown.
        /// </summary>
        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
            if (swipeBack != null)
                NavigationController.NavigationBar.RemoveGestureRecognizer(swipeBack);
        }

        /// <summary>
        /// Exported under this selector so Objective-C code can call it; it awaits nothing, so the
        /// whole body runs synchronously on the calling thread.
        /// </summary>
        [Export ("startLoading")]
        private async void startLoading()
        {
            // Adding the spinner again on each appearance brings it in front of the other
            // subviews.
            activityIndicator.Center = View.Center;
            View.AddSubview(activityIndicator);
            activityIndicator.StartAnimating();

            // Status is compared as a string, and nameof gives the enum member's name:
            // "unregistered" shows the sign-up pair, "registered" the upgrade pair, and any other
            // value, null included, the complete pair.
            if (ChessClient.Instance.ActiveProfile.info.status == nameof(UserSimpleMode.unregistered))
            {
                lblSignupTitle.Hidden = false;
                lblSignupText.Hidden = false;
            }
            else if (ChessClient.Instance.ActiveProfile.info.status == nameof(UserSimpleMode.registered))
            {
                lblUpgradeTitle.Hidden = false;
                lblUpgradeText.Hidden = false;
            }
            else
            {
                lblCompleteTitle.Hidden = false;
                lblCompleteText.Hidden = false;
            }

            // Builds the intro message followed by six numbered steps, each paragraph followed by
            // a line holding a single space, so paragraphs are separated by a blank-looking line.
            lblText.Text = String.Format("{0}\n \n" +
                                         "{1}\n \n" +
                                         "{2}\n \n" +
                                         "{3}\n \n" +
                                         "{4}\n \n" +
                                         "{5}\n \n" +
                                         "{6}\n \n",
                                         ChessClient.Get("LKEY_STEPS_MSG"),
                                         "1.  " + ChessClient.Get("LKEY_STEPS_ONE"),
                                         "2.  " + ChessClient.Get("LKEY_STEPS_TWO"),
                                         "3.  " + ChessClient.Get("LKEY_STEPS_THREE"),
                                         "4.  " + ChessClient.Get("LKEY_STEPS_FOUR"),
                                         "5.  " + ChessClient.Get("LKEY_STEPS_FIVE"),
                                         "6.  " + ChessClient.Get("LKEY_STEPS_SIX")
                                        );

            // These overwrite the step labels that LoadResources gave a "1. " style prefix with
            // the bare step texts.
            lblTitle.Text = ChessClient.Get("LKEY_STEP_MSG_TITLE");
            lblOne.Text = ChessClient.Get("LKEY_STEPS_ONE");
            lblTwo.Text = ChessClient.Get("LKEY_STEPS_TWO");
            lblThree.Text = ChessClient.Get("LKEY_STEPS_THREE");

            // The sign-up title gets its own key here, replacing the complete-title text
            // LoadResources gave it.
            lblSignupTitle.Text = ChessClient.Get("LKEY_STEPS_SIGNUP_TITLE");
            lblSignupText.Text = ChessClient.Get("LKEY_STEPS_SIGNUP_TEXT");

            lblUpgradeTitle.Text = ChessClient.Get("LKEY_STEPS_UPGRADE_TITLE");
            lblUpgradeText.Text = ChessClient.Get("LKEY_STEPS_UPGRADE_TEXT");

            lblCompleteTitle.Text = ChessClient.Get("LKEY_STEPS_COMPLETE_TITLE");
            lblCompleteText.Text = ChessClient.Get("LKEY_STEPS_COMPLETE_TEXT");

            // Buttons come back on only after every text is set.
            EnableButtons(true);
            // Enum ToString yields the member name, matching the nameof test above, so the upgrade
            // button is visible exactly when the upgrade pair is.
            btnUpgrade.Hidden = ChessClient.Instance.ActiveProfile.info.status != IXTADOR.IxneLio.Shared.Business.VO.UserSimpleMode.registered.ToString();

            activityIndicator.StopAnimating();
        }

        [Action("onClickSignup:")]
        void onClickSignup(NSObject sender)
        {
            Utils.ConsoleLog("onClickSignup");
            // Buttons are disabled while the push is made; Push returns right after
            // PushViewController, so they are enabled again at once.
            EnableButtons(false);
            var si = Storyboard.InstantiateViewController("RegisterVC");
            Utils.Push(NavigationController, si);
            EnableButtons(true);
        }

        [Action("onClickComplete:")]
        void onClickComplete(NSObject sender)
        {
            Utils.ConsoleLog("OnClickComplete");
            EnableButtons(false);
            // SignInVC is wrapped in its own navigation controller and presented modally instead
            // of being pushed onto this stack.
            var si = Storyboard.InstantiateViewController("SignInVC");
            Utils.PresentModal(this, new UINavigationController(si));
            EnableButtons(true);
        }

        [Action("onClickUpgrade:")]
        void onClickUpgrade(NSObject sender)
        {
            Utils.ConsoleLog("onClickUpgrade");
            EnableButtons(false);
            var si = Storyboard.InstantiateViewController("UpgradeVC");
            // Both branches push a fresh UpgradeVC; they differ only in the value logged, 4 when
            // the client's Target equals the AppInsights target and 3 otherwise.
            if (PlayMWSClient.Instance.Target == PlayMWSClient.ParseInstance().AppInsights())
            {
                LoggingHelperService.LogUserSimpleMode(4);
                var si1 = Storyboard.InstantiateViewController("UpgradeVC");
                Utils.Push(NavigationController, si1);
            }
            else
            {
                LoggingHelperService.LogUserSimpleMode(3);
                Utils.Push(NavigationController, si);
            }
            EnableButtons(true);
        }

        [Action("onClickRules:")]
        void onClickRules(NSObject sender)
        {
            // The rules screen is presented modally without a navigation controller, and the
            // buttons are not disabled for it.
            Utils.ConsoleLog("onClickRules");
            var si = Storyboard.InstantiateViewController("TrainVC");
            Utils.PresentModal(this, si);
        }

        /// <summary>
        /// Sets one enabled state on all four buttons; the upgrade button's Hidden flag is set
        /// separately in startLoading.
        /// </summary>
        void EnableButtons(bool enable)
        {
            btnComplete.Enabled = enable;
            btnRules.Enabled = enable;
            btnSignup.Enabled = enable;
            btnUpgrade.Enabled = enable;
        }

        /// <summary>
        /// Builds the navigation items and fills every label and button with its localized text
        /// from ChessClient.Get; called once, from ViewDidLoad.
        /// </summary>
        void LoadResources()
        {
            // Back Button
            UIBarButtonItem BackButton = new UIBarButtonItem(ChessClient.Get("LKEY_BACK"), UIBarButtonItemStyle.Plain, (sender, e) => { NavigationController.PopViewController(true); });
            // The custom back item replaces the system one and pops animated.
            NavigationItem.SetLeftBarButtonItem(BackButton, true);
            if(NavigationController != null)
            {
                // The recognizer is attached to the navigation bar, not to this view, so it reacts
                // to right swipes on the bar.
                NavigationController.NavigationBar.AddGestureRecognizer(swipeBack = new UISwipeGestureRecognizer(() => { NavigationController.PopViewController(true); }) { Direction = UISwipeGestureRecognizerDirection.Right });
            }

            // Title View
            UILabel TitleLabel = new UILabel() { Text = ChessClient.Get("LKEY_HOW_TO_PLAY"), TextColor = UIColor.FromRGB(21, 24, 53), Font = UIFont.FromName("Lato-Regular", 20f) };
            // SizeToFit sizes the title label to its text before it becomes the navigation title
            // view.
            TitleLabel.SizeToFit();
            NavigationItem.TitleView = TitleLabel;

            // Labels
            lblCompleteTitle.Text = ChessClient.Get("LKEY_STEPS_COMPLETE_TITLE");
            // The sign-up title starts out with the complete-title key; startLoading later gives
            // it its own.
            lblSignupTitle.Text = ChessClient.Get("LKEY_STEPS_COMPLETE_TITLE");
            lblUpgradeTitle.Text = ChessClient.Get("LKEY_STEPS_UPGRADE_TITLE");
            lblCompleteText.Text = ChessClient.Get("LKEY_STEPS_COMPLETE_TEXT");
            lblSignupText.Text = ChessClient.Get("LKEY_STEPS_SIGNUP_TEXT");
            lblUpgradeText.Text = ChessClient.Get("LKEY_STEPS_UPGRADE_TEXT");
            // The three step labels get a number prefix here, which startLoading drops.
            lblOne.Text = "1. " + ChessClient.Get("LKEY_STEPS_ONE");
            lblTwo.Text = "2. " + ChessClient.Get("LKEY_STEPS_TWO");
            lblThree.Text = "3. " + ChessClient.Get("LKEY_STEPS_THREE");
            lblTitle.Text = ChessClient.Get("LKEY_STEP_MSG_TITLE");

            // Buttons
            btnRules.SetTitle(ChessClient.Get("LKEY_HOW_TO_PLAY"), UIControlState.Normal);
            // Button titles are localized here; the rules button shares its key with the
            // navigation title.
            btnComplete.SetTitle(ChessClient.Get("LKEY_COMPLETE_LOGIN"), UIControlState.Normal);
            btnSignup.SetTitle(ChessClient.Get("LKEY_SIGNUP"), UIControlState.Normal);
            btnUpgrade.SetTitle(ChessClient.Get("LKEY_USER_SIMPLE_MODE_UPGRADE"), UIControlState.Normal);
        }

        [Outlet]
        UIButton btnComplete { get; set; }

        [Outlet]
        UIButton btnRules { get; set; }

        [Outlet]
        UIButton btnSignup { get; set; }

        [Outlet]
        UIButton btnUpgrade { get; set; }

        [Outlet]
        UIImageView discloseComplete { get; set; }

        [Outlet]
        UIImageView discloseSignup { get; set; }

        [Outlet]
        UIImageView discloseUpgrade { get; set; }

        [Outlet]
        UILabel lblCompleteText { get; set; }

        [Outlet]
        UILabel lblCompleteTitle { get; set; }

        [Outlet]
        UILabel lblOne { get; set; }

        [Outlet]
        UILabel lblSignupText { get; set; }

        [Outlet]
        UILabel lblSignupTitle { get; set; }

        [Outlet]
        UILabel lblText { get; set; }

        [Outlet]
        UILabel lblThree { get; set; }

        [Outlet]
        UILabel lblTitle { get; set; }

        [Outlet]
        UILabel lblTwo { get; set; }

        [Outlet]
        UILabel lblUpgradeText { get; set; }

        [Outlet]
        UILabel lblUpgradeTitle { get; set; }

        /// <summary>
        /// Disposes each connected outlet and sets it to null; the other methods in this class read
        /// the outlets without null checks.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnComplete != null)
            {
                btnComplete.Dispose();
                btnComplete = null;
            }

            if (btnRules != null)
            {
                btnRules.Dispose();
                btnRules = null;
            }

            if (btnSignup != null)
            {
                btnSignup.Dispose();
                btnSignup = null;
            }

            if (btnUpgrade != null)
            {
                btnUpgrade.Dispose();
                btnUpgrade = null;
            }

            if (discloseComplete != null)
            {
                discloseComplete.Dispose();
                discloseComplete = null;
            }

            if (discloseSignup != null)
            {
                discloseSignup.Dispose();
                discloseSignup = null;
            }

            if (discloseUpgrade != null)
            {
                discloseUpgrade.Dispose();
                discloseUpgrade = null;
            }

            if (lblCompleteText != null)
            {
                lblCompleteText.Dispose();
                lblCompleteText = null;
            }

            if (lblCompleteTitle != null)
            {
                lblCompleteTitle.Dispose();
                lblCompleteTitle = null;
            }

            if (lblOne != null)
            {
                lblOne.Dispose();
                lblOne = null;
            }

            if (lblSignupText != null)
            {
                lblSignupText.Dispose();
                lblSignupText = null;
            }

            if (lblSignupTitle != null)
            {
                lblSignupTitle.Dispose();
                lblSignupTitle = null;
            }

            if (lblText != null)
            {
                lblText.Dispose();
                lblText = null;
            }

            if (lblThree != null)
            {
                lblThree.Dispose();
                lblThree = null;
            }

            if (lblTitle != null)
            {
                lblTitle.Dispose();
                lblTitle = null;
            }

            if (lblTwo != null)
            {
                lblTwo.Dispose();
                lblTwo = null;
            }

            if (lblUpgradeText != null)
            {
                lblUpgradeText.Dispose();
                lblUpgradeText = null;
            }

            if (lblUpgradeTitle != null)
            {
                lblUpgradeTitle.Dispose();
                lblUpgradeTitle = null;
            }
        }
    }
}
