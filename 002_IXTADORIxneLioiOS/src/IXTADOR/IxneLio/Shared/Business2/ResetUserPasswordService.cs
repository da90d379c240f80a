using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business2
{
	public class ResetUserPasswordService
	{
		/// <summary>
		/// Asks the server to mail a link for a new password to the account with this username or e-mail.
		/// </summary>
		public Task<ResetUserPasswordResult> GetResultAsync (string usernameOrEmail, string culture)
		{
			return ServerClient.PostAsync<ResetUserPasswordResult> ("accounts/resetpassword", new { usernameOrEmail, culture });
		}
	}
}
