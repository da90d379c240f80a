using IXTADOR.IxneLio.iOS;

namespace IXTADOR.IxneLio.Shared
{
	/// <summary>
	/// The session of the user logged in on this device, as the key storage keeps it.
	/// </summary>
	public class Settings
	{
		public static Settings Instance { get; } = new Settings ();

		public string AccessToken => KeyStorage.User.Authentication.Token;

		public string UserId => KeyStorage.User.UserId;
	}
}
