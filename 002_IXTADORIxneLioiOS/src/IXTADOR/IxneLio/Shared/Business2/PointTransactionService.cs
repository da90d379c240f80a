using System.Text.Json;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.ViewModels;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>Points the server gives for what the user does, such as sharing a result.</summary>
	public class PointTransactionService
	{
		public Task Transact (string category, string action, bool notify)
		{
			return ServerClient.PostAsync<JsonElement> ("transactions", new { sessionToken = UserIdentity.Instance.SessionToken, category, action, notify });
		}
	}
}
