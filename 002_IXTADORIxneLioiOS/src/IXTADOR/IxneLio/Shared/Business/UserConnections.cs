using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// The app's user's connection to a player: None, Pending while the player has to approve, or Following.
	/// </summary>
	public enum UserConnectionStatus { None, Pending, Following, Pending_approval, PENDING, ACCEPTED, DENIED, REMOVED, REPORTED, LastUserConnectionStatus, NoConnectionStatus }

	public enum RequestResultStatus { Success, Exception }

	/// <summary>
	/// One player in a connections list or among the search hits, with the app's user's status to them.
	/// </summary>
	public class UserConnectionResult
	{
		public string UserId { get; set; }

		public string Nickname { get; set; }

		public UserConnectionStatus Status { get; set; }

		/// <summary>
		/// The player approves each follower.
		/// </summary>
		public bool Private { get; set; }

		[System.Text.Json.Serialization.JsonIgnore]
		public UserConnectionResult User => this;

		[System.Text.Json.Serialization.JsonIgnore]
		public string id => UserId;
	}

	/// <summary>
	/// The server's answer with the app's user's followers, following and suggestions, or with the players a search found.
	/// </summary>
	public class UserConnectionsResult
	{
		public List<UserConnectionResult> Users { get; set; }

		public List<UserConnectionResult> Followers { get; set; }

		public List<UserConnectionResult> Following { get; set; }

		public List<UserConnectionResult> Suggestions { get; set; }
	}

	public class ConnectionStatusRequestResult
	{
		public RequestResultStatus Status { get; set; }

		public Exception Exception { get; set; }

		public string ErrorText { get; set; }

		public Exception Error { get; set; }
	}

	/// <summary>
	/// The app's user's lists, kept while the app runs; Changed comes on the main thread after each pull.
	/// </summary>
	public class UserConnections : UserConnectionsResult
	{
		public event Action Changed;

		public void Activate (UserConnectionsTableType tableType)
		{
			Load (tableType);
		}

		/// <summary>
		/// Refreshes every list but the one of excludeTableType, the one shown.
		/// </summary>
		public Task Pull (object sender, object state, bool spin, bool quiet, UserConnectionsTableType excludeTableType)
		{
			return Load (Enum.GetValues<UserConnectionsTableType> ().Where (t => t != excludeTableType).ToArray ());
		}

		async Task Load (params UserConnectionsTableType[] tableTypes)
		{
			if (Context.IsOffline)
				return;
			var result = await ServerClient.GetAsync<UserConnectionsResult> ("connections?token=" + Uri.EscapeDataString (Settings.Instance.AccessToken ?? ""));
			new NSObject ().BeginInvokeOnMainThread (() => {
				if (tableTypes.Contains (UserConnectionsTableType.Followers))
					Followers = result.Followers;
				if (tableTypes.Contains (UserConnectionsTableType.Following))
					Following = result.Following;
				if (tableTypes.Contains (UserConnectionsTableType.FindAndInvite))
					Suggestions = result.Suggestions;
				Changed?.Invoke ();
			});
		}
	}
}
