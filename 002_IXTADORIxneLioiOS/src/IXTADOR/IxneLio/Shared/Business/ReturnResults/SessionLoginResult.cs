/*
 * A session log-in outcome; an unset Result reads LOGIN_LOGIN_SUCCESS, the first member.
 */
namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	public enum LoginResult
	{
		LOGIN_LOGIN_SUCCESS,
		LOGIN_LINKED_TO_DIFFERENT_USER,
		LOGIN_FAILED,
	}

	public class SessionLoginResult
	{
		public LoginResult Result { get; set; }
	}
}
