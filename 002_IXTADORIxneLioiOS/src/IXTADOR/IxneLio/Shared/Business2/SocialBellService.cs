/*
 * Calls the server's bell paths with the user's access token. Notifications and their unread count
 * come by GET, with the token in the query. Accept, dismiss and change answers for a target id are
 * posted. The token is escaped once when the service is built, and Answer unescapes it so the POST
 * body carries the raw token.
 */
using System;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.BellNotificationData;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>
	/// The bell calls of the game server: the notifications, their unread count and the answers to follow requests.
	/// </summary>
	public class SocialBellService
	{
		readonly string accessToken;

		/// <summary>
		/// Uses the access token stored in Settings at the time the service is built.
		/// </summary>
		public SocialBellService () : this (Settings.Instance.AccessToken)
		{
		}

		public SocialBellService (string accessToken)
		{
			// A null token becomes an empty string, so the query ends in "token=" with nothing
			// after it.
			this.accessToken = Uri.EscapeDataString (accessToken ?? "");
		}

		public Task<NotificationResult> GetNotifications () => ServerClient.GetAsync<NotificationResult> ("bell?token=" + accessToken);

		public Task<BellCount> GetCount () => ServerClient.GetAsync<BellCount> ("bell/count?token=" + accessToken);

		public Task<SocialBellNotification> Accept (string targetId) => Answer ("accept", targetId);

		public Task<SocialBellNotification> DismissRequest (string targetId) => Answer ("dismiss", targetId);

		public Task<SocialBellNotification> ChangeDismissedStatus (string targetId) => Answer ("change", targetId);

		/// <summary>
		/// The answer word picks the path: "bell/accept", "bell/dismiss" or "bell/change".
		/// </summary>
		Task<SocialBellNotification> Answer (string answer, string targetId) => ServerClient.PostAsync<SocialBellNotification> ("bell/" + answer, new { token = Uri.UnescapeDataString (accessToken), targetId });
	}
}
