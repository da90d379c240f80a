/*
 * Builds the social table from userConnections and tableType. Update chooses the featured state
 * from the data, drops the header cells it tracked and reloads. The count and cell methods then
 * read Featured, which is 1 only for the Invite and Suggestions states. On Find & Invite the
 * featured part is a section of its own, placed before the search section. On Followers and
 * Following it is a row inside the only section, above the header.
 */
using System;
using System.Collections.Generic;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The rows: on Find &amp; Invite the search row and the invite rows, after the suggestions once they have come; on Followers and
	/// Following a header with the count and the players, or, while there is nobody, a row to Find &amp; Invite first.
	/// </summary>
	public partial class SocialTabDataSource
	{
		private UserConnectionsResult userConnections;

		private readonly List<InviteCellContent> inviteCells = new List<InviteCellContent>
		{
			new InviteCellContent ("Invite Facebook friends", "Images/facebook", InviteCellType.Facebook),
			new InviteCellContent ("Share the app", "Images/share", InviteCellType.ShareAction),
		};

		bool FindAndInvite => tableType == UserConnectionsTableType.PotentialUserConnections;

		int Featured => featuredSectionState == FeaturedSection.Invite || featuredSectionState == FeaturedSection.Suggestions ? 1 : 0;

		/// <summary>
		/// Shows the lists as they are now: the featured section that fits them, the rows and the header counts.
		/// </summary>
		public void Update ()
		{
			var list = GetResultsTable (FindAndInvite ? 0 : Featured);
			if (FindAndInvite)
				SetFeaturedSection (userConnections.Suggestions?.Count > 0 ? FeaturedSection.Suggestions : FeaturedSection.Hidden);
			else
				SetFeaturedSection (list != null && list.Count == 0 ? FeaturedSection.Invite : FeaturedSection.Hidden);
			// GetCell adds each header it builds, so the list is emptied before the reload
			// rebuilds them.
			headerRows.Clear ();
			userConnectionsTableView.ReloadData ();
		}

		private List<UserConnectionResult> GetResultsTable (nint section)
		{
			if (FindAndInvite)
				return featuredSectionState == FeaturedSection.Suggestions && section == 0 ? userConnections.Suggestions : null;
			return tableType == UserConnectionsTableType.UserConnectionFollowers ? userConnections.Followers : userConnections.Following;
		}

		public override nint NumberOfSections (UITableView tableView)
		{
			return FindAndInvite ? Featured + 1 : 1;
		}

		public override nint RowsInSection (UITableView tableview, nint section)
		{
			if (FindAndInvite)
				return section < Featured ? 1 + userConnections.Suggestions.Count : 1 + inviteCells.Count;
			// Four followers give 5 rows, the header plus four; no followers with the prompt shown
			// gives 2.
			return Featured + 1 + (GetResultsTable (0)?.Count ?? 0);
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			int row = (int)indexPath.Row;
			if (FindAndInvite && indexPath.Section < Featured)
				return row == 0 ? Suggestion ("Players you may know") : Person (userConnections.Suggestions[row - 1], UserConnectionCellType.Person);
			// When there are no suggestions this is section 0, and rows 1 and 2 map to inviteCells
			// 0 and 1.
			if (FindAndInvite && row == 0)
			{
				var searchCell = new UserConnectionSearchCell ((NSString)userConnectionSearchCellIdentifier);
				searchCell.SetTouchEvent ((s, e) => navigationController.TopViewController.NavigateTo (typeof (SearchUsersVC)));
				return searchCell;
			}
			if (FindAndInvite)
			{
				var inviteCell = new UserConnectionInviteCell ((NSString)userConnectionInviteCellIdentifier);
				inviteCell.UpdateCell (inviteCells[row - 1].Title, inviteCells[row - 1].IconResourceLocation);
				return inviteCell;
			}
			// Rows run in this order: the prompt when Featured is 1, then the header at row
			// Featured, then the players. With Featured 0, row 3 is player 2.
			if (row < Featured)
				return Suggestion ("Nobody yet: find players and invite friends");
			if (row == Featured)
			{
				var header = new UserConnectionHeaderCell ((NSString)userConnectionHeaderCellIdentifier) { tableType = tableType };
				headerRows.Add (header);
				UpdateHeaders ();
				return header;
			}
			return Person (GetResultsTable (0)[row - Featured - 1], UserConnectionCellType.Person);
		}

		UITableViewCell Suggestion (string text)
		{
			var cell = new UserConnectionSuggestionCell ((NSString)userConnectionSuggestionCellIdentifier);
			cell.UpdateCell (text);
			return cell;
		}

		UITableViewCell Person (UserConnectionResult user, UserConnectionCellType cellType)
		{
			var cell = new UserConnectionCell ((NSString)userConnectionCellIdentifier, cellType);
			cell.UpdateCell (user.UserId, user.Nickname, null, null, user.Private ? "Approves each follower" : "", user.Status);
			// Hidden stays true only when it was already hidden and the user is not private, so a
			// private user's button always shows.
			cell.ADisapproveButton.Hidden &= !user.Private;
			HandleEvents (cell);
			return cell;
		}
	}
}
