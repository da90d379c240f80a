using System.Collections.Generic;
using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared.Business
{
	public class LoggedInUser
	{
		public string UserId { get; set; }

		/// <summary>
		/// Null until the lists have come from the server.
		/// </summary>
		public UserConnections UserConnections { get; set; }
	}

	public class NotificationCounts
	{
		public int NewNotifications => BellNotificationHandler.Instance.BadgeCount;
	}

	/// <summary>
	/// What the app knows while it runs: the user logged in, their lists, the last search and the bell's count.
	/// </summary>
	public static class GameState
	{
		public static UserConnections UserConnections { get; } = new UserConnections ();

		public static UserConnectionsResult UserSearchResults { get; set; } = new UserConnectionsResult { Users = new List<UserConnectionResult> () };

		public static bool IsWaitingConnection {
			get { return IxneLioController.IsWaitingConnection; }
			set { IxneLioController.IsWaitingConnection = value; }
		}

		public static NotificationCounts NotificationCounts { get; } = new NotificationCounts ();

		public static LoggedInUser LoggedInUser => LocalDataManager.isLoggedIn () ? new LoggedInUser { UserId = Settings.Instance.UserId, UserConnections = UserConnections.Followers != null ? UserConnections : null } : null;

		/// <summary>
		/// No game keeps parameters here yet.
		/// </summary>
		public static void EmptyGameParameters ()
		{
		}
	}
}
