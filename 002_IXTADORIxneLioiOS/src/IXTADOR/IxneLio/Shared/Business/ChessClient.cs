using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Business.VO;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>
	/// The texts of the app (the LKEY_ keys) and the profile in use.
	/// </summary>
	public class ChessClient
	{
		public static ChessClient Instance { get; } = new ChessClient ();

		public static string Get (string key) => BusinessInformation.GetTranslationByLanguage (key);

		public Profile ActiveProfile { get; } = new Profile ();

		public class Profile
		{
			public ProfileInfo info { get; } = new ProfileInfo ();
		}

		public class ProfileInfo
		{
			/// <summary>
			/// Registered while a user is signed in, else unregistered.
			/// </summary>
			public string status => (LocalDataManager.isLoggedIn () ? UserSimpleMode.registered : UserSimpleMode.unregistered).ToString ();
		}
	}
}
