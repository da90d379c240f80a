namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Paths of the game server's web pages.
	/// </summary>
	public static class SettingsWebRequestPath
	{
		public const string UserProfilePic = "profile";
	}
}
