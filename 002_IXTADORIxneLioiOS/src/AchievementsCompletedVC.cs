/*
 * Shows a user's completed achievements in a grouped table. ViewDidLoad sets up the navigation
 * buttons and then starts SetDataSource without awaiting it. SetDataSource picks the title by
 * comparing UserId with the signed-in user's id. It requests the completed category only when the
 * constructor received no result, and it adds the table only for a result without error text.
 * UserId must be set before the view loads, because both the title and the request read it there.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public partial class AchievementsCompletedVC : UIViewController
    {
        bool isOnBehalfOf;

        UIActivityIndicatorView activityIndicator;
        readonly bool iPad;

        UITableView achievementsTableView;
        AchievementsTableDataSource dataSource;

        AchievementsResult achievementsResult;
        string name;
        /// <summary>
        /// A result passed here is shown as given and no request is made; the default null makes
        /// SetDataSource fetch the completed achievements.
        /// </summary>
        public AchievementsCompletedVC(AchievementsResult achievements = null)
        {
            this.achievementsResult = achievements;
        }

        /// <summary>
        /// Only settable from outside. SetDataSource reads it both to choose the title and as the
        /// user whose achievements are requested.
        /// </summary>
        public string UserId { private get; set; }

        /// <summary>
        /// activityIndicator is assigned in ViewDidLoad, so this needs a loaded view. The change is
        /// handed from a pool thread to the main thread, where UIKit requires it, so any thread may
        /// call this.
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
        public override void ViewDidLoad()
        {
            base.ViewDidLoad();

            // NOTE - activity indicator
            View.BackgroundColor = Colors.Background.LightGray;
            // The helper returns the indicator through the out parameter. ViewDidAppear stops it,
            // so this assignment must happen before the view appears.
            UIBarButtonItem barButton = NavigationBar.ActivityIndicatorBarButtonItem(out activityIndicator);
            NavigationItem.SetRightBarButtonItems(new UIBarButtonItem[] {
                NavigationBar.HamburgerMenuItem(),
                barButton
            }, true);

            SetDataSource();
        }
        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // NOTE - stop and hide the activity indicator
            activityIndicator.StopAnimating();
        }

        async void SetDataSource()
        {
            string titleText;
            // A match with the signed-in user's id gives the personal title; any other id gets
            // name followed by the localized suffix.
            if (UserId == Settings.Instance.UserId)
            {
                titleText = NSBundle.MainBundle.LocalizedString("Completed_Achievements_My", "My Completed Achievements");
                NavigationItem.Title = titleText;
            }
            else
            {
                titleText = NSBundle.MainBundle.LocalizedString("Completed_Achievement_Inspect", "s Completed Achievements");
                NavigationItem.Title = name + titleText;
            }

            // A result passed to the constructor is used as it is, even one carrying error text;
            // only a missing result starts the request.
            if (achievementsResult == null)
            {
                IXTADOR.IxneLio.Shared.Business2.AchievementsService service =
                    new IXTADOR.IxneLio.Shared.Business2.AchievementsService(Settings.Instance.AccessToken);
                achievementsResult = await service.GetUserAchievments(
                    IXTADOR.IxneLio.Shared.Business2.AchievementsService.CategoryTypeCompleted, UserId);
            }

            // A null result, or one with error text, leaves the screen without a table and only
            // writes a debug line.
            if (this.achievementsResult != null && achievementsResult.ErrorText == null)
            {
                dataSource = new AchievementsTableDataSource(achievementsResult.Items, AchievementsTableType.CompletedAchievements);
                // The frame is read once from the safe-area layout frame and no constraints are
                // added, so later size changes do not resize the table.
                achievementsTableView = new UITableView(
                    View.SafeAreaLayoutGuide.LayoutFrame, UITableViewStyle.Grouped);

                achievementsTableView.DataSource = dataSource;
                achievementsTableView.Delegate = new AchievementsTableDelegate(this);
                View.AddSubview(achievementsTableView);
            }
            else
            {
                // The ?. covers a null result, which also reaches this branch.
                Debug.WriteLine("AchievementsScreen", "Problem recieving achievements: " + achievementsResult?.ErrorText);
            }
        }
    }
}
