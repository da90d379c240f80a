/*
 * Adds a log-in outcome code to LoginReply; left unset, it reads Logged_in.
 */
namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	public enum LoginResultCode
	{
		Logged_in,
		Wrong_password,
		Unknown_user,
	}

	public class UserLoginResult : LoginReply
	{
		public LoginResultCode Result { get; set; }
	}
}
