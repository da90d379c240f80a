using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("ScoresVC")]
	partial class ScoresVC
	{
		[Outlet]
		UIButton btnHighscores { get; set; }

		[Outlet]
		UIButton btnJoin { get; set; }

		[Outlet]
		UIButton btnStatistics { get; set; }

		[Outlet]
		NSLayoutConstraint constraintStats { get; set; }

		[Outlet]
		NSLayoutConstraint constraintTable { get; set; }

		[Outlet]
		UILabel lblJoinText { get; set; }

		[Outlet]
		UILabel lblJoinTitle { get; set; }

		[Outlet]
		UITableView tableViewHighscores { get; set; }

		[Outlet]
		UITableView tableViewStats { get; set; }

		[Outlet]
		UIView viewHighscores { get; set; }

		[Outlet]
		UIView viewJoin { get; set; }

		[Outlet]
		UIView viewStatistics { get; set; }

		void ReleaseDesignerOutlets ()
		{
			if (btnHighscores != null) {
				btnHighscores.Dispose ();
				btnHighscores = null;
			}

			if (btnJoin != null) {
				btnJoin.Dispose ();
				btnJoin = null;
			}

			if (btnStatistics != null) {
				btnStatistics.Dispose ();
				btnStatistics = null;
			}

			if (constraintStats != null) {
				constraintStats.Dispose ();
				constraintStats = null;
			}

			if (constraintTable != null) {
				constraintTable.Dispose ();
				constraintTable = null;
			}

			if (lblJoinText != null) {
				lblJoinText.Dispose ();
				lblJoinText = null;
			}

			if (lblJoinTitle != null) {
				lblJoinTitle.Dispose ();
				lblJoinTitle = null;
			}

			if (tableViewHighscores != null) {
				tableViewHighscores.Dispose ();
				tableViewHighscores = null;
			}

			if (tableViewStats != null) {
				tableViewStats.Dispose ();
				tableViewStats = null;
			}

			if (viewHighscores != null) {
				viewHighscores.Dispose ();
				viewHighscores = null;
			}

			if (viewJoin != null) {
				viewJoin.Dispose ();
				viewJoin = null;
			}

			if (viewStatistics != null) {
				viewStatistics.Dispose ();
				viewStatistics = null;
			}
		}
	}
}
