/*
 * Table source for user search results that handles the add-connection button on result cells. A
 * tap on a cell's add button goes through OnAddUserConnectionTouched to AddUserConnectionCell.
 * That method finds the user in GameState.UserSearchResults, sends a pending connection request,
 * and on success marks the user as pending. Tapping a row only deselects it.
 */
using System;
using System.Linq;
using Firebase.Analytics;
using Foundation;
using CoreGraphics;
using UIKit;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
    public partial class SearchTableDataSource : UITableViewSource
    {
        private UITableView searchResultTableView;
        private readonly UIImage PlaceholderL;
        private readonly UIImage Placeholder;
        private readonly bool iPad;
        private Action<bool> activateActivityIndicator;
        private UINavigationController navigationController;

        private readonly string userSearchCellIdentifier = "searchCell";

        public SearchTableDataSource(UserConnectionsResult userConnectionsResult, UITableView searchResultTableView, Action<bool> activateActivityIndicator, UINavigationController navigationController)
        {
            this.navigationController = navigationController;
            this.searchResultTableView = searchResultTableView;
            this.activateActivityIndicator = activateActivityIndicator;
        }

        /// <summary>
        /// Each call adds another handler to the cell's add button.
        /// </summary>
        private void HandleEvents(UserConnectionCell cell)
        {
            cell.AddUserConnectionButton.TouchUpInside += OnAddUserConnectionTouched;
        }

        async void AddUserConnectionCell(object sender)
        {
            // Finds the cell through the view tree: it looks up the sibling tagged 2 and takes
            // that view's superview's superview as the cell, so it depends on how the cell's views
            // are nested.
            var addButton = (UIButton) sender;
            var disapproveButton = (UIButton) addButton.Superview.ViewWithTag(2);
            var cell = (UserConnectionCell) disapproveButton.Superview.Superview;
            var resultsTable = GameState.UserSearchResults.Users;
            var selectedUser = resultsTable.FirstOrDefault(user => user.UserId == cell.UserId);
            // Only a user whose status is None gets a request. Any other status shows an alert,
            // and its OK button pops the navigation stack.
            if (selectedUser != null)
                if (selectedUser.Status == UserConnectionStatus.None)
                {
                    // The spinner is turned on before the request and off after it, whatever the
                    // outcome.
                    activateActivityIndicator(true);
                    AppDelegate.TrackEvent (
                        category: "follow",
                        action: "follower_request",
                        label: String.Format ("request_{0}_{1}:1", GameState.LoggedInUser.UserId, cell.UserId),
                        value: -1
                    );

                    ConnectionStatusRequestResult userConnectionResult = await ClientServices.RequestConnectionStatus(cell.UserId, UserConnectionStatus.Pending, false);
                    activateActivityIndicator(false);
                    if (userConnectionResult != null)
                        if (userConnectionResult.Status == RequestResultStatus.Success)
                        {
                            // On success, Context.MakeOffline(false) is called, the cached search
                            // result changes to Pending, and the cell is passed to
                            // DismissUserConnectionCell.
                            Context.MakeOffline(false);
                            selectedUser.Status = UserConnectionStatus.Pending;
                            DismissUserConnectionCell(cell);
                        }
                }
                else
                {
                    var alertController = UIAlertController.Create("Error", "This user already requested your approval! Goto Notifications and approve.", UIAlertControllerStyle.Alert);
                    alertController.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, a => { navigationController.PopViewController(true); }));
                    navigationController.PresentViewController(alertController, true, null);
                }
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, true);
        }

        void OnAddUserConnectionTouched(object sender, EventArgs e)
        {
            AddUserConnectionCell(sender);
        }
    }
}
