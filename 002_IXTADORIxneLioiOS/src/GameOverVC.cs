/*
 * End-of-game screen: ViewDidLoad lays out a banner with a title and a tappable text, a separator
 * and a row of crown outlines, all sized from fractions of the screen. Points and the crown count
 * are read from local storage in ViewWillAppear. About 1.5 seconds after the screen appears,
 * startAnimation reveals the banner parts and, for two particular titles, a mana reward popup.
 * Tapping the banner text continues: the score is moved through GameCenterFunctions when it
 * differs from the level's score, otherwise the app pops to the root screen. Banner and connection
 * notifications are observed while the screen lives, and Cleanup removes them.
 */
using System;
using Foundation;
using UIKit;
using AudioToolbox;
using CoreGraphics;
using System.Linq;

using IXTADOR.IxneLio.Shared.Swedish;
using IXTADOR.IxneLio.Shared.Business.GameCenter;
using IXTADOR.IxneLio.Shared.Business.GameCenter.Model;

namespace IXTADOR.IxneLio.iOS
{
	[Register("GameOverVC")]
	public class GameOverVC : UIViewController
	{
        private ManaRewardView manaRewardView;
        private NSTimer timer;

        private NSObject observer;
        private NSObject connectionObserver;

        public int numberOfCrowns = 0;

		public int points = 0;
        public string bannerTitle = "";
        public string bannerText = "";

        private Model model;
        private int years = 0;
		private Level level;

        private UIImageView emptyCrown1;
        private UIImageView emptyCrown2;
        private UIImageView emptyCrown3;
        private UIImageView crown1;
        private UIImageView crown2;
        private UIImageView crown3;
        private UILabel bannerTitleLabel;
        private BtnBannerText btnBannerText;
        private UIView separatorView;

        // This screen is divided in separate Y zones
        nfloat screenWidth, screenHeight, pointsBottom, margin, vMargin, buttonWidth, buttonHeight, messageFontSize;
        /// <summary>
        /// Top of the 120-point banner, 60 above the vertical centre: 333.5 - 60 = 273.5 on a
        /// 667-high screen.
        /// </summary>
        nfloat bannerY;

        /// <summary>
        /// Stays null when sound was muted at load, because LoadSounds is skipped then.
        /// </summary>
        SystemSound[] RewardCrown;
        bool animationCompleted = false;
		double timerDelay;

		public GameOverVC (IntPtr handle) : base (handle)
		{
		}

		private void GetLevels()
		{
			level = GameCenterFunctions.GetLevel(114); // Engagement level

			// Falls back to level 100 and then to the parameterless GetLevel. level can still be
			// null, which onClickContinue checks.
			if (level == null)
				level = GameCenterFunctions.GetLevel(100);
			
			if (level == null)
				level = GameCenterFunctions.GetLevel();
		}

        private void SetYears()
        {
            // Only a positive count is advanced and written back: 3 becomes 4, while 0 stays 0.
            years = ((LocalStorageFile)LocalDataManager.LocalDataWrapper).years;

            if (years > 0)
            {
                years += 1;

                ((LocalStorageFile)LocalDataManager.LocalDataWrapper).years = years;
            }
        }

        private void LoadSounds()
        {
            var currentPath = AppDomain.CurrentDomain.BaseDirectory;
            // Device folders: screens up to 667 high use the medium set and taller ones with scale
            // at most 2 use the large set. Any other screen reads straight from bundles/.
            var resourcesPath = currentPath + Constants.RessourcesDirectory + "bundles/";

            if (UIScreen.MainScreen.Bounds.Height <= 667) // 6, 6s, 7, 8, se
            {
                resourcesPath += Constants.MediumDeviceResource + "/sounds/";
            }
            else if (UIScreen.MainScreen.Bounds.Height > 667 && UIScreen.MainScreen.Scale <= 2) // 6 plus, 6s plus, 7 plus
            {
                resourcesPath += Constants.LargeDeviceResource + "/sounds/";
            }

            // One sound per crown, indexed 0 to 2 as PlayCrownSound expects.
            RewardCrown = new SystemSound[3];
            var rewardCrown1 = NSUrl.FromFilename(resourcesPath + Constants.RewardCrown1);
            RewardCrown[0] = SystemSound.FromUrl(rewardCrown1);

            var rewardCrown2 = NSUrl.FromFilename(resourcesPath + Constants.RewardCrown2);
            RewardCrown[1] = SystemSound.FromUrl(rewardCrown2);

            var rewardCrown3 = NSUrl.FromFilename(resourcesPath + Constants.RewardCrown3);
            RewardCrown[2] = SystemSound.FromUrl(rewardCrown3);
        }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			EdgesForExtendedLayout = UIRectEdge.None;

            // ** SCREEN SIZE **
            screenWidth = UIScreen.MainScreen.Bounds.Width;
            screenHeight = UIScreen.MainScreen.Bounds.Height;

            // The layout is derived from the screen; on a 375x667 screen pointsBottom is 333.5,
            // margin 25, vMargin 33.35 and buttonWidth 187.5.
            pointsBottom = screenHeight / 2;
            margin = screenWidth / 15;
            vMargin = screenHeight / 20;
            buttonWidth = screenWidth / 2;
            buttonHeight = 36;
            messageFontSize = 18;
            bannerY = screenHeight / 2 - 60;

            model = new Model();

            // ** SET SOUNDS **
            if (!LocalDataManager.LocalDataMuted)
                LoadSounds();

            GetLevels();

            // Runs before the observers below are added, so it drops only the tutorial
            // notification and any earlier ones; ViewDidDisappear drops them once popped.
            Cleanup();

            // A null or empty banner title or text falls back to the default title and
            // description.
            if (bannerTitle == null || (bannerTitle != null && bannerTitle.Equals("")))
            {
                bannerTitle = BusinessInformation.GetTranslationByLanguage("GAMEOVER_YOUTRIEDYOURBEST");
            }

            if (bannerText == null || (bannerText != null && bannerText.Equals("")))
            {
                bannerText = BusinessInformation.GetTranslationByLanguage("GAMEOVER_YOUTRIEDYOURBEST_DESCRIPTION");
            }

            LocalDataManager.FreeCheckSecondsUp();

			//Check if and what we should tell the user is special about this game
			bannerTitle = bannerTitle != null && bannerTitle.Contains("translate::") ? BusinessInformation.GetTranslationByLanguage (bannerTitle.Substring(11, bannerTitle.Length - 11)) : bannerTitle;
			bannerText = bannerText != null && bannerText.Contains("translate::") ? BusinessInformation.GetTranslationByLanguage (bannerText.Substring(11, bannerText.Length - 11)) : bannerText;

            // Banner
            var bannerBackground = new UIImageView(new CGRect(0, bannerY, screenWidth, 120));
            bannerBackground.Image = UIImage.FromFile("Images/reward_bubble.png");
            View.AddSubview(bannerBackground);

            bannerTitleLabel = new UILabel();
            var titleHeight = 24;
            // The title sits 15 below the banner top, and the tappable text 40 below the title.
            var titleY = bannerY + 15;
            bannerTitleLabel.Frame = new CGRect(0, titleY, screenWidth, titleHeight);
            bannerTitleLabel.TextAlignment = UITextAlignment.Center;
            bannerTitleLabel.TextColor = UIColor.White;
            bannerTitleLabel.Text = bannerTitle;
            View.AddSubview(bannerTitleLabel);

            var bannerTextH = 24;
            nfloat bannerTextY = titleY + 40;

            btnBannerText = new BtnBannerText();
            btnBannerText.SetTitle(bannerText, UIControlState.Normal);
            var textAttr = new UIStringAttributes();
            textAttr.Font = Constants.HelveticaNeueCondMedium(messageFontSize);
            btnBannerText.SetAttributedTitle(new NSAttributedString(bannerText, textAttr), UIControlState.Normal);
            btnBannerText.SetTitleColor(UIColor.FromRGB(90, 150, 198), UIControlState.Normal);
            // Tapping the banner text is this screen's only continue action.
            btnBannerText.TouchUpInside += new EventHandler(HandleUpdateBannerTouchUpInside);
            btnBannerText.Frame = new CGRect(0, bannerTextY, screenWidth, bannerTextH);
            View.AddSubview(btnBannerText);

            // Halfway between the text's top and the vertical centre, plus 12: on a 667-high
            // screen, (288.5 + 40 + 333.5) / 2 + 12 = 343.
            var gameOverTextY = (titleY + 40 + pointsBottom) / 2 + 12.0f;

            // Separator
            separatorView = new UIView();
            separatorView.BackgroundColor = UIColor.FromRGB(68, 103, 135);
            separatorView.Frame = new CGRect(0, gameOverTextY, screenWidth, 1);
            View.AddSubview(separatorView);

            // Empty crowns, in a row above the banner; LoadResources gives them their image
            var crownSize = 40;
            var crownY = bannerY - vMargin - crownSize;
            // Three 40-point crowns with 10-point gaps, centred on the screen. On a 375-wide
            // screen x is 117.5, 167.5 and 217.5; on a 667-high screen y is 273.5 - 33.35 - 40 =
            // 200.15.
            emptyCrown1 = new UIImageView(new CGRect(screenWidth / 2 - crownSize * 3 / 2 - 10, crownY, crownSize, crownSize));
            emptyCrown2 = new UIImageView(new CGRect(screenWidth / 2 - crownSize / 2, crownY, crownSize, crownSize));
            emptyCrown3 = new UIImageView(new CGRect(screenWidth / 2 + crownSize / 2 + 10, crownY, crownSize, crownSize));
            View.AddSubview(emptyCrown1);
            View.AddSubview(emptyCrown2);
            View.AddSubview(emptyCrown3);

            // The tokens are kept so Cleanup can remove exactly these observers.
            connectionObserver = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"ConnectionChanged", ConnectionChanged);

            observer = NSNotificationCenter.DefaultCenter.AddObserver((NSString)"BannerChanged", BannerChanged);
        }

        public override void ViewWillAppear(bool animated)
        {
            base.ViewWillAppear(animated);

            // Runs on every appearance, so the crowns follow the latest stored count.
            LoadResources();

            HowToPlayView.QueueTutorial(TutorialName.HowToWin);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
			EdgesForExtendedLayout = UIRectEdge.None;

            // Waits 1.5 seconds plus timerDelay, then starts the animation through the selector
            // exported below.
            new Timer().DelayActionWithAfter(1.5 + timerDelay, () =>
            {
                // Tall screens with scale at most 2 get a further 0.4 second delay; all others
                // start at once.
                if (UIScreen.MainScreen.Bounds.Height > 667 && UIScreen.MainScreen.Scale <= 2)
                {
                    PerformSelector(new ObjCRuntime.Selector("startAnimation"), this, 0.4);
                }
                else
                {
                    PerformSelector(new ObjCRuntime.Selector("startAnimation"), this, 0);
                }
            });
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);
			EdgesForExtendedLayout = UIRectEdge.None;
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);
            // Gone from the navigation stack: the observers added in ViewDidLoad go with it
            if (NavigationController == null)
                Cleanup();
        }

        [Export("startAnimation")]

        void startAnimation()
        {
            Action<object, EventArgs> showRewardView = delegate
            {
                var popupWidth = 250;
                var popupHeight = 250;
                var popupX = screenWidth / 2 - popupWidth / 2;
                var popupY = screenHeight / 2 - popupHeight / 2;
                var popupFrame = new CGRect(popupX, popupY, popupWidth, popupHeight);
                manaRewardView = new ManaRewardView(popupFrame);
                View.AddSubview(manaRewardView);
            };

            // The title is compared with the translated texts, so it must already be in the
            // current language. A nice-work title shows the reward popup after 0.3 s, a
            // sensational one after 1 s, and anything else just reveals the banner parts.
            if (bannerTitle.Equals(BusinessInformation.GetTranslationByLanguage("GAMEOVER_NICEWORK")))
            {
                new Timer().DelayActionWithAfter(.3, () =>
                {
                    showRewardView(this, new EventArgs());
                });

                new Timer().DelayActionWithAfter(.3, () =>
                {
                    bannerTitleLabel.Hidden = false;
                    btnBannerText.Hidden = false;
                    separatorView.Hidden = false;
                });
            }
            else if (bannerTitle.Equals(BusinessInformation.GetTranslationByLanguage("GAMEOVER_SENSATIONAL")))
            {
                new Timer().DelayActionWithAfter(1, () =>
                {
                    showRewardView(this, new EventArgs());
                });

                new Timer().DelayActionWithAfter(1, () =>
                {
                    bannerTitleLabel.Hidden = false;
                    btnBannerText.Hidden = false;
                    separatorView.Hidden = false;
                });
            }
            else
            {

                bannerTitleLabel.Hidden = false;
                btnBannerText.Hidden = false;
                separatorView.Hidden = false;
            }

            // Set as soon as the timers are scheduled, not when they fire.
            animationCompleted = true;
        }

        private void LoadResources()
        {
            // Points and crowns are read from local storage each time, replacing whatever a caller
            // or BannerChanged set.
            points = ((LocalStorageFile)LocalDataManager.LocalDataWrapper).points;
            numberOfCrowns = ((LocalStorageFile)LocalDataManager.LocalDataWrapper).numberOfCrowns;

			// Capped for display: 1234567 becomes 999999.
			points = points > 999999 ? 999999 : points;

            // Crowns fill left to right: 1 shows the first outline, 2 the first two and 3 all
            // three; 0 leaves them without an image.
            if (numberOfCrowns > 0)
            {
                emptyCrown1.Image = UIImage.FromFile(Constants.EmptyCrown);

                if (numberOfCrowns >= 2)
                    emptyCrown2.Image = UIImage.FromFile(Constants.EmptyCrown);

                if (numberOfCrowns == 3)
                    emptyCrown3.Image = UIImage.FromFile(Constants.EmptyCrown);
            }
        }

		private void onClickContinue()
		{
			animationCompleted = true;

			// A score that differs from the level's is handed to GameCenterFunctions.MoveScore and
			// the screen stays. An equal score, or no level, returns to the root screen.
			if (level != null && points != level.Score) {
				GameCenterFunctions.MoveScore (points);
			} else {
				NavigationController.PopToRootViewController (true);
			}
		}

        public void ConnectionChanged(NSNotification notification)
        {
        }

        public void BannerChanged(NSNotification notification)
        {
            // Only the fields change here; the labels built in ViewDidLoad keep their text. Each
            // key must be present, since ToString and the cast run on the looked-up values.
            var userInfo = notification.UserInfo;
            bannerTitle = userInfo[new NSString(BusinessInformation.HighBannerKey)].ToString();
            bannerText = userInfo[new NSString(BusinessInformation.BannerKey)].ToString();
            numberOfCrowns = ((NSNumber)userInfo[new NSString(BusinessInformation.Crowns)]).Int32Value;
        }

        private void PlayCrownSound(int crownOrder)
        {
            // The stored muted flag is read at play time. crownOrder must be 0 to 2, and the array
            // exists only if sounds were loaded.
            if (((LocalStorageFile)model.getData()).Muted == false)
                RewardCrown[crownOrder].PlaySystemSound();
        }

        /// <summary>
        /// Each removal is guarded by a null check, so this can run before the observers exist, as
        /// in ViewDidLoad, and again on disappearance.
        /// </summary>
        private void Cleanup()
        {
            // Don't show tutorial while animating
            NSNotificationCenter.DefaultCenter.RemoveObserver(HowToPlayView.BeginNotification);

            // Unregister before the view disappears (it's about to get cleaned up) so we can't get on the main thread
            if (connectionObserver != null)
                NSNotificationCenter.DefaultCenter.RemoveObserver(connectionObserver);

            if (observer != null)
                NSNotificationCenter.DefaultCenter.RemoveObserver(observer);
        }

		void ReleaseDesignerOutlets ()
		{
		}

		private void HandleUpdateBannerTouchUpInside (object sender, EventArgs e)
		{
			onClickContinue ();
		}
    }
}
