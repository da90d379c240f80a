namespace IXTADOR.IxneLio.iOS
{
	public class LogoutResult
	{
		public bool Success;
	}

	public static class LoginService
	{
		/// <summary>
		/// Forgets the logged-in user of the local storage file.
		/// </summary>
		public static LogoutResult Logout ()
		{
			LocalDataManager.DBconn.DeleteAll<LocalUser> ();
			Utility.RefreshMemoryDb ();
			return new LogoutResult { Success = !LocalDataManager.isLoggedIn () };
		}
	}
}
