using IXTADOR.IxneLio.Shared.Models;
using Code = IXTADOR.IxneLio.Shared.Business.ReturnResults.LoginResult3rdParty;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>
	/// A Facebook, Twitter or Google log-in as the app sees it; Result holds its result code.
	/// </summary>
	public class LoginResult3rdParty
	{
		/// <summary>
		/// Without a token from the sign-in, the person cancelled it.
		/// </summary>
		public LoginResult3rdParty (bool success)
		{
			IsSuccessful = success;
			Result = success ? Code.LOGIN_SUCCESS : Code.FACEBOOK_CANCELED;
		}

		public LoginResult3rdParty (bool success, string externalId, string email, string profilePictureUrl) : this (success)
		{
			ExternalId = externalId;
			Email = email;
			ProfilePictureUrl = profilePictureUrl;
			if (!success)
				Result = Code.LOGIN_FAILED;
		}

		public bool IsSuccessful { get; }

		public string ExternalId { get; }

		public string Email { get; }

		public string ProfilePictureUrl { get; }

		public Code Result { get; set; }

		public UserInfo Profile { get; set; }
	}
}
