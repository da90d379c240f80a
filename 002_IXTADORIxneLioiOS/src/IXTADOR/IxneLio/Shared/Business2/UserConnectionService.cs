/*
 * Posts connection changes to two paths. "connections/status" sets the status of a connection in a
 * given table, and "connections/block" blocks or unblocks a user. Every request goes through Post,
 * which turns any exception into a result instead of throwing.
 */
using System;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>
	/// Changes the app's user's connection to a player (follow or friend) and blocks or unblocks a player.
	/// The requests run off the main loop, so a caller may wait for them there.
	/// </summary>
	public class UserConnectionService
	{
		readonly string accessToken;

		public UserConnectionService (string accessToken)
		{
			this.accessToken = accessToken;
		}

		public Task<ConnectionStatusRequestResult> AcceptRequest (string userId, string connectionId, UserConnectionsTableType tableType, UserConnectionStatus previousStatus)
		{
			// The server receives connectionId under the name userId, together with the table's
			// name and ACCEPTED, both as text.
			return Post ("connections/status", new { token = accessToken, userId = connectionId, table = tableType.ToString (), status = UserConnectionStatus.ACCEPTED.ToString () });
		}

		public Task<ConnectionStatusRequestResult> DenyRequest (string userId, string connectionId, UserConnectionsTableType tableType, UserConnectionStatus status, UserConnectionStatus previousStatus)
		{
			// The status goes out as its enum name, so the caller decides which status is set.
			return Post ("connections/status", new { token = accessToken, userId = connectionId, table = tableType.ToString (), status = status.ToString () });
		}

		public Task<ConnectionStatusRequestResult> DenyUser (string userId, UserConnectionStatus status)
		{
			// block = true blocks the user; AcceptUser sends false to lift the block.
			return Post ("connections/block", new { token = accessToken, userId, block = true });
		}

		public Task<ConnectionStatusRequestResult> AcceptUser (string userId)
		{
			return Post ("connections/block", new { token = accessToken, userId, block = false });
		}

		static Task<ConnectionStatusRequestResult> Post (string path, object body)
		{
			return Task.Run (async () => {
				try {
					return await ServerClient.PostAsync<ConnectionStatusRequestResult> (path, body);
				} catch (Exception e) {
					return new ConnectionStatusRequestResult { Status = RequestResultStatus.Exception, Error = e };
				}
			});
		}
	}
}
