using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Foundation;
using IXTADOR.IxneLio.Shared.Models;
using IXTADOR.IxneLio.Shared.Net;
using IXTADOR.IxneLio.Shared.ViewModels;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The profiles and the device's push registration, and the registration form's values.
	/// </summary>
	public partial class Model
	{
		static List<Country> countries;

		public bool PendingRegisterFacebook { get; set; }

		public ProfileManager CurrentProfileManager { get; } = new ProfileManager ();

		public ProfileManager Local => CurrentProfileManager;

		public Task MakeProfileCurrent (string nickname) => CurrentProfileManager.MakeProfileCurrent (nickname);

		/// <summary>
		/// The Facebook log-in has made the account on the server, so the sign-up is no longer pending.
		/// </summary>
		public Task FacebookSignUp ()
		{
			PendingRegisterFacebook = UserIdentity.Instance.Profile == null;
			return Task.CompletedTask;
		}

		/// <summary>
		/// Asks for a push token again; it reaches the app delegate.
		/// </summary>
		public Task EstablishPush ()
		{
			UIApplication.SharedApplication.RegisterForRemoteNotifications ();
			return Task.CompletedTask;
		}

		/// <summary>
		/// Push messages to this device go to the profile in use.
		/// </summary>
		public Task RegisterDevice () => ServerClient.PostAsync<JsonElement> ("devices", new { deviceId = SharedService.Storage.AppRegistrationId, nickname = CurrentProfileManager.CurrentIdentity.Nickname, registered = true });

		public Task UnregisterDevice () => ServerClient.PostAsync<JsonElement> ("devices", new { deviceId = SharedService.Storage.AppRegistrationId, registered = false });

		public List<Country> Countries => countries ?? (countries = JsonSerializer.Deserialize<List<Country>> (File.ReadAllText (NSBundle.MainBundle.PathForResource ("Countries", "json"))));

		public Country Country { get; set; }

		/// <summary>
		/// "Man" or "Vrouw".
		/// </summary>
		public string Gender { get; set; }

		/// <summary>
		/// 1 to 12; 0 while none is chosen.
		/// </summary>
		public int BirthMonth { get; set; }

		public int RegistrationCo { get; set; }

		public string Username { get; set; }

		public string Password {
			get { return GetPasswordFromPreferences (); }
			set { NSUserDefaults.StandardUserDefaults.SetString (value, "Password"); }
		}

		public string GetPasswordFromPreferences () => NSUserDefaults.StandardUserDefaults.StringForKey ("Password");

		public bool ValidateLastSync { get; set; }

		public bool ProfileValidated { get; set; }

		public bool LoggedIn { get; set; }

		public bool Tooltip { get; set; }
	}
}
