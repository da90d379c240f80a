using System.Collections.Generic;
using System.Linq;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business2;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The base rows of a player's profile: the Followers and Following counts, the game lists and, on another player's
	/// profile, Start or Stop following.
	/// </summary>
	public static class StatisticsJson
	{
		public class CellContext
		{
			readonly string userId;
			readonly UIViewController controller;

			public CellContext (string userId, UIViewController controller)
			{
				this.userId = userId;
				this.controller = controller;
			}

			public bool Own => userId == Settings.Instance.UserId;

			/// <summary>
			/// Fills the name, the counts, the connection row and a block from the player's lists, then reloads the screen's table.
			/// </summary>
			public async void Load (CellContentWithActions counts, CellContent connection)
			{
				var service = new GameStatsService (Settings.Instance.AccessToken);
				var followers = await service.GetFollowers (userId);
				var following = await service.GetFollowing (userId);
				counts.Title = counts.Title ?? followers.Name;
				counts.Followers = followers.Items?.Count ?? 0;
				counts.Following = following.Items?.Count ?? 0;
				if (connection != null && followers.Items?.Any (u => u.UserId == Settings.Instance.UserId) == true) {
					connection.Title = "Stop following";
					connection.Key = BulkOptionMenuItem.SELECT_STOP_FOLLOWING;
				}
				if (followers.Blocked)
					(controller as InspectUserProfileVC)?.Blocked ();
				foreach (var table in controller.View.Subviews.OfType<UITableView> ())
					table.ReloadData ();
			}
		}

		public static List<CellContent> GenerateList (string name, CellContext context)
		{
			var counts = new CellContentWithActions { Type = CellType.PointsAndPlayed, Title = name };
			var list = new List<CellContent> {
				counts,
				new CellContent { Type = CellType.Activity, Title = "View games", Key = StandardMenuItem.SELECT_VIEW_GAMES },
				new CellContent { Type = CellType.Activity, Title = "View CPX games", Key = StandardMenuItem.SELECT_VIEW_CPX_GAMES },
			};
			var connection = context.Own ? null : new CellContent { Type = CellType.Activity, Title = "Start following", Key = BulkOptionMenuItem.SELECT_START_FOLLOWING, Bulk = true };
			if (connection != null)
				list.Add (connection);
			context.Load (counts, connection);
			return list;
		}
	}
}
