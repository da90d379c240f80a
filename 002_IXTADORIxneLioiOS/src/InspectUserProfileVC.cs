/*
 * Shows a user's profile as a grouped table: a name-and-picture header, rows built from the
 * statistics JSON, and then rankings and top-ten categories from the game stats service.
 * ViewDidLoad builds the row list and starts the stats fetch and the picture download without
 * awaiting either. It then wires the table to a StatsDataSource that reads the same cellContents
 * list. Both background tasks change that list and reload the table. Row taps route standard menu
 * items for the signed-in user's own profile, and send follow and friend changes through
 * UserConnectionHandler for another user's profile.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using CoreGraphics;
using Foundation;
using Masonry;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business2.UserData;
using IXTADOR.IxneLio.Shared.Business2.WebRequests;
using Newtonsoft.Json;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public partial class InspectUserProfileVC : UIViewController
    {
        readonly bool iPad;

        UIActivityIndicatorView activityIndicator;
        ImportantMessageBanner connectivityBanner;
        StatsDataSource dataSource;
        StatisticsHelper statisticsHelper;
        UITableView userProfileTableView;

        string name { get; set; }

        string userId { get; set; }

        /// <summary>
        /// Equals userId when the profile belongs to someone else, and is null for the signed-in
        /// user's own profile. RowSelectedAction compares the two to tell these cases apart.
        /// </summary>
        string onBehalfOfUserId { get; set; }

        string countryCode { get; set; }

        UserConnectionStatus connectionStatus { get; set; }

        UserConnectionStatus reciprocatedStatus { get; set; }

        /// <summary>
        /// One list shared by the helper and the data source. GetStats appends to it, and
        /// DownloadImage writes the picture into its first entry.
        /// </summary>
        List<CellContent> cellContents;
        Task imageDownloadTask { get; set; }

        UIBarButtonItem hamburgerMenuItem, activityIndicatorItem;

        public InspectUserProfileVC(string userId, string name, string countryCode = null, UserConnectionStatus connectionStatus = UserConnectionStatus.LastUserConnectionStatus, UserConnectionStatus reciprocatedStatus = UserConnectionStatus.NoConnectionStatus)
        {
            this.userId = userId;
            this.name = name;
            this.countryCode = countryCode;
            this.connectionStatus = connectionStatus;
            this.reciprocatedStatus = reciprocatedStatus;
            // Decided once, at construction; signing in as another user later does not change it.
            onBehalfOfUserId = userId != Settings.Instance.UserId ? userId : null;
        }

        public override void ViewDidLoad()
        {
            View.BackgroundColor = Colors.Background.LightGray;
            
            // navigation
            activityIndicatorItem = NavigationBar.ActivityIndicatorItem(out activityIndicator);
            hamburgerMenuItem = NavigationBar.HamburgerMenuItem(HamburgerMenuItemTouched);

            NavigationItem.RightBarButtonItems = new UIBarButtonItem[]
            {
                hamburgerMenuItem,
                activityIndicatorItem
            };
            NavigationItem.BackBarButtonItem = new UIBarButtonItem(
                NSBundle.MainBundle.LocalizedString("Back", "Back"),
                UIBarButtonItemStyle.Plain, null);
            
            // Stores this controller in a static slot of StatisticsDictionary, replacing whatever
            // controller was stored there before.
            StatisticsDictionary.statVC = this;

            // The context carries the viewed user's id and this controller into the rows that
            // GenerateList builds.
            var context = new StatisticsJson.CellContext(userId, this);
            cellContents = StatisticsJson.GenerateList(name, context);
            // Not awaited: ViewDidLoad carries on at once, and the fetched rows appear when
            // GetStats reloads the table after its request returns.
            GetStats();

            // table
            userProfileTableView = new UITableView(new CGRect(0, 0, View.Frame.Width, View.Frame.Height), UITableViewStyle.Grouped) { BackgroundColor = Colors.Background.LightGray };
            View.AddSubviews(userProfileTableView);
            userProfileTableView.Frame = new CGRect(0, 0, View.Frame.Width, View.Frame.Height);

            // The helper gets the same cellContents list object, not a copy.
            statisticsHelper = new StatisticsHelper(userProfileTableView, cellContents, userId, this);
            dataSource = new StatsDataSource(statisticsHelper);

            // data
            dataSource.UpdateName(name);
            // The data source also points at this same list, so rows appended later by GetStats
            // are counted on the next reload without being passed again.
            dataSource.UpdateCellContent(cellContents);

            // The default avatar is shown until DownloadImage replaces it.
            var image = UIImage.FromBundle("ic_avatar_default.png");
            dataSource.UpdateProfileImage(image);

            userProfileTableView.Source = dataSource;
            // Both calls only store the constructor's statuses back into their properties.
            ReloadStatus(connectionStatus);
            ReloadReciprocatedStatus(reciprocatedStatus);
            dataSource.RowSelectedAction = RowSelectedAction;

            // This first reload shows the header and the JSON-built rows; the stats rows come
            // later from GetStats.
            userProfileTableView.ReloadData();
            activityIndicator.StopAnimating();

            // The picture URL is built from the profile-picture path and userId.
            var imageUrl = WebUrlRequestService.RequestUri(SettingsWebRequestPath.UserProfilePic, userId);
            DownloadImage(imageUrl);

            // Fetches the user's game stats and adds a row for each ranking entry and then each
            // top-ten entry. Error text shows a toast and an error object shows an alert, and
            // either one returns before any rows are added. Any exception is caught and written to
            // the console, so none escapes the task that ViewDidLoad does not await.
            async Task GetStats()
            {
                try
                {
                    var gameStatsService = new GameStatsService(Settings.Instance.AccessToken);

                    var result = await gameStatsService?.GetGameStats(userId);

                    if (result?.ErrorText != null)
                    {
                        MWToast.Show(result.ErrorText, superview: this.View);
                        return;
                    }
                    else if (result?.Error != null)
                    {
                        UIAlertController errorAlert = UIAlertController.Create("", NetworkService.service.PrintError(result.Error), UIAlertControllerStyle.Alert);
                        errorAlert.AddAction(UIAlertAction.Create(
                            "OK", UIAlertActionStyle.Cancel, null));
                        PresentViewController(errorAlert, true, null);
                        return;
                    }

                    // Rankings are appended first, so they come after the JSON-built rows and
                    // before the top-ten categories.
                    if (result != null && result.ErrorText == null && result.RankingsList != null)
                    {
                        foreach (var cell in result.RankingsList)
                        {
                            // CreateFromJSON turns each entry into a row; an entry it returns null
                            // for is skipped without a gap.
                            var category = CellContent.CreateFromJSON(cell);
                            if (category != null)
                            {
                                cellContents.Add(category);
                            }
                        }
                    }

                    if (result != null && result.TopTenCategories != null)
                    {
                        foreach (var cell in result.TopTenCategories)
                        {
                            var category = CellContent.CreateFromJSON(cell);
                            if (category != null)
                            {
                                cellContents.Add(category);
                            }
                        }
                    }

                    // One reload after both loops shows every new row together.
                    userProfileTableView.ReloadData();
                }
                catch (Exception exception)
                {
                    Console.WriteLine("InspectUserProfileVC::GetStats Error: " + exception.Message);
                }
            }
        }

        void ReloadReciprocatedStatus(UserConnectionStatus status)
        {
            reciprocatedStatus = status;
        }

        void ReloadStatus(UserConnectionStatus status)
        {
            connectionStatus = status;
        }

        /// <summary>
        /// Handles taps from StatsDataSource. It ignores section 0, ignores rows outside
        /// cellContents, and then turns the tapped row into a standard or bulk-option menu item.
        /// </summary>
        void RowSelectedAction(UITableView tableView, NSIndexPath indexPath)
        {
            // When the first row has actions, section 0 is the name-and-picture header; taps there
            // do nothing.
            if (indexPath.Section == 0)
            {
                return;
            }

            // The row index maps straight into cellContents, so an index past the list's end is
            // ignored instead of throwing.
            if (cellContents == null || indexPath.Row >= cellContents.Count)
            {
                return;
            }

            // On another user's profile (userId equal to onBehalfOfUserId) the row becomes a
            // bulk-option item; otherwise it becomes a standard menu item. The cast to object lets
            // both types share one switch. A null from ConvertToMenuItem matches neither case and
            // does nothing.
            switch (userId == onBehalfOfUserId ? (object)cellContents[indexPath.Row].ConvertToBulkMenuItem() : cellContents[indexPath.Row]?.ConvertToMenuItem())
            {
                case StandardMenuItem selectedItem:
                    {
                        switch (selectedItem.key)
                        {
                            case StandardMenuItem.SELECT_VIEW_GAMES:
                            case StandardMenuItem.SELECT_VIEW_CPX_GAMES:
                                // The game pages open only when the internet is reachable;
                                // otherwise the connectivity banner is shown, if one exists. The
                                // row is deselected either way.
                                if (Reachability.isInternetAvailable())
                                {
                                    // The CPX key passes the CPX screen type's number as text; the
                                    // plain games key passes an empty string.
                                    GameInformationView.ShowGamePerfViewWithUserId(userId, "",
                                        selectedItem.key.Equals(StandardMenuItem.SELECT_VIEW_CPX_GAMES)
                                            ? ((int)GameHistoryScreenType.CPX).ToString()
                                            : "", this);
                                }
                                else
                                {
                                    connectivityBanner?.IsHidden(false);
                                }
                                tableView.DeselectRow(indexPath, true);
                                break;
                            // These keys do nothing on this screen; every other standard key goes
                            // to ControllerRouting.
                            case StandardMenuItem.SELECT_VIEW_TOURNAMENTS:
                            case StandardMenuItem.SELECT_VIEW_TROPHIES:
                            case StandardMenuItem.SELECT_MEDAL_LIST:
                            case StandardMenuItem.SELECT_VIEW_SPORTSHIP:
                            case StandardMenuItem.SELECT_PLAY_1ON1_RIVAL:
                            case StandardMenuItem.SELECT_MEDAL_TOURNAMENT_APPLY:
                            case StandardMenuItem.SELECT_MEDAL_TOURNAMENT_SCORES:
                            case StandardMenuItem.SELECT_GAME_BREAKDOWN:
                            case StandardMenuItem.SELECT_RATING_BREAKDOWN:
                                break;
                            default:
                                ControllerRouting.RouteToStandardMenuItemControllers(selectedItem, NavigationController, this);
                                break;
                        }
                    }
                    break;
                case BulkOptionMenuItem selectedItem:
                    {
                        // Items not marked as bulk options are ignored.
                        if (selectedItem.IsBulkOptionItem)
                        {
                            switch (selectedItem.key)
                            {
                                // Rescinding a follow request or a friend request sends PENDING on
                                // the matching table type.
                                case BulkOptionMenuItem.SELECT_RESCIND_FOLLOW_REQUEST:
                                    UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FOLLOWING,
                                        GenerateUserConnectionForFollowingChange(false), UserConnectionStatus.PENDING,
                                        UserConnectionStatus.LastUserConnectionStatus, true);
                                    break;
                                case BulkOptionMenuItem.SELECT_RESCIND_FRIEND_REQUEST:
                                    UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FRIEND,
                                        GenerateUserConnectionForFriendChange(false), UserConnectionStatus.PENDING,
                                        UserConnectionStatus.LastUserConnectionStatus, true);
                                    break;
                                default:
                                    // The remaining keys act only when the item has a submenu; an
                                    // item without one does nothing.
                                    if (selectedItem?.SubMenu != null)
                                    {
                                        switch (selectedItem?.key)
                                        {
                                            // Follow changes use the IS_FOLLOWING table: start
                                            // sends ACCEPTED, stop sends DENIED, hide my games
                                            // sends REMOVED and show my games sends ACCEPTED.
                                            case BulkOptionMenuItem.SELECT_START_FOLLOWING:
                                                UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FOLLOWING,
                                                    GenerateUserConnectionForFollowingChange(true), UserConnectionStatus.ACCEPTED,
                                                    UserConnectionStatus.LastUserConnectionStatus,
                                                    true);
                                                break;
                                            case BulkOptionMenuItem.SELECT_STOP_FOLLOWING:
                                                UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FOLLOWING,
                                                    GenerateUserConnectionForFollowingChange(false), UserConnectionStatus.DENIED,
                                                    UserConnectionStatus.LastUserConnectionStatus,
                                                    true);
                                                break;
                                            case BulkOptionMenuItem.SELECT_HIDE_MY_GAMES:
                                                UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FOLLOWING,
                                                    GenerateUserConnectionForFollowingChange(true), UserConnectionStatus.REMOVED,
                                                    UserConnectionStatus.LastUserConnectionStatus,
                                                    true);
                                                break;
                                            case BulkOptionMenuItem.SELECT_SHOW_MY_GAMES:
                                                UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FOLLOWING,
                                                    GenerateUserConnectionForFollowingChange(false), UserConnectionStatus.ACCEPTED,
                                                    UserConnectionStatus.LastUserConnectionStatus,
                                                    true);
                                                break;
                                            // Friend changes use IS_FRIEND: could-not-add sends
                                            // REPORTED, unfriend sends DENIED, remove sends
                                            // REMOVED and re-add sends ACCEPTED. Every call passes
                                            // LastUserConnectionStatus as the previous status and
                                            // true for onBehalfOf. UserConnectionHandler therefore
                                            // sends the signed-in user as the user and the
                                            // generated connection's user as the connection.
                                            case BulkOptionMenuItem.SELECT_COULD_NOT_ADD_FRIEND:
                                                UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FRIEND,
                                                    GenerateUserConnectionForFriendChange(true), UserConnectionStatus.REPORTED,
                                                    UserConnectionStatus.LastUserConnectionStatus, true);
                                                break;
                                            case BulkOptionMenuItem.SELECT_UNFRIEND:
                                                UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FRIEND,
                                                    GenerateUserConnectionForFriendChange(false), UserConnectionStatus.DENIED,
                                                    UserConnectionStatus.LastUserConnectionStatus, true);
                                                break;
                                            case BulkOptionMenuItem.SELECT_REMOVE_FRIEND:
                                                UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FRIEND,
                                                    GenerateUserConnectionForFriendChange(true), UserConnectionStatus.REMOVED,
                                                    UserConnectionStatus.LastUserConnectionStatus, true);
                                                break;
                                            case BulkOptionMenuItem.SELECT_RE_ADD_FRIEND:
                                                UserConnectionHandler.SetUserConnectionStatus(UserConnectionsTableType.IS_FRIEND,
                                                    GenerateUserConnectionForFriendChange(false), UserConnectionStatus.ACCEPTED,
                                                    UserConnectionStatus.LastUserConnectionStatus, true);
                                                break;
                                            default:
                                                break;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts the picture download and keeps the task. The continuation turns the bytes into an
        /// image, gives it to the data source and the first row, and then reloads the table on the
        /// main thread.
        /// </summary>
        void DownloadImage(string imageUrl)
        {
            imageDownloadTask = Webservices.DownloadImageAsync(imageUrl,
                prevTask =>
                {
                    // Only a task that completed is read. A faulted or cancelled one just writes a
                    // debug line and leaves the default avatar.
                    if (prevTask.Status == TaskStatus.RanToCompletion)
                    {
                        // The using block disposes the downloaded data after its bytes have been
                        // copied.
                        using (var data = prevTask.Result)
                        {
                            UIImage profileImage = UIImage.FromBundle("ic_avatar_default.png");
                            // Null data keeps the default avatar loaded just above.
                            if (data != null)
                            {
                                NSData image = NSData.FromArray(data.ToArray());

                                // An empty payload falls back to the default avatar.
                                profileImage = (image.Length > 0)
                                    ? new UIImage(image)
                                    : UIImage.FromBundle("ic_avatar_default.png");
                            }

                            dataSource.UpdateProfileImage(profileImage);

                            // On the signed-in user's own profile the first row takes the image
                            // whatever its type. For other users only a first row with actions
                            // takes it, and only when the list is not empty.
                            if (userId == Settings.Instance.UserId)
                            {
                                cellContents[0].cellImage = profileImage;
                            }
                            else
                            {
                                if (cellContents.Count > 0 && cellContents[0] is CellContentWithActions contents)
                                {
                                    contents.cellImage = profileImage;
                                }
                            }

                            // UIKit work must happen on the main thread, so the reload is sent
                            // there.
                            InvokeOnMainThread(() => userProfileTableView.ReloadData());
                        }
                    }
                    else if (prevTask.IsFaulted || prevTask.IsCanceled)
                    {
                        Debug.WriteLine("Profile Pic Request did not complete.");
                    }
                });
        }

        /// <summary>
        /// Acts only when the network comes back and a banner exists that has no superview. It pins
        /// the banner under the safe area's top at full width, 80 high on iPad and 65 otherwise.
        /// </summary>
        void NetworkChanged(bool isOnline)
        {
            if (isOnline)
            {
                if (connectivityBanner != null && connectivityBanner.Superview == null)
                {
                    View.AddSubviews(connectivityBanner);
                    connectivityBanner.MakeConstraints(make =>
                    {
                        make.Top.EqualTo(View.SafeAreaLayoutGuide.TopAnchor);
                        make.Left.And().Right().EqualTo(View);
                        make.Height.EqualTo((iPad) ? 80 : 65);
                    });
                }
            }
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // Paired with the removal in ViewDidDisappear, so network events reach this screen
            // only while it is visible.
            IReachabilityExtensions.OnNetworkStatusChanged += NetworkChanged;
        }

        public override void ViewDidDisappear(bool animated)
        {
            base.ViewDidDisappear(animated);

            if (IReachabilityExtensions.OnNetworkStatusChanged != null)
            {
                IReachabilityExtensions.OnNetworkStatusChanged -= NetworkChanged;
            }
        }

        /// <summary>
        /// Starts the indicator when the item's custom view is fully opaque (alpha exactly 1). Any
        /// other alpha, such as 0.5, stops it.
        /// </summary>
        void ActivityIndicatorItemTapped(object sender, EventArgs e)
        {
            if (sender is UIBarButtonItem item)
            {
                ToggleActivityIndicator((item.CustomView.Alpha - 1) == 0);
            }
        }

        void ToggleActivityIndicator(bool activate)
        {
            if (activate)
            {
                activityIndicator.StartAnimating();
            }
            else
            {
                activityIndicator.StopAnimating();
            }
        }

        /// <summary>
        /// Static, so it touches no state of this controller; the shared Business class removes the
        /// token.
        /// </summary>
        static void ClearInvalidToken()
        {
            IXTADOR.IxneLio.Shared.Business2.Business.RemoveInvalidToken();
        }
    }
}
