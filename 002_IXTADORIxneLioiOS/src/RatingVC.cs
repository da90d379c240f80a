/*
 * Shows a user's rating. A header area holds today's rating with its suffix, a wins-and-losses
 * line, a players count and a share button, and it sits over a collection view from RsvpCVTable.
 * ViewDidLoad builds every label with zero frames and placeholder text, and then GetRatingHistory
 * fills them from the first rating entry. When the list is empty, the rating passed to the
 * constructor is used instead. Each frame is computed from the label's fitted size, so the text
 * must be set and SizeToFit called before the frame is worked out.
 */
using System;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using Masonry;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business2.UserData;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public partial class RatingVC : UIViewController
    {
        readonly bool iPad;

        UIActivityIndicatorView activityIndicator;
        UIButton shareButton;

        string userId { get; set; }
        string name { get; set; }
        int rating { get; set; }
        /// <summary>
        /// True when the viewed user is not the signed-in user. Initialize sets it, and
        /// ShareButtonTouched uses it to choose the pronoun and the on-behalf flag.
        /// </summary>
        bool isOnBehalfOf;

        public RatingVC(string userId, int rating, string name = null)
        {
            this.userId = userId;
            this.name = name;
            this.rating = rating;
        }

        /// <summary>
        /// Zero on iPad and minus the status bar height elsewhere. Adding it shortens the
        /// collection view on phones, so an 812-high view with a 44-point bar gives 768.
        /// </summary>
        nfloat statusBarHeight;

        UILabel todayHeader;
        UILabel ratingToday, ratingTodaySuffix;
        UILabel gamesPlayed, ratedHigherThan;

        UIView ratingGraph;

        /// <summary>
        /// Holds the collection view under the header. It is built from the static cellContents of
        /// RatingVCCVDataSource.
        /// </summary>
        RsvpCVTable rsvpTable_;

        // scaling fonts
        float fontSizeS, fontSizeL2;

        public override void ViewDidLoad()
        {
            View.BackgroundColor = Colors.Background.Cell;
            Initialize();
            // Initialize must run first, because GetRatingHistory writes into the labels it
            // creates.
            GetRatingHistory();
        }

        void Initialize()
        {
            // Compared once, when the view loads.
            isOnBehalfOf = userId != Settings.Instance.UserId;

            // MARK: RatingTableView
            fontSizeS = (iPad) ? (float)Typography.FontSizeM : (float)Typography.FontSizeS;
            fontSizeL2 = (iPad) ? (float)Typography.FontSizeL3 : (float)Typography.FontSizeL2;
            // The status bar offset is kept in a field because the collection view's frame and
            // RsvpCVTable both use it.
            statusBarHeight = (iPad) ? new nfloat(0) : -UIApplication.SharedApplication.StatusBarFrame.Height;
            // Top padding inside the header: 31 on iPad and 18 elsewhere.
            nfloat topPadding = (iPad) ? 31 : 18;

            // adjust if on status bar
            rsvpTable_ = new RsvpCVTable(this, RatingVCCVDataSource.cellContents, statusBarHeight);
            // The collection view fills the whole view, less the status bar on phones; the header
            // area is added over it afterwards.
            rsvpTable_.View.CollectionView.Frame = new CGRect(0, 0,
                View.Frame.Width, View.Frame.Height + statusBarHeight);
            View.AddSubviews(rsvpTable_.View.CollectionView);

            // View header with padding within controller's safe view area
            UIView area = 
                new UIView(new CGRect(x: 0, y: 0, width: View.Frame.Width,
                    height: (iPad ? 263 : 143) - (iPad ? topPadding : topPadding - 14)));
            area.BackgroundColor = Colors.Background.CellWithTransparency;
            View.AddSubviews(area);

            todayHeader = new UILabel(new CGRect(x: 0, y: topPadding, width: area.Frame.Width, height: 0));
            todayHeader.Text = static_iosTrans.TODAY;
            todayHeader.Font = UIFont.SystemFontOfSize(fontSizeS, UIFontWeight.Regular);
            todayHeader.TextColor = Colors.Font.Dark;
            todayHeader.SizeToFit();
            todayHeader.TextAlignment = UITextAlignment.Center;
            area.AddSubviews(todayHeader);

            // Sits below the TODAY label with a gap of 12 on iPad or 8 elsewhere. Its x and size
            // are set in GetRatingHistory once the rating text is known.
            ratingToday = new UILabel(new CGRect(x: 0, y: todayHeader.Frame.Top + todayHeader.Frame.Height + ((iPad) ? 12 : 8), width: 0, height: 0));
            ratingToday.Text = NSBundle.MainBundle.LocalizedString("Loading", "Loading...");
            ratingToday.Font = UIFont.BoldSystemFontOfSize(fontSizeL2);
            ratingToday.SizeToFit();
            ratingToday.TextAlignment = UITextAlignment.Right;
            area.AddSubviews(ratingToday);

            // These labels start with zero frames; GetRatingHistory sizes and places them after
            // filling them.
            gamesPlayed = new UILabel(new CGRect(x: 0, y: 0, width: 0, height: 0));
            gamesPlayed.Font = UIFont.SystemFontOfSize(fontSizeS, UIFontWeight.Regular);
            gamesPlayed.TextColor = Colors.Font.Medium;
            gamesPlayed.SizeToFit();
            gamesPlayed.TextAlignment = UITextAlignment.Left;
            area.AddSubviews(gamesPlayed);

            ratedHigherThan = new UILabel(new CGRect(x: 0, y: 0, width: 0, height: 0));
            ratedHigherThan.Font = UIFont.SystemFontOfSize(fontSizeS, UIFontWeight.Regular);
            ratedHigherThan.TextColor = Colors.Font.Medium;
            ratedHigherThan.SizeToFit();
            ratedHigherThan.TextAlignment = UITextAlignment.Left;
            area.AddSubviews(ratedHigherThan);

            ratingTodaySuffix = new UILabel(new CGRect(x: 0, y: 0, width: 0, height: 0));
            ratingTodaySuffix.Font = UIFont.SystemFontOfSize(fontSizeL2, UIFontWeight.Regular);
            ratingTodaySuffix.TextColor = Colors.Font.Dark;
            ratingTodaySuffix.SizeToFit();
            ratingTodaySuffix.TextAlignment = UITextAlignment.Left;
            area.AddSubviews(ratingTodaySuffix);

            ratingGraph = new UIView(new CGRect(x: 0, y: 0, width: 0, height: 0));
            area.AddSubviews(ratingGraph);

            // MARK: shareButton
            shareButton = ButtonFactory.Button(new CGRect(x: 0, y: 0, width: 0, height: 0), style: ButtonFactory.Style.Share);
            shareButton.Layer.CornerRadius = shareButton.Frame.Width / 2;

            area.AddSubviews(shareButton);

            // The constraints make the button 48 by 48 and place it 16 points in from the area's
            // bottom-right corner. LayoutIfNeeded applies them at once.
            shareButton.MakeConstraints(make =>
            {
                make.Width.Height().EqualTo(48);
                make.Bottom.EqualTo(area).Offset(-16);
                make.Right.EqualTo(area).Offset(-16);
            });

            shareButton.LayoutIfNeeded();

            shareButton.TouchUpInside += ShareButtonTouched;

            // The ?. lets this line run while activityIndicator is still null.
            activityIndicator?.StopAnimating();
        }

        /// <summary>
        /// Task.Run hands the change back to the main thread, where UIKit wants it.
        /// </summary>
        public async void ActivateIndicator(bool animate)
        {
            await Task.Run(() => InvokeOnMainThread(() =>
            {
                if (animate)
                {
                    activityIndicator.StartAnimating();
                }
                else
                {
                    activityIndicator.StopAnimating();
                }
            }));
        }

        // MARK: UTILITY

        public async void GetRatingHistory()
        {
            // Error text shows a toast and an error object shows an alert. Either one returns
            // while the rating label still reads Loading.
            var ratingService = new RatingService(Settings.Instance.AccessToken);

            var result = await ratingService?.GetRatings(this.userId);
            if (result?.ErrorText != null)
            {
                MWToast.Show(result.ErrorText, superview: View);
                return;
            }
            else if (result?.Error != null)
            {
                UIAlertController errorAlert = UIAlertController.Create("", NetworkService.service.PrintError(result.Error), UIAlertControllerStyle.Alert);
                errorAlert.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Cancel, null));
                PresentViewController(errorAlert, true, null);
                return;
            }

            // A null result carries no error to report, so it also stops here.
            if (result == null || result.ErrorText != null) return;

            // Only the first rating entry feeds the labels. For example, 12 games won out of 20
            // played shows 12W : 8L.
            if (result.Ratings != null && result.Ratings.Count > 0)
            {
                ratingToday.Text = result.Ratings[0].Rating.ToString();
                ratingToday.SizeToFit();
                // The rating's right edge ends 10 points right of centre, where the suffix begins.
                // On a 375-wide view, a rating 60 wide sits at x 137.5 and ends at 197.5.
                ratingToday.Frame = new CGRect(x: (View.Frame.Width / 2) - ratingToday.Frame.Width + 10,
                    y: ratingToday.Frame.Top, width: ratingToday.Frame.Width, height: ratingToday.Frame.Height);

                ratingTodaySuffix.Text = iPad ? static_iosTrans.RATING_POINTS : static_iosTrans.RATING_POINTS_SWITCH;
                ratingTodaySuffix.SizeToFit();
                // The suffix is centred on the rating's vertical middle and raised by 1 point on
                // iPad or 0.7 elsewhere.
                ratingTodaySuffix.Frame = new CGRect(
                    (View.Frame.Width / 2) + 10,
                    ratingToday.Frame.Top + ((ratingToday.Frame.Height / 2) - (ratingTodaySuffix.Frame.Height / 2)) - (iPad ? 1.0f : 0.7f),
                    ratingTodaySuffix.Frame.Width, ratingTodaySuffix.Frame.Height);

                gamesPlayed.Text = result.Ratings[0].GamesWon + "W : " + (result.Ratings[0].GamesPlayed - result.Ratings[0].GamesWon) + "L";
                gamesPlayed.SizeToFit();
                // Placed 16 points from the right edge and 16 points below the rating.
                // ratedHigherThan stacks another 16 points lower and reuses this label's height.
                gamesPlayed.Frame = new CGRect(x: View.Frame.Width - 16 - gamesPlayed.Frame.Width, y: ratingToday.Frame.Top + ratingToday.Frame.Height + 16, width: gamesPlayed.Frame.Width, height: gamesPlayed.Frame.Height);

                ratedHigherThan.Text = result.Ratings[0].Ratings + " " + NSBundle.MainBundle.LocalizedString("Players", "Players");
                ratedHigherThan.SizeToFit();
                ratedHigherThan.Frame = new CGRect(x: View.Frame.Width - 16 - ratedHigherThan.Frame.Width, y: gamesPlayed.Frame.Top + gamesPlayed.Frame.Height + 16, width: ratedHigherThan.Frame.Width, height: gamesPlayed.Frame.Height);

                // The graph draws into ratingGraph from RatingVCCVDataSource.User.History, not
                // from this result, and the graph object itself is not kept.
                RatingGraph graph = new RatingGraph(ratingGraph, RatingVCCVDataSource.User.History);
            }
            else
            {
                // With no entries, the constructor's rating is shown and the collection view
                // reloads; the wins and players labels stay empty.
                ratingToday.Text = this.rating.ToString();
                ratingToday.SizeToFit();
                ratingToday.Frame = new CGRect(x: (View.Frame.Width / 2) - ratingToday.Frame.Width + 10, y: ratingToday.Frame.Top, width: ratingToday.Frame.Width, height: ratingToday.Frame.Height);

                ratingTodaySuffix.Text = iPad ? static_iosTrans.RATING_POINTS : static_iosTrans.RATING_POINTS_SWITCH;
                ratingTodaySuffix.SizeToFit();
                ratingTodaySuffix.Frame = new CGRect((View.Frame.Width / 2) + 10, ratingToday.Frame.Top + ((ratingToday.Frame.Height / 2) - (ratingTodaySuffix.Frame.Height / 2)) - (iPad ? 1.0f : 0.7f), ratingTodaySuffix.Frame.Width, ratingTodaySuffix.Frame.Height);

                rsvpTable_.View.CollectionView.ReloadData();
            }

            // NOTE - hide activity indicator once data is refreshed
            activityIndicator?.StopAnimating();
        }
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Automatic safe-area insets are turned off, which matches the zero inset applied
            // before each layout.
            rsvpTable_.View.CollectionView.ContentInsetAdjustmentBehavior = UIScrollViewContentInsetAdjustmentBehavior.Never;
            if (iPad)
            {
                ShareAiPad.ResistScrolling(rsvpTable_.View.CollectionView);
            }
        }

        public override void ViewWillLayoutSubviews()
        {
            base.ViewWillLayoutSubviews();
            // Resets the inset to zero on every layout pass, so any inset set in between is
            // cleared.
            rsvpTable_.View.CollectionView.ContentInset = new UIEdgeInsets(0, 0, 0, 0);
        }

        /// <summary>
        /// Builds the share text for the live rating chart and opens the share sheet. The profile
        /// share URL is stripped out of the text when it appears there.
        /// </summary>
        void ShareButtonTouched(object sender, EventArgs e)
        {
            var refreshIndicatorTimeout = ButtonFactory.AddRefreshActivityIndicator(shareButton);
            ButtonFactory.ProcessButtonActivationSpinner(refreshIndicatorTimeout, false);

            // The profile share URL, the picture path with userId plus /share, goes into a static
            // field of StatisticsDictionary; the Contains and Replace below read it back.
            StatisticsDictionary.userServices = IXTADOR.IxneLio.Shared.Business2.WebRequests.
            WebUrlRequestService.RequestUri(SettingsWebRequestPath.UserProfilePic, userId + "/share");

            ButtonFactory.ProcessButtonActivationSpinner(refreshIndicatorTimeout, true);

            var sharedText = StatisticsJsonStringsForShare.CreateSharedText(category: IXTADOR.IxneLio.Shared.RatingChartType.Live_Rating.GetDescription(),
                categoryId: ((int)IXTADOR.IxneLio.Shared.RatingChartType.Live_Rating).ToString(),
                name: (isOnBehalfOf ? NSBundle.MainBundle.LocalizedString("They", "They") : NSBundle.MainBundle.LocalizedString("My", "My")).ToLower(),
                onBehalfOf: isOnBehalfOf);

            // When the URL is present, every occurrence is removed before sharing.
            bool containsShareUrl = sharedText.Contains(StatisticsDictionary.userServices);
            string textWithoutShareUrl = sharedText.Replace(StatisticsDictionary.userServices, "");
            // No bar item is passed, so when the sheet shows as a popover it anchors to a new
            // empty bar item.
            ShareAction.PopOver(this, containsShareUrl ? textWithoutShareUrl : sharedText, null);
        }
	}
}
