/*
 * Partial table source for one tab of the social connections screen. It tracks which featured
 * block sits at the top of the table (none, invite rows, suggestions or pending approvals) and
 * animates rows or sections in and out when that changes. Cell buttons go through
 * OnPermissionTouched and OnDisapproveTouched to methods that find the tapped user, change its
 * connection status locally, and send the change with ClientServices.RequestConnectionStatus,
 * restoring the old status if the call fails. Header cells show follower and following counts from
 * the logged-in user's connections, or 0 while offline.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Firebase.Analytics;
using Foundation;
using CoreGraphics;
using UIKit;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;

namespace IXTADOR.IxneLio.iOS
{
    public partial class SocialTabDataSource: UITableViewSource
    {
        [DebuggerBrowsable (DebuggerBrowsableState.Never)]
        private NSIndexPath resumableIndexPath;
        private UIViewController controller;
        private readonly UIImage PlaceholderL;
        private readonly UIImage Placeholder;
        private readonly bool iPad;
        private readonly UITableView userConnectionsTableView;
        private readonly UINavigationController navigationController;
        private readonly string userConnectionSearchCellIdentifier = "searchCell";
        private readonly string userConnectionCellIdentifier = "connectionCell";
        private readonly string userConnectionHeaderCellIdentifier = "headerCell";
        private readonly string userConnectionSuggestionCellIdentifier = "suggestionCell";
        private readonly string userConnectionInviteCellIdentifier = "inviteCell";
        private readonly UserConnectionsTableType tableType;
        private volatile bool updating;
        private bool onBehalfOf;
        private string name;
        public Action NavigateToInviteTab;
        public Action<UserConnectionsTableType > FlushOtherTabs;
        private Action<bool> activateActivityIndicator;
        private FacebookHandler facebookHandler;

        /// <summary>
        /// Describes what occupies the top of the table; Unset is the default value of
        /// featuredSectionState.
        /// </summary>
        private enum FeaturedSection
        {
            Unset,
            Hidden,
            Invite,
            Suggestions,
            PendingApproval
        }

        public SocialTabDataSource(UserConnectionsResult userConnectionsResult, UINavigationController navigationController, UITableView userConnectionsTable, Action<bool> activateActivityIndicator, UserConnectionsTableType tableType = UserConnectionsTableType.Followers, bool onBehalfOf = false, string name = null, UIViewController controller = null)
        {
            // Starts at row -1, section -1, which is outside any real position.
            this.resumableIndexPath = NSIndexPath.FromRowSection (-1, -1);
            this.userConnections = userConnectionsResult;
            this.controller = controller;
            this.navigationController = navigationController;
            this.activateActivityIndicator = activateActivityIndicator;
            this.tableType = tableType;
            this.onBehalfOf = onBehalfOf;
            this.name = name;
            this.userConnectionsTableView = userConnectionsTable;
            headerRows = new List<UserConnectionHeaderCell> ();
            // The Facebook handler is given the hosting controller and the spinner callback.
            facebookHandler = new FacebookHandler (this.controller, activateActivityIndicator);
        }

        public NSIndexPath ResumableIndexPath { 
            get {
                return resumableIndexPath;
            }
            private set {
                resumableIndexPath = value;
            } 
        }
        FeaturedSection featuredSectionState;
        /// <summary>
        /// Does nothing when the state is unchanged, unless force is true. The old state's rows or
        /// section are removed and the new state's inserted in one BeginUpdates/EndUpdates batch,
        /// so the counts the data source reports must already match the new state. Afterwards the
        /// table scrolls to the top.
        /// </summary>
        private void SetFeaturedSection(FeaturedSection newState, bool force = false)
        {
            if (newState != featuredSectionState || force)
            {
                var oldState = featuredSectionState;
                featuredSectionState = newState;

                userConnectionsTableView.BeginUpdates();
                // For another user's connections, only section 1 is removed, and only when the
                // table has exactly two sections; the featured block is left as it is.
                if (onBehalfOf && userConnectionsTableView.NumberOfSections() == 2)
                    userConnectionsTableView.DeleteSections(NSIndexSet.FromIndex(1), UITableViewRowAnimation.Automatic);
                else if (!onBehalfOf)
                {
                    switch (oldState)
                    {
                        case FeaturedSection.Hidden:
                            break;
                        case FeaturedSection.Invite:
                            // The invite block is made of rows inside section 0, so rows are
                            // deleted rather than the section.
                            DeleteAllRows(0);
                            break;
                        case FeaturedSection.Suggestions:
                        case FeaturedSection.PendingApproval:
                            userConnectionsTableView.DeleteSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.Automatic);
                            break;
                    }
                    switch (newState)
                    {
                        case FeaturedSection.Hidden:
                            break;
                        case FeaturedSection.Invite:
                            // Invite inserts one row at index 0 of section 0; suggestions and
                            // pending approvals insert a whole section 0.
                            userConnectionsTableView.InsertRows(new[] { NSIndexPath.FromRowSection(0, 0) }, UITableViewRowAnimation.Automatic);
                            break;
                        case FeaturedSection.Suggestions:
                        case FeaturedSection.PendingApproval:
                            userConnectionsTableView.InsertSections(NSIndexSet.FromIndex(0), UITableViewRowAnimation.Automatic);
                            break;
                    }
                }
                userConnectionsTableView.EndUpdates();
                // A 1 × 1 rectangle at (-1, -1) scrolls the table to its top-left corner.
                userConnectionsTableView.ScrollRectToVisible(new CGRect(-1, -1, 1, 1), true);
            }
        }

        /// <summary>
        /// The header cells that UpdateHeaders refreshes.
        /// </summary>
        private List<UserConnectionHeaderCell> headerRows;
        private void UpdateHeaders()
        {
            // While offline or without a logged-in user's connections, every header shows 0.
            if (Context.IsOffline || GameState.LoggedInUser == null || GameState.LoggedInUser.UserConnections == null)
            {
                foreach (var headerCell in headerRows)
                    headerCell.UpdateCell(headerCell.tableType, 0);
                return;
            }
            // Only follower and following headers receive counts; headers of any other type are
            // left unchanged.
            foreach (var header in headerRows)
            {
                switch (header.tableType)
                {
                    case UserConnectionsTableType.UserConnectionFollowers:
                        header.UpdateCell(header.tableType, GameState.LoggedInUser.UserConnections.Followers.Count);
                        break;
                    case UserConnectionsTableType.UserConnectionFollowing:
                        header.UpdateCell(header.tableType, GameState.LoggedInUser.UserConnections.Following.Count);
                        break;
                }
            }
        }

        /// <summary>
        /// Cells in rows 1 and up are removed from their superview, and only row 0 is passed to
        /// DeleteRows. Nothing is deleted from an empty section.
        /// </summary>
        private void DeleteAllRows(int section)
        {
            var indexPaths = new[] { NSIndexPath.FromRowSection(0, section) };
            var cells = new UITableViewCell[1];
            var rows = userConnectionsTableView.NumberOfRowsInSection(section);
            if (rows > 0)
            {
                for (int i = 1; i < rows; i++)
                {
                    var indexPath = NSIndexPath.FromRowSection(i, section);
                    var cell = userConnectionsTableView.CellAt(indexPath);
                    if (cell != null)
                        cell.RemoveFromSuperview();
                }
                userConnectionsTableView.DeleteRows(indexPaths, UITableViewRowAnimation.Automatic);
            }
            var cellTable = cells.Where(c => (UserConnectionCell)c != null).Select(s => (UserConnectionCell)s).ToList();
            if (cellTable.Count > 0)
                foreach (var cell in cellTable)
                    cell.RemoveEvents();
        }

        /// <summary>
        /// Each call adds another pair of handlers to the cell's buttons.
        /// </summary>
        private void HandleEvents(UserConnectionCell cell)
        {
            cell.AHumanPermissionButton.TouchUpInside += OnPermissionTouched;
            cell.ADisapproveButton.TouchUpInside += OnDisapproveTouched;
        }

        public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
        {
            tableView.DeselectRow(indexPath, true);
            // Only Find & Invite rows in sections from Featured on respond to taps, and row 0 is
            // skipped. Row n maps to inviteCells[n − 1].
            if (!FindAndInvite || indexPath.Section < Featured || indexPath.Row == 0)
                return;
            // A Facebook invite cell starts the Facebook invite flow; any other type opens a share
            // pop-over with the store URL.
            if (inviteCells[(int)indexPath.Row - 1].CellType == InviteCellType.Facebook)
            {
                facebookHandler.PrepareInvite(controller);
                facebookHandler.InviteFriends();
            }
            else
                ShareAction.PopOver(controller, Constants.APPSTOREURL, null);
        }

        async void AddUserConnectionCell(object sender)
        {
            // Finds the cell through the view tree: the sibling tagged 2, then that view's
            // superview's superview.
            var addButton = (UIButton)sender;
            var disapproveButton = (UIButton)addButton.Superview.ViewWithTag(2);
            var cell = (UserConnectionCell)disapproveButton.Superview.Superview;
            var indexPath = this.userConnectionsTableView.IndexPathForCell(cell);
            // The section decides which list the user is looked up in; a null list ends the
            // method.
            List<UserConnectionResult> resultsTable = GetResultsTable(indexPath.Section);
            if (resultsTable == null)
                return;
            var selectedUser = resultsTable.FirstOrDefault(user => user.UserId == cell.UserId);
            // Only a user whose status is None gets a follow request. Otherwise an alert is shown,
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

                    ConnectionStatusRequestResult userConnectionResult =
                        await ClientServices.RequestConnectionStatus(cell.UserId, UserConnectionStatus.Pending, false);
                    activateActivityIndicator(false);
                    if (userConnectionResult != null)
                        if (userConnectionResult.Status == RequestResultStatus.Success)
                        {
                            Context.MakeOffline(false);
                            // After success, a hidden disapprove button means the user becomes
                            // Following; otherwise Pending.
                            if (disapproveButton.Hidden)
                                selectedUser.Status = UserConnectionStatus.Following;
                            else
                                selectedUser.Status = UserConnectionStatus.Pending;
                            // On the suggestions tab, dontHighlight is set on the cell before
                            // Update is called.
                            if (tableType == UserConnectionsTableType.PotentialUserConnections)
                                cell.dontHighlight = true;
                            Update();
                        }
                }
                else
                {
                    var alertController = UIAlertController.Create("Error", "This user already requested your approval! Goto Notifications and approve.", UIAlertControllerStyle.Alert);
                    alertController.AddAction(UIAlertAction.Create("OK", UIAlertActionStyle.Default, a =>
                    {
                        navigationController.PopViewController(true);
                    }));
                    navigationController.PresentViewController(alertController, true, null);
                }
        }

        async void MoveUserConnectionCell(object sender, bool isApproving = false)
        {
            var addButton = (UIButton)sender;
            var disapproveButton = (UIButton)addButton.Superview.ViewWithTag(2);
            // Suggestion cells are reached through the add button's superview chain; others
            // through the disapprove button's.
            var cell = (UserConnectionCell)(tableType == UserConnectionsTableType.PotentialUserConnections ? addButton.Superview.Superview : disapproveButton.Superview.Superview);
            var indexPath = this.userConnectionsTableView.IndexPathForCell(cell);
            List<UserConnectionResult> resultsTable = GetResultsTable(indexPath.Section);
            if (resultsTable == null)
                return;
            var selectedUser = resultsTable.FirstOrDefault(user => user.UserId == cell.UserId);
            if (selectedUser != null)
            {
                // A pending follower becomes Following locally without a server call. Every other
                // case sends the new status to the server.
                if (selectedUser.Status == UserConnectionStatus.Pending
                    && tableType == UserConnectionsTableType.UserConnectionFollowers)
                    selectedUser.Status = UserConnectionStatus.Following;
                else
                {
                    // On the suggestions tab the new status is Pending; on every other tab it is
                    // None.
                    var newStatus = tableType == UserConnectionsTableType.PotentialUserConnections ? UserConnectionStatus.Pending : UserConnectionStatus.None;
                    UserConnectionStatus oldStatus = selectedUser.Status;
                    selectedUser.Status = newStatus;
                    ConnectionStatusRequestResult result = await ClientServices.RequestConnectionStatus(selectedUser.UserId, newStatus);
                    // The status is changed before the request and restored if the result is null
                    // or not Success. After success, a hidden disapprove button means the user
                    // becomes Following.
                    if (result == null || result.Status != RequestResultStatus.Success)
                    {
                        AppDelegate.LogError(result?.Exception);
                        selectedUser.Status = oldStatus;
                    }
                    else if (disapproveButton.Hidden)
                        selectedUser.Status = UserConnectionStatus.Following;
                }
            }

            // Only the header counts are refreshed here; Update is not called.
            UpdateHeaders();
        }

        /// <summary>
        /// Sets the user to None, on every table. The old status is restored if the server call
        /// fails.
        /// </summary>
        async void DismissUserConnectionCell(object sender, bool isDisapproving = false)
        {
            // Takes the disapprove button's superview's superview as the cell.
            var disapproveButton = (UIButton)sender;
            var cell = (UserConnectionCell)disapproveButton.Superview.Superview;
            var indexPath = this.userConnectionsTableView.IndexPathForCell(cell);
            List<UserConnectionResult> resultsTable = GetResultsTable(indexPath.Section);
            if (resultsTable == null)
                return;
            var selectedUser = resultsTable.FirstOrDefault(user => user.UserId == cell.UserId);
            if (selectedUser != null)
            {
                var newStatus = UserConnectionStatus.None;
                UserConnectionStatus oldStatus = selectedUser.Status;
                selectedUser.Status = newStatus;
                ConnectionStatusRequestResult result = await ClientServices.RequestConnectionStatus(selectedUser.UserId, newStatus);
                if (result == null || result.Status != RequestResultStatus.Success)
                {
                    selectedUser.Status = oldStatus;
                    AppDelegate.LogError(result?.Exception);
                }
            }
            // Update runs whether or not a user was found and whether or not the request
            // succeeded.
            Update();
        }

        void OnPermissionTouched(object sender, EventArgs e)
        {
            // A permission tap goes through the same path as adding a connection.
            AddUserConnectionCell(sender);
        }

        void OnDisapproveTouched(object sender, EventArgs e)
        {
            DismissUserConnectionCell(sender, true);
        }
    }
}
