/*
 * Table source for the profile statistics screen. It shows an optional header section with the
 * name and picture, then one row per cell content, and forwards row taps to RowSelectedAction. The
 * name, picture and row list are set from outside and read again on every reload.
 */
using System;
using System.Collections.Generic;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class StatsDataSource : UITableViewSource
    {
        string name;
        UIImage profileImage;
        List<CellContent> cells;
        StatisticsHelper statisticsHelper;

        public StatsDataSource(StatisticsHelper statisticsHelper)
        {
            this.statisticsHelper = statisticsHelper;
            cells = statisticsHelper?.Cells;
        }

        public override nint NumberOfSections(UITableView tableView) => header ? 2 : 1;

        /// <summary>
        /// With a header, section 0 has one row and section 1 holds every cell; without one,
        /// section 0 holds the cells. A null list gives zero rows.
        /// </summary>
        public override nint RowsInSection(UITableView tableview, nint section) => header && section == 0 ? 1 : cells?.Count ?? 0;

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            if (header && indexPath.Section == 0)
            {
                var cell = new UITableViewCell(UITableViewCellStyle.Default, "Header");
                // A null name falls back to the first cell's title.
                cell.TextLabel.Text = name ?? cells[0].Title;
                // A new cell and image view are made on each call; the header cell is not
                // dequeued.
                cell.ContentView.AddSubview(new UIImageView(new CoreGraphics.CGRect(16, 8, 44, 44)) { Image = profileImage });
                return cell;
            }
            // indexPath.Row indexes cells directly in whichever section holds the rows.
            return statisticsHelper.GetCell(tableView, cells[(int)indexPath.Row], name ?? statisticsHelper.Name, profileImage);
        }

        public void UpdateName(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// A player's profile, whose rows start with the Followers and Following counts, shows the name and the picture
        /// in a section of their own, before the rows.
        /// </summary>
        bool header => cells?.Count > 0 && cells[0] is CellContentWithActions;

		public void UpdateProfileImage(UIImage image)
        {
            this.profileImage = image;
        }

		public void UpdateCellContent(List<CellContent> cells)
        {
            this.cells = cells;
        }

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			RowSelectedAction?.Invoke(tableView, indexPath);
		}

		/// <summary>
		/// While null, taps do nothing; InspectUserProfileVC assigns it.
		/// </summary>
		public Action<UITableView, NSIndexPath> RowSelectedAction;
    }
}
