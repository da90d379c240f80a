namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The user logged in: the account's id and the session's token, as the server calls take them.
	/// </summary>
	public class Settings
	{
		public static Settings Instance { get; } = new Settings ();

		public string UserId => LocalDataManager.UserInMemory.Id.ToString ();

		public string AccessToken => LocalDataManager.UserInMemory.SessionToken;
	}
}
