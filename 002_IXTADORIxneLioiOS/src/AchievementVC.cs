/*
 * Detail screen for one achievement, made of a purple title bar, the badge image, a progress bar,
 * a two-line description, a share button and a banner. Initialize builds all of these in
 * ViewDidLoad from currentAchievement and from viewAsCompleted, which hides most of them, and
 * ViewDidAppear fills in the title and description. Share connects the button to the system share
 * sheet and grants a one-time reward after a successful Twitter post. The banner button calls
 * BannerNavigation, which switches to the second tab and pushes a user search screen preset with
 * the achievement's share text and image.
 */
using System;
using System.Diagnostics;
using AudioToolbox;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using Social;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public partial class AchievementVC : UIViewController
    {
        /// <summary>
        /// Set by the constructor or by the write-only achievement property, and read by
        /// Initialize, ViewDidAppear, Share and BannerNavigation.
        /// </summary>
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private Achievement currentAchievement;
        private bool onBehalfOf;
        private bool viewAsCompleted;
        private readonly bool iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;

        private UILabel titleLabel;
        private UILabel descriptionLabel;
        private UIButton shareButton;
        private UIImageView imageView;
        private UIActivityIndicatorView activityIndicator;
        private nfloat statusBarHeight;
        private string bannerTitle;
        private string bannerText;
        private UILabel bannerTitleLabel;
        private BtnBannerText bannerButtonText;
        private UIView separatorView;
        /// <summary>
        /// Played once, when the Twitter share reward is granted.
        /// </summary>
        private readonly SystemSound rewardSound = SystemSound.FromFile("Sounds/coin1.mp3");
        private BannerAnnouncementView announcementView;
        /// <summary>
        /// Banner height on iPhone; on iPad the banner is 75 points high.
        /// </summary>
        private readonly nfloat scrollDistance = 60;

        public AchievementVC(Achievement achievement, bool onBehalfOf, bool viewAsCompleted = false)
        {
            this.currentAchievement = achievement;
            this.onBehalfOf = onBehalfOf;
            this.viewAsCompleted = viewAsCompleted;
        }

        /// <summary>
        /// Write-only. Views that Initialize has already built are not rebuilt, but the next
        /// ViewDidAppear shows the new title and description.
        /// </summary>
        public Achievement achievement
        {
            set { this.currentAchievement = value; }
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            View.BackgroundColor = UIColor.White;
            Initialize();
            // Reports the achievement as viewed to the local notification service; the callback
            // passed in is empty.
            LocalNotificationService.AchievementViewedDeferred(() =>
                {

                }, false);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // The texts are set on every appearance instead of in Initialize, so they follow the
            // current value of currentAchievement.
            titleLabel.Text = currentAchievement.Title;
            descriptionLabel.Text = currentAchievement.Description;
        }

        /// <summary>
        /// Each call adds another TouchUpInside handler, so this runs once, after shareButton has
        /// been created.
        /// </summary>
        void Share()
        {
            shareButton.TouchUpInside += (s, e) =>
            {
                // A null Reachable counts as online, and the share goes ahead.
                if (AppDelegate.Reachable != null && !AppDelegate.Reachable.IsNetworkReachable())
                {
                    new UIAlertView(null, "You can't share while you're offline.", null, "OK", null).Show();
                    return;
                }

                AppDelegate.TrackShareEvent(IxneLioShared.ShareAction.Achievement.ToString());
                // The share sheet receives the share text and an NSUrl built from ShareImageURL.
                var activityItems = new NSObject[] { new NSString(currentAchievement.ShareText), new NSUrl(currentAchievement.ShareImageURL)};
                var activityController = new UIActivityViewController(activityItems, null);
                activityController.CompletionWithItemsHandler = (activityType, success, items, error) =>
                {
                    // The reward is given only after a successful Twitter post while
                    // AchievementReward is above 0. Setting it to 0 afterwards makes it a one-time
                    // reward.
                    if (activityType?.ToString() == "com.apple.UIKit.activity.PostToTwitter" && success && LocalData.AchievementReward > 0)
                    {
                        new UIAlertView(null, $"You've just earned {LocalData.AchievementReward} Pleasure Points by sharing this with Twitter!", null, "OK", null).Show();
                        rewardSound.PlaySystemSound();
                        LocalData.AchievementReward = 0;
                    }
                };
                PresentViewController(activityController, true, null);
            };
        }

        /// <summary>
        /// With true, hides the share button and shows the spinner through
        /// ClientServices.SpinWhileWaiting with maxSpinTime 8000, and then restores both views.
        /// With false it does nothing.
        /// </summary>
        public async void ActivateIndicator(bool animate)
        {
            if (animate)
                await ClientServices.SpinWhileWaiting(() =>
                    {
                        shareButton.Hidden = true;
                        activityIndicator.Hidden = false;
                        activityIndicator.StartAnimating();
                        return true;
                    }, () =>
                    {
                        activityIndicator.Hidden = true;
                        shareButton.Hidden = false;
                        activityIndicator.StopAnimating();
                    }, maxSpinTime: 8000);
        }

        /// <summary>
        /// Builds every subview with frames given as fractions of View.Frame. It reads
        /// NavigationController.NavigationBar, so the controller must already be in a navigation
        /// stack when ViewDidLoad runs.
        /// </summary>
        void Initialize()
        {
            titleLabel = new UILabel(new CGRect(0, 0, View.Frame.Width, View.Frame.Height * 0.05));
            titleLabel.BackgroundColor = Colors.IXNELIO_PURPLE;
            // On iPad the font factor is also multiplied by 0.6. A 568-point phone view gives a
            // 28.4-point bar and a font of floor(14.2) = 14.
            titleLabel.Font = UIFont.BoldSystemFontOfSize((float)Math.Floor(titleLabel.Frame.Height * (iPad ? 0.5 * 0.6 : 0.5)));
            titleLabel.TextColor = UIColor.White;            
            titleLabel.TextAlignment = UITextAlignment.Center;
            titleLabel.Hidden = viewAsCompleted;
            View.AddSubview(titleLabel);

            // Cache lookup; null means there is no local copy, and the asynchronous fetch below
            // then runs.
            var achievementImage = AppDelegate.Cache.RetrieveImage(currentAchievement.ImageUrl);
            imageView = new UIImageView(new CGRect(View.Frame.Width / 4, View.Frame.Height * 0.075, View.Frame.Width / 2, View.Frame.Height * 0.125))
            {
                ContentMode = UIViewContentMode.ScaleAspectFit,
                Image = achievementImage,
                Hidden = viewAsCompleted
            };
            View.AddSubview(imageView);
            // Returns at once for a completed achievement. Otherwise it shows the cached image or
            // the bundled locked icon and hides the share button; the last transform assigned is a
            // zero translation, so the view ends untransformed.
            Action imageAnimation = () =>
            {
                
                if (currentAchievement.Completed)
                {
                    return;
                }

                imageView.Image = achievementImage != null ? achievementImage : UIImage.FromBundle("Images/challenges/locked_icon");
                imageView.Hidden = false;
                shareButton.Hidden = true;

                var scaleUp = CGAffineTransform.MakeScale(1, 1);
                scaleUp.Scale(new nfloat(3.0), new nfloat(3.0));
                var moveUp = new CGPoint(imageView.Transform.x0, imageView.Transform.y0 - View.Frame.Height * 1f / 4f);
                imageView.Transform.Translate(moveUp.X, moveUp.Y);
                imageView.Transform = scaleUp;

                var scaleDown = CGAffineTransform.MakeScale(1, 1);
                scaleDown.Scale(new nfloat(0.9), new nfloat(0.9));
                var moveDown = new CGPoint(imageView.Transform.x0, imageView.Transform.y0 - View.Frame.Height / 5);
                imageView.Transform.Translate(moveDown.X, moveDown.Y);
                imageView.Transform = scaleDown;

                var fullSize = CGAffineTransform.MakeScale(1,1);
                var normalPoint = CGAffineTransform.MakeTranslation(0, 0);
                imageView.Transform = fullSize;
                imageView.Transform = normalPoint;
            };

            //If achievement image is locked or not available in cache, proceed to temporarily load cached unlocked image and retrieve image from server and update image view accordingly 
            //(spinning if necessary)
            if (achievementImage == null || !currentAchievement.Completed)
            {
                // A local copy of the URL, used by both nested callbacks.
                string imageUrl = currentAchievement.ImageUrl;

                //It is unlocked, now show image and start the spin, show then reset to new locked image
                AppDelegate.Cache.RetrieveImage(imageUrl, false, image =>
                {
                    // For a completed achievement, a fixed 44 × 44 mask view is added 2 points up
                    // and to the left of the image view.
                    if (currentAchievement.Completed)
                    {
                        UIImageView maskImageView = new UIImageView(new CGRect(imageView.Frame.X - 2, imageView.Frame.Y - 2, 44, 44))
                        {
                            ContentMode = UIViewContentMode.ScaleAspectFit,
                            Image = UIImage.FromBundle(String.Format("Images/Buttons/achievement-{0}-mask@2x{1}", (iPad ? "ipad" : "phone") ,currentAchievement.Completed ? "-unlocked": "")),
                        };
                        View.AddSubview(maskImageView);
                    }

                    // Second request; its result goes to UpdateImage, which switches to the main
                    // thread and ignores null.
                    AppDelegate.Cache.RetrieveImage(imageUrl, false, (newImage) =>
                    {
                        UpdateImage(newImage);
                    });
                });
            }

            // Placed through its offsets rather than its frame origin. Initialize is called after
            // the properties are set and before the view is added.
            CustomProgressView progressView = new CustomProgressView(new CGRect(0, 0, View.Frame.Width * 0.85, View.Frame.Height * 0.035))
            {
                VerticalOffset = View.Frame.Height * (iPad ? 0.09f : 0.12f),
                HorizontalOffset = View.Frame.Width * 0.085f,
                ProgressMessage = currentAchievement.ProgressDescription,
                Hidden = viewAsCompleted,
            };
            progressView.Initialize();
            View.AddSubview(progressView);

            descriptionLabel = new UILabel(new CGRect(View.Frame.Width / 4, View.Frame.Height * (iPad ? 0.29f : 0.275f), View.Frame.Width / 2, View.Frame.Height * 0.08));
            descriptionLabel.TextAlignment = UITextAlignment.Center;
            descriptionLabel.Font = UIFont.FromName("HelveticaNeue-Medium", (float)Math.Floor(descriptionLabel.Frame.Height * (iPad ? 0.25 * 0.6 : 0.25)));
            descriptionLabel.TextColor = UIColor.Black;
            descriptionLabel.Lines = 2;
            View.AddSubview(descriptionLabel);
            shareButton = new UIButton(new CGRect((View.Frame.Width - (View.Frame.Width / 2)) / 2, View.Frame.Height * 0.72, View.Frame.Width / 2, View.Frame.Height * 0.065));
            shareButton.SetTitle("Share", UIControlState.Normal);
            shareButton.SetTitleColor(UIColor.White, UIControlState.Normal);
            shareButton.BackgroundColor = Colors.IXNELIO_PURPLE;
            shareButton.Layer.CornerRadius = iPad ? 1 : 4;
            shareButton.TitleLabel.Font = UIFont.FromName("HelveticaNeue-Light", (float)Math.Floor(shareButton.Frame.Height * (iPad ? 0.6 * 0.4: 0.4)));
            // Visible only for a completed achievement, outside viewAsCompleted mode, and when the
            // network is not known to be unreachable.
            shareButton.Hidden = viewAsCompleted || !currentAchievement.Completed || (AppDelegate.Reachable != null && !AppDelegate.Reachable.IsNetworkReachable());
            View.AddSubview(shareButton);
            Share();

            //If achievement is not locked
            if (achievementImage != null || currentAchievement.Completed)
                imageAnimation();
            activityIndicator = new UIActivityIndicatorView(shareButton.Frame);
            activityIndicator.ContentMode = UIViewContentMode.ScaleAspectFit;
            activityIndicator.HidesWhenStopped = true;
            activityIndicator.Hidden = true;
            activityIndicator.Color = Colors.IXNELIO_PURPLE;
            View.AddSubview(activityIndicator);

            // bannerText stays null in viewAsCompleted mode.
            if (!viewAsCompleted)
                if (currentAchievement.Completed)
                    bannerText = "Share your success using";
                else
                    bannerText = "Share Ixnelio to earn a bonus!";

            // The banner sits just below the status bar and the navigation bar. BannerNavigation
            // passes this same height to IsSplitViewMode.
            statusBarHeight = NavigationController.NavigationBar.Frame.Height + UIApplication.SharedApplication.StatusBarFrame.Height;
            bannerTitle = currentAchievement.ShareMessage;
            bannerButtonText = new BtnBannerText { Text = currentAchievement.ShareMessageButtonText, Action = BannerNavigation };
            announcementView = new BannerAnnouncementView(new CGRect(0, statusBarHeight, View.Frame.Width, iPad ? 75 : scrollDistance), bannerTitle, bannerText, bannerButtonText);
            // Hidden in viewAsCompleted mode, when ShowBanner is false, for a completed
            // achievement, or when the network is known to be unreachable.
            announcementView.Hidden = viewAsCompleted || !currentAchievement.ShowBanner || currentAchievement.Completed || (AppDelegate.Reachable != null && !AppDelegate.Reachable.IsNetworkReachable());
            View.AddSubview(announcementView);
            Action action = () => { };

            //BannerAnnouncementView animation block
            separatorView = new UIView(new CGRect(0, View.Frame.Height * 0.85, View.Frame.Width, 0.5));
            separatorView.Hidden = !currentAchievement.ShowBanner;
            separatorView.BackgroundColor = UIColor.FromRGB(217, 217, 217);
            View.AddSubview(separatorView);
            // action is the last argument to the banner transition. For a completed achievement it
            // shows the banner and hides the separator, the image and the share button; for an
            // incomplete one it hides the banner and shows the separator. In any other case it
            // stays the empty default.
            if (!viewAsCompleted && currentAchievement.ShowBanner)
                if (currentAchievement.Completed)
                    action = () =>
                     {
                         announcementView.Hidden = false;
                         separatorView.Hidden = true;
                         imageView.Hidden = true;
                         shareButton.Hidden = true;
                     };
                else
                    action = () =>
                    {
                        announcementView.Hidden = true;
                        separatorView.Hidden = false;
                    };

            if (currentAchievement.Completed)
                imageAnimation();
            announcementView.DoTransitionAnimationWithDelay(0, 0.65, 2, UIViewAnimationOptions.BeginFromCurrentState, true, () => { }, action);          
        }

        /// <summary>
        /// The image is set inside InvokeOnMainThread because the cache callbacks that call this
        /// may not run on the main thread. A null image keeps the current one.
        /// </summary>
        void UpdateImage(UIImage image)
        {
            InvokeOnMainThread(() =>
            {
                if (image != null)
                    imageView.Image = image;
            });
        }

        /// <summary>
        /// Removes the banner and clears the field before navigating. In split-view mode the tab
        /// bar is the split view's second controller; otherwise it is the main tab bar.
        /// </summary>
        void BannerNavigation()
        {
            announcementView.RemoveFromSuperview();
            announcementView = null;

            //We want the TabBarController from the root since we are sure what class it is 
            UITabBarController tabBarController;
            if (AppDelegate.RunTime.IsSplitViewMode(statusBarHeight))
                tabBarController = (UITabBarController)AppDelegate.SplitViewController.ViewControllers[1];
            else
                tabBarController = AppDelegate.MainTabBarController;
            
            // Selects tab index 1 and casts its controller to UINavigationController. The search
            // screen is pushed onto that tab's stack, not onto this controller's.
            tabBarController.SelectedIndex = 1;
            var mainTabBar = (UINavigationController)tabBarController.SelectedViewController;
            //Navigate to friend search
            var searchUserViewController = new SearchUsersVC();
            searchUserViewController.AchievementShareMessage = currentAchievement.ShareText;
            searchUserViewController.AchievementShareImage = currentAchievement.ShareImageURL;
            searchUserViewController.NavigationItem.Title = currentAchievement.ShareMessageButtonText;
            mainTabBar.PushViewController(searchUserViewController, true);
        }
    }
}
