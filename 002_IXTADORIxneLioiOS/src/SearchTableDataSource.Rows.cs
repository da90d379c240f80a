using System;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// One row for each player the last search found, with Add.
	/// </summary>
	public partial class SearchTableDataSource
	{
		public override nint RowsInSection (UITableView tableview, nint section)
		{
			return GameState.UserSearchResults.Users.Count;
		}

		public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
		{
			var user = GameState.UserSearchResults.Users[(int)indexPath.Row];
			var cell = new UserConnectionCell ((NSString)userSearchCellIdentifier, UserConnectionCellType.SuggestedPerson);
			cell.UpdateCell (user.UserId, user.Nickname, null, null, "", user.Status);
			HandleEvents (cell);
			return cell;
		}

		/// <summary>
		/// The row now shows the request made.
		/// </summary>
		void DismissUserConnectionCell (UserConnectionCell cell)
		{
			searchResultTableView.ReloadData ();
		}
	}

	public class SearchUsersVC : SocialConnectionSearchVC
	{
		public string AchievementShareMessage { get; set; }

		public string AchievementShareImage { get; set; }
	}
}
