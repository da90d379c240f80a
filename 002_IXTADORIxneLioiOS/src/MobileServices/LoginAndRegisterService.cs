using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business;
using Foundation;

namespace IXTADOR.IxneLio.iOS.MobileServices
{
	public class LoginAndRegisterService
	{
		public LoginAndRegisterService ()
		{
		}

		/// <summary>
		/// The body is empty, so the given user id and token are not stored.
		/// </summary>
		public void SetUserToken(string userId, string token)
		{
		}

		/// <summary>
		/// The body is empty, so calling this has no effect.
		/// </summary>
		public void ClearUserToken()
		{
		}

	}

	public class UserServices
	{
		public UserServices ()
		{
		}

	}
}
