namespace IXTADOR.IxneLio.Shared.Business.ReturnResults
{
	public enum LoginResult3rdParty
	{
		LOGIN_SUCCESS,
		ENTER_NONEXISTANT_USERNAME,
		FACEBOOK_ANONYMOUS_USER_REGISTERED,
		FACEBOOK_CANCELED,
		LOGIN_FAILED,
	}

	/// <summary>
	/// The server's answer to a Facebook, Twitter or Google token; a new account is made for an unknown one.
	/// </summary>
	public class ThirdPartyLoginResult : LoginReply
	{
		public LoginResult3rdParty Result { get; set; }

		public string ExternalId { get; set; }

		public string Email { get; set; }

		public string ProfilePictureUrl { get; set; }

		public bool IsSuccessful => Result != LoginResult3rdParty.LOGIN_FAILED && Result != LoginResult3rdParty.FACEBOOK_CANCELED;
	}
}
