using IXTADOR.IxneLio.Shared.Models;

namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	/// <summary>
	/// What the server answers to a log-in: the account and the token of the session it started.
	/// </summary>
	public class LoginReply
	{
		public UserInfo User { get; set; }

		public string SessionToken { get; set; }
	}
}
