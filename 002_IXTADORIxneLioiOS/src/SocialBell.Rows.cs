using System;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    /// <summary>
    /// Row i is notifications[i]: who asks to follow, and Accept and Reject while the request waits, or the change button once dismissed.
    /// </summary>
    public partial class NotificationsTableDataSource
    {
        public override nint RowsInSection(UITableView tableview, nint section)
        {
            return notifications.Count;
        }

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            var data = notifications[(int)indexPath.Row].Data;
            var cell = new UserConnectionCell((NSString)userConnectionNotificationCellIdentifier, UserConnectionCellType.RequestFollowNotification);
            cell.UpdateCell(data.Sender.ID, data.Sender.Nickname, null, null, data.Action == SocialBellAction.Pending ? "asks to follow you" : data.Action == SocialBellAction.Approved ? "follows you" : "dismissed", UserConnectionStatus.None);
            cell.ApprovedView.Hidden = data.Action != SocialBellAction.Pending;
            cell.DismissedView.Hidden = data.Action != SocialBellAction.Dismissed;
            HandleEvents(cell);
            return cell;
        }

        /// <summary>
        /// False while the row's request is on its way: the spinner turns.
        /// </summary>
        private void SetActivePendingCell(bool active, NSIndexPath indexPath)
        {
            updating = !active;
            activateActivityIndicator(!active);
        }

        public void Pause()
        {
            updating = true;
        }
    }
}
