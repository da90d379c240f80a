/*
 * Reloads a single row in place, with no animation.
 */
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class UITableViewExtensions
	{
		public static void LoadCell (this UITableView tableView, NSIndexPath indexPath) => tableView.ReloadRows (new[] { indexPath }, UITableViewRowAnimation.None);
	}
}
