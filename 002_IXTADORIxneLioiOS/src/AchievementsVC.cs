/*
 * Loads a user's achievements and shows them in a table driven by AchievementsTableDataSource.
 * ViewDidLoad sets up the back arrow, a search bar button, a spinner and the table. Each
 * ViewDidAppear works out again whether another user's list is shown and fetches the data again.
 * When no UserId is set, the logged-in user's achievements are requested.
 */
using System;
using System.Diagnostics;
using IXTADOR.IxneLio.Shared;
using CoreGraphics;
using UIKit;
using IXTADOR.IxneLio.Shared.Business;
using Firebase.Analytics;

namespace IXTADOR.IxneLio.iOS
{
    public class AchievementsVC : UIViewController
    {
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private string userId;
        private bool isOnBehalfOf;
        private UIActivityIndicatorView activityIndicator;
        private readonly bool iPad;
        private UITableView achievementsTableView;
        private AchievementsResult achievementsResult;
        public AchievementsVC()
        {
        }

        /// <summary>
        /// Write-only. It must be set before the view appears, because ViewDidAppear reads it.
        /// </summary>
        public string UserId { set { this.userId = value; } }

        /// <summary>
        /// Passed to the data source as its spinner callback; with false it does nothing.
        /// </summary>
        public async void ActivateIndicator(bool animate)
        {
            if (animate)
                await ClientServices.SpinWhileWaiting(() =>
                    {
                        activityIndicator.StartAnimating();
                        return true;
                    }, () => activityIndicator.StopAnimating(), maxSpinTime: 8000);
        }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            this.View.BackgroundColor = UIColor.White;
            UIImage navBarImage = UIImage.FromBundle("Images/Buttons/btn-back-bar" + (iPad ? "@2x" : ""));
            NavigationController.NavigationBar.BackIndicatorImage = navBarImage;
            NavigationController.NavigationBar.BackIndicatorTransitionMaskImage = navBarImage;
            // A back item with a blank title, so pushed screens show only the custom back arrow.
            NavigationItem.BackBarButtonItem = new UIBarButtonItem(" ", UIBarButtonItemStyle.Plain, null);
        
            var searchButton = UIButton.FromType(UIButtonType.Custom);
            searchButton.Frame = new CGRect(0, 0, 30, 30);
            searchButton.SetImage(UIImage.FromBundle("Images/Buttons/btn-search" + (iPad ? "@2x" : "")), UIControlState.Normal);
            NavigationItem.RightBarButtonItem = new UIBarButtonItem(searchButton);

            // 35 / 2 is integer division and gives 17, so the 35-point spinner's x is width / 2 −
            // 17.
            activityIndicator = new UIActivityIndicatorView(new CGRect(View.Frame.Width / 2 - 35 / 2,  View.Frame.Height / 3, 35, 35));
            activityIndicator.Color = Colors.IXNELIO_PURPLE;
            activityIndicator.ContentMode = UIViewContentMode.ScaleAspectFit;
            activityIndicator.HidesWhenStopped = true;
            activityIndicator.StartAnimating();
            this.View.AddSubview(activityIndicator);

            achievementsTableView = new UITableView(this.View.Frame);
            achievementsTableView.BackgroundColor = UIColor.White;
            achievementsTableView.SeparatorStyle = UITableViewCellSeparatorStyle.None;
            this.View.AddSubview(achievementsTableView);
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            isOnBehalfOf = userId != GameState.LoggedInUser.UserId;
            // Runs on every appearance, so returning to this screen fetches the list again.
            SetDataSource();
        }

        async void SetDataSource()
        {
        
            activityIndicator.Hidden = false;
            activityIndicator.StartAnimating();
            var achievementsResult = await ClientServices.RetrieveAchievements(userId ?? GameState.LoggedInUser.UserId);
            // On a null or exception result the spinner keeps running and the table source is left
            // as it was. Only GameState.IsWaitingConnection changes, to true unless Context is
            // already offline.
            if (achievementsResult == null || achievementsResult.Status == RequestResultStatus.Exception)
            {
                GameState.IsWaitingConnection = !Context.IsOffline;
            } 
            else
            {
                // Starts cache requests for the images of incomplete achievements before the table
                // is built, so cells can look those images up in the cache.
                AchievementsResult.GetAchievementsFromList(achievementsResult.Achievements).ForEach(achievement =>
                {
                    if (!achievement.Completed)
                        AppDelegate.Cache.RetrieveImage(achievement.ImageUrl, false);
                });
                activityIndicator.StopAnimating();
                activityIndicator.Hidden = true;
                achievementsTableView.Source = new AchievementsTableDataSource(achievementsResult, ActivateIndicator, userId ?? GameState.LoggedInUser.UserId, NavigationController);
                achievementsTableView.ReloadData();
            }
        }
    }
}
