using UIKit;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// A row of the completed list opens its achievement's page.
	/// </summary>
	public class AchievementsTableDelegate : UITableViewDelegate
	{
		readonly UIViewController controller;

		public AchievementsTableDelegate (UIViewController controller)
		{
			this.controller = controller;
		}

		public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
		{
			controller.NavigateTo (typeof (AchievementVC), true, null, ((AchievementsTableDataSource)tableView.DataSource).AchievementAt (indexPath));
			tableView.DeselectRow (indexPath, true);
		}
	}
}
