/*
 * Social screen with three swipeable tabs, Find & Invite, Followers and Following, built on
 * ScrollableTabMenu. Switching tabs swaps in a UserConnectionsTabView from a per-tab cache,
 * attaches it to that tab's page and starts a background pull of connections. The navigation bar
 * holds a notification bell, which ActivateIndicator swaps for a spinner, and a search button that
 * opens user search only when online. A connectivity banner follows reachability changes while the
 * screen is visible, and its button pulls connections again for the current tab.
 */
using IXTADOR.IxneLio.Shared;
using CoreGraphics;
using Firebase.Analytics;
using Foundation;
using System.Collections.Generic;
using IXTADOR.IxneLio.Shared.Business;
using System;
using System.Threading.Tasks;
using System.Linq;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("SocialConnectionsVC")]
    public class SocialConnectionsVC:UIViewController
    {
        private UIActivityIndicatorView activityIndicator;
        private ImportantMessageBanner connectivityBanner;
        private UIBarButtonItem socialBell, activityIndicatorItem;
        private ScrollableTabMenu scrollableMenu;
        private readonly bool iPad;
        private bool reload;
        private int startingTab;
        private UserConnectionsTabView userConnectionView;
        /// <summary>
        /// Each tab's view is built once and reused when the user comes back to that tab.
        /// </summary>
        private Dictionary<int, UserConnectionsTabView> viewCache = new Dictionary<int, UserConnectionsTabView> ();
        /// <summary>
        /// The values are the tab indexes 0 to 2 used by the menu.
        /// </summary>
        enum Tab
        {
            FindAndInvite,
            Followers,
            Following
        }


        public SocialConnectionsVC(int startingTab = (int)Tab.Followers) 
        {
            this.startingTab = startingTab;
        }

        /// <summary>
        /// Constructor for creation from a native handle; it starts on the Followers tab.
        /// </summary>
        public SocialConnectionsVC(IntPtr handle) : base(handle)
        {
            startingTab = (int)Tab.Followers;
        }

        /// <summary>
        /// A call with true while the spinner is stopped starts it; any other call waits 500 ms and
        /// then stops it. The bar shows the spinner item only while it is animating after a true
        /// call, and shows the bell otherwise.
        /// </summary>
        public async void ActivateIndicator(bool animate)
        {
            if (animate && !activityIndicator.IsAnimating)
                activityIndicator.StartAnimating();
            else
            {
                await Task.Delay(500);
                activityIndicator.StopAnimating();
            }
            NavigationItem.SetRightBarButtonItem(animate && activityIndicator.IsAnimating ? activityIndicatorItem : socialBell, false);
        }


        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            GameState.EmptyGameParameters();
            // Locks the shared UserConnections object, as PullUserConnections also does.
            lock (GameState.UserConnections)
                GameState.UserConnections.Activate(IxneLioController.UserConnectionsTableType);

            this.NavigationController.NavigationItem.RightBarButtonItem = null;
            View.BackgroundColor = UIColor.White;
            UIImage navBarImage = UIImage.FromBundle("Images/Buttons/btn-back-bar" + (iPad ? "@2x" : ""));
            NavigationController.NavigationBar.BackIndicatorImage = navBarImage;
            NavigationController.NavigationBar.BackIndicatorTransitionMaskImage = navBarImage;

            var bellButton = new BadgeUIButton();
            bellButton.SetImage(UIImage.FromBundle("Images/bell-icon-gradient" + (iPad ? "@2x" : "")), UIControlState.Normal);
            bellButton.Frame = new CGRect(View.Bounds.Right - 35, 26, 30, 33);

            // When the deferred callback runs, the bell badge shows the count of new
            // notifications.
            LocalNotificationServices.PagerWindowViewedDefered(() =>
            {
                bellButton.BadgeString = string.Format("{0}", GameState.NotificationCounts.NewNotifications);
                bellButton.BadgeView.Height = 1;
            });

            bellButton.TouchUpInside += OnBellButtonTouched;
            socialBell = new UIBarButtonItem(bellButton);

            activityIndicator = new UIActivityIndicatorView(new CGRect(0, 0, 35, 35));
            activityIndicator.Color = Colors.IXNELIO_PURPLE;
            activityIndicator.ContentMode = UIViewContentMode.ScaleAspectFit;
            activityIndicator.HidesWhenStopped = true;
            activityIndicatorItem = new UIBarButtonItem(activityIndicator);

            NavigationItem.SetRightBarButtonItem(socialBell, false);

            var searchButton = UIButton.FromType(UIButtonType.Custom);
            searchButton.Frame = new CGRect(0, 0, 30, 30);
            searchButton.SetImage(UIImage.FromBundle("Images/Buttons/btn-search" + (iPad ? "@2x" : "")), UIControlState.Normal);
            searchButton.TouchUpInside += (sender, e) => OnSearchButtonTouched();
            NavigationItem.SetLeftBarButtonItem(new UIBarButtonItem(searchButton), animated: false);

            connectivityBanner = new ImportantMessageBanner(new CGRect(0, 0, View.Frame.Width, (View.Frame.Height / 16)), ReminderButtonEvent);
            connectivityBanner.Hidden = true;
            connectivityBanner.BannerType((int)IxneLioController.WaitingConnection.Offline);
            View.Add(connectivityBanner);

            // Creates the shared Reachability if none exists. ViewDidAppear, ViewDidDisappear and
            // OnSearchButtonTouched all dereference it.
            if (AppDelegate.Reachable == null)
                AppDelegate.Reachable = new Reachability();
            if (!AppDelegate.Reachable.IsNetworkReachable())
                connectivityBanner.Hidden = false;

            //Custom view banners for social views
            scrollableMenu = new ScrollableTabMenu(new CGRect(View.Frame.X, View.Frame.Y + 2 * (iPad ? 1 : connectivityBanner.Hidden ? 0 : connectivityBanner.Frame.Height), View.Frame.Width, View.Frame.Height));
            scrollableMenu.SetMenu(new List<NSString>
            {
                (NSString)"Find & Invite",
                (NSString)"Followers",
                (NSString)"Following",
            }, startingTab);
            scrollableMenu.OnTabClickBlock = tab =>
            {
                // Set first responder to connection view - if connection view is empty, then it will
                // resign first responder for us, otherwise it will take it and put the keyboard into
                // place for user search
                this.userConnectionView?.FirstResponder();
                Console.WriteLine(String.Format("User selected tab {0}", tab));

                AppDelegate.TrackEvent(
                    category: "follow",
                    action: "roster_tab",
                    label: String.Format("roster_{0}", tab == 0 ? "find" : tab == 1 ? "followers" : "following"),
                    value: -1
                );

                // Detaches the current tab's view before another is attached; the detached view
                // stays in viewCache.
                if (userConnectionView != null)
                {
                    userConnectionView.RemoveFromSuperview();
                    userConnectionView = null;
                }

                // Reuses this tab's cached view, or creates one sized to the tab's page and caches
                // it.
                if (viewCache.Any(c => c.Key == tab))
                    userConnectionView = viewCache[tab];
                else
                {
                    userConnectionView = new UserConnectionsTabView(GameState.UserConnections, tab, NavigationController, ActivateIndicator);
                    userConnectionView.Frame = scrollableMenu.PagerView.GetCachedPageViewForIndex(tab).Frame;
                    viewCache.Add(tab, userConnectionView);
                }

                scrollableMenu.PagerView.GetCachedPageViewForIndex(tab).AddSubview(userConnectionView);
                userConnectionView.EdgesToSuperview(excludingEdge: NSLayoutAttribute.Bottom);
                // The tab's own table type is passed to the pull as excludeTableType.
                PullUserConnections(userConnectionView.UserConnectionsTableType);
            };
            View.Add(scrollableMenu);
        }

        void NetworkChanged(bool isOnline)
        {
            // Event could come in on another thread, need to fire on main one
            this.InvokeOnMainThread(() => connectivityBanner.BannerType(isOnline ? (int)IxneLioController.WaitingConnection.Online : (int)IxneLioController.WaitingConnection.Offline));
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
            // Removed again in ViewDidDisappear.
            AppDelegate.Reachable.ReachabilityChanged += NetworkChanged;
            IxneLioController.IsWaitingConnection = false;
            if (userConnectionView != null)
                userConnectionView.RefreshTable();
        }

        public override void ViewDidDisappear(bool animated)
        {
            // Unsubscribes the handler added in ViewDidAppear, so network changes no longer reach
            // this screen once it has gone.
            AppDelegate.Reachable.ReachabilityChanged -= NetworkChanged;
            base.ViewDidDisappear(animated);
        }

        /// <summary>
        /// reload alternates between taps. When it is true, the spinner starts, the bell screen is
        /// pushed after 500 ms and reload is cleared. When it is false, ActivateIndicator(false)
        /// runs, the bell screen is pushed at once, and reload becomes true 500 ms later.
        /// </summary>
        async void OnBellButtonTouched(object sender, EventArgs e)
        {
            if (reload)
            {
                ActivateIndicator(reload);
                await Task.Delay(500);
                NavigationController.PushViewController(new SocialBellVC(), false);
                reload = false;
            }
            else
            {
                ActivateIndicator(reload);
                NavigationController.PushViewController(new SocialBellVC(), false);
                await Task.Delay(500);
                reload = true;
            }
        }

        void PullUserConnections(UserConnectionsTableType excludedTableType)
        {
            // The lock is held only while the task is started; the pull itself runs on a
            // thread-pool thread. Only a faulted task reaches the logging continuation.
            lock (GameState.UserConnections)
                Task.Run(() => GameState.UserConnections.Pull(null, null, /* spin */ true, /* quiet */ true, excludeTableType: excludedTableType)).ContinueWith(t => AppDelegate.LogError(t.Exception), TaskContinuationOptions.OnlyOnFaulted);
        }

        void ReminderButtonEvent(object sender, EventArgs e)
        {
            // Before any tab view exists, Search is passed as the excluded type.
            PullUserConnections(userConnectionView?.UserConnectionsTableType ?? UserConnectionsTableType.Search);
        }

        void OnSearchButtonTouched()
        {
            if (AppDelegate.Reachable.IsNetworkReachable())
            {
                this.NavigateTo(typeof(SearchUsersVC));
            }
            else
                new UIAlertView("Offline", "You are currently offline! Searching for users while offline is not possible.", null, "Ok").Show();
        }
    }
}
