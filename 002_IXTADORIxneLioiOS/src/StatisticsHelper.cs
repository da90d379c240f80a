/*
 * Builds statistics rows and their table cells. The first constructor turns a Statistics result
 * into rows and has no controller, so its header gets no buttons. The second takes ready-made rows
 * along with the user id and controller that the navigation buttons need. GetCell builds a new
 * cell on every call, choosing the layout by the content's class first and its Type second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The rows of a player's statistics and their cells: a header with the counts, the games won, drawn and lost, a divider, then one row
	/// for each event or challenge, those going on last. With a controller, the header's rating opens the rating screen.
	/// </summary>
	public class StatisticsHelper
	{
		public readonly List<CellContent> Cells;
		public readonly string Name;
		readonly string userId;
		readonly UIViewController controller;

		public StatisticsHelper (Statistics statistics, string name)
		{
			Name = name;
			// Wins 5, ties 2 and losses 1 read "5 won - 2 drawn - 1 lost".
			Cells = new List<CellContent> {
				new CellContent { Type = CellType.HeaderWithAvatar, Points = statistics.Points, Played = statistics.Played, Rating = statistics.Rating },
				new CellContent { Type = CellType.WinsTiesAndLosses, Title = statistics.Wins + " won - " + statistics.Ties + " drawn - " + statistics.Losses + " lost" },
				new CellContent { Type = CellType.Divider },
			};
			// Kind must equal "challenge" exactly to count as a challenge, and rank 3 with 120
			// points reads "Place 3 - 120 points". OrderBy on a bool puts false first and is
			// stable, so current live events move to the end in their own order. Every other row,
			// current challenges included, keeps its relative order.
			Cells.AddRange (statistics.Events.Select (e => new CellContent {
				Type = e.Kind == "challenge" ? (e.Archived ? CellType.ArchivedLiveChallenge : CellType.CurrentLiveChallenge) : (e.Archived ? CellType.ArchivedLiveEvent : CellType.CurrentLiveEvent),
				Title = e.Name, Text = "Place " + e.Rank + " - " + e.Points + " points", Id = e.Id
			}).OrderBy (c => c.Type == CellType.CurrentLiveEvent));
		}

		/// <summary>
		/// Keeps the rows as given; userId and controller are used by the navigation pushes.
		/// </summary>
		public StatisticsHelper (UITableView tableView, List<CellContent> cells, string userId, UIViewController controller)
		{
			Cells = cells;
			this.userId = userId;
			this.controller = controller;
		}

		public UITableViewCell GetCell (UITableView tableView, CellContent content, string name, UIImage avatar)
		{
			// Checked before Type, so such content always becomes the followers and following
			// counts cell. A 375-point table splits into two halves of 187.5 points, and the
			// screens open with 0 for followers and 1 for following.
			if (content is CellContentWithActions actions) {
				var counts = new UITableViewCell (UITableViewCellStyle.Default, "Counts");
				var half = tableView.Frame.Width / 2;
				var followers = new StatsNavigationButton (new CGRect (0, 0, half, 60), StatsNavigationButton.StatsNavigationButtonLocation.Left);
				var following = new StatsNavigationButton (new CGRect (half, 0, half, 60), StatsNavigationButton.StatsNavigationButtonLocation.Right);
				followers.Initialize ("Followers", actions.Followers.ToString (), (s, e) => controller.NavigationController.PushViewController (new InspectSocialConnectionsVC (userId, actions.Title, 0), true));
				following.Initialize ("Following", actions.Following.ToString (), (s, e) => controller.NavigationController.PushViewController (new InspectSocialConnectionsVC (userId, actions.Title, 1), true));
				counts.ContentView.AddSubviews (followers, following);
				return counts;
			}
			var cell = new UITableViewCell (UITableViewCellStyle.Subtitle, content.Type.ToString ());
			if (content.Type != CellType.HeaderWithAvatar) {
				cell.TextLabel.Text = content.Title;
				cell.DetailTextLabel.Text = content.Text;
				return cell;
			}
			cell.TextLabel.Text = name;
			cell.ImageView.Image = avatar;
			// Without a controller, the header shows only the name and avatar.
			if (controller == null)
				return cell;
			// A 375-point table gives three 125-point buttons in the row at y 60, with
			// Achievements spanning all three at y 120. Only Rating and Achievements navigate.
			var width = tableView.Frame.Width / 3;
			var buttons = new[] {
				new StatsNavigationButton (new CGRect (0, 60, width, 60), StatsNavigationButton.StatsNavigationButtonLocation.Left),
				new StatsNavigationButton (new CGRect (width, 60, width, 60), StatsNavigationButton.StatsNavigationButtonLocation.Center),
				new StatsNavigationButton (new CGRect (2 * width, 60, width, 60), StatsNavigationButton.StatsNavigationButtonLocation.Right),
			};
			buttons[0].Initialize ("Points", content.Points.ToString (), null);
			buttons[1].Initialize ("Played", content.Played.ToString (), null);
			buttons[2].Initialize ("Rating", content.Rating.ToString (), (s, e) => controller.NavigationController.PushViewController (new RatingVC (userId, content.Rating, name), true));
			cell.ContentView.AddSubviews (buttons);
			var achievements = new StatsNavigationButton (new CGRect (0, 120, 3 * width, 60));
			achievements.Initialize ("Achievements", "", (s, e) => controller.NavigationController.PushViewController (new AchievementsVC { UserId = userId }, true));
			cell.ContentView.AddSubview (achievements);
			// Not awaited: the cell is returned at once, and the count fills in when the request
			// ends.
			UpdateAchievementsCount (achievements);
			return cell;
		}

		async void UpdateAchievementsCount (StatsNavigationButton button)
		{
			var result = await IXTADOR.IxneLio.Shared.Business.ClientServices.RetrieveAchievements (userId);
			// Counts only completed achievements; a null list leaves the label unchanged.
			if (result.Achievements != null)
				button.UpdateCountingLabel (result.Achievements.Count (a => a.Completed));
		}
	}
}
