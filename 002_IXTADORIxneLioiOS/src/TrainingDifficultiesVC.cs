/*
 * Stage must be set before the view loads, since ViewDidLoad reads it once for the title and to
 * filter Session.CurrentMission's items; the filtered list then stays fixed. The data source keeps
 * that list and the owner, and uses the owner to create and present PurchasedTrainingVC.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The training videos of one difficulty (the stage); a row opens the video.
	/// </summary>
	[Register ("TrainingDifficultiesVC")]
	public class TrainingDifficultiesVC : UIViewController
	{
		public int Stage;
		public bool IsQuickstart;

		public TrainingDifficultiesVC (IntPtr handle) : base (handle)
		{
		}

		[Outlet]
		UITableView tableView { get; set; }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();
			Title = "Difficulty " + Stage;
			tableView.Source = new DataSource (this, Session.CurrentMission.Items.Where (item => item.Difficulty == Stage).ToList ());
		}

		class DataSource : UITableViewSource
		{
			readonly UIViewController owner;
			readonly List<TrainingItemVO> items;

			public DataSource (UIViewController owner, List<TrainingItemVO> items)
			{
				this.owner = owner;
				this.items = items;
			}

			public override nint RowsInSection (UITableView tableview, nint section) => items.Count;

			public override UITableViewCell GetCell (UITableView tableView, NSIndexPath indexPath)
			{
				var cell = new UITableViewCell (UITableViewCellStyle.Subtitle, "TrainingItem");
				cell.TextLabel.Text = items[(int)indexPath.Row].Title;
				// Unlocked items show no detail. Others join currency and price with no space, so
				// "$" and 1.99 read "$1.99".
				cell.DetailTextLabel.Text = items[(int)indexPath.Row].Unlocked ? "" : items[(int)indexPath.Row].currency + items[(int)indexPath.Row].price;
				return cell;
			}

			public override void RowSelected (UITableView tableView, NSIndexPath indexPath)
			{
				var controller = owner.Storyboard.InstantiateViewController ("PurchasedTrainingVC") as PurchasedTrainingVC;
				controller.TrainingItem = items[(int)indexPath.Row];
				// Presented modally over this controller, not pushed.
				owner.PresentViewController (controller, true, null);
			}
		}
	}
}
