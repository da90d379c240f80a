/*
 * Sends one connection status change to the user connection service and writes the resulting
 * status to the debug log. ACCEPTED goes through AcceptRequest and every other status goes through
 * DenyRequest.
 */
using System.Diagnostics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.BellNotificationData;

namespace IXTADOR.IxneLio.iOS
{
    public static class UserConnectionHandler
    {
        public static void SetUserConnectionStatus(UserConnectionsTableType tableType, UserConnectionResult userConnection,
            UserConnectionStatus status, UserConnectionStatus previousStatus, bool onBehalfOf)
        {
            // With onBehalfOf, the signed-in user is the user and the given connection's user is
            // the connection. Otherwise that user's id is sent alone, with no connection id.
            string userId = onBehalfOf ? Settings.Instance.UserId : userConnection?.User?.id;
            string connectionId = onBehalfOf ? userConnection.User.id : null;

            var service = new IXTADOR.IxneLio.Shared.Business2.UserConnectionService(Settings.Instance.AccessToken);
            ConnectionStatusRequestResult result;
            if (status == UserConnectionStatus.ACCEPTED)
            {
				// Result blocks until the request finishes, so the logged status is the finished
				// one.
				result = service.AcceptRequest(userId, connectionId, tableType, previousStatus).Result;
            }
            else
            {
				result = service.DenyRequest(userId, connectionId, tableType, status, previousStatus).Result;
            }

            Debug.WriteLine("new user status is {0}", result.Status);
        }
    }
}
