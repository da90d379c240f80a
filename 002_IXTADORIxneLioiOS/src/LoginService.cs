using System.Text.Json;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.ViewModels;

namespace IXTADOR.IxneLio.iOS
{
	public class LogoutResult
	{
		public bool Success;
	}

	public static class LoginService
	{
		/// <summary>
		/// Ends the session on the server and forgets the logged-in user of the local storage file.
		/// </summary>
		public static LogoutResult Logout ()
		{
			var sessionToken = LocalDataManager.UserInMemory.SessionToken;
			var reply = Task.Run (() => ServerClient.PostAsync<JsonElement> ("accounts/logout", new { sessionToken })).Result;
			LocalDataManager.DBconn.DeleteAll<LocalUser> ();
			Utility.RefreshMemoryDb ();
			UserIdentity.Instance.SetLoginValues (null, null, string.Empty);
			return new LogoutResult { Success = reply.GetProperty ("success").GetBoolean () && !LocalDataManager.isLoggedIn () };
		}
	}
}
