using System;
using System.Collections.Generic;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    /// <summary>
    /// Holds the name, avatar and rows for the table; row selection goes to RowSelectedAction,
    /// which may be null.
    /// </summary>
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

        public override nint RowsInSection(UITableView tableview, nint section) => cells?.Count ?? 0;

        public override UITableViewCell GetCell(UITableView tableView, NSIndexPath indexPath)
        {
            return statisticsHelper.GetCell(tableView, cells[(int)indexPath.Row], name ?? statisticsHelper.Name, profileImage);
        }

        public void UpdateName(string name)
        {
            this.name = name;
        }

		public void UpdateProfileImage(UIImage image)
        {
            this.profileImage = image;
        }

		public void UpdateCellContent(List<CellContent> cells)
        {
            // Keeps a reference to the caller's list, so items added to it later show up on the
            // next reload.
            this.cells = cells;
        }

		public override void RowSelected(UITableView tableView, NSIndexPath indexPath)
		{
			RowSelectedAction?.Invoke(tableView, indexPath);
		}

		public Action<UITableView, NSIndexPath> RowSelectedAction;
    }
}
