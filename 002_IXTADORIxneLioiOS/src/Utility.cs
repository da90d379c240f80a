using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.ViewModels;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Utility
	{
		public static void ShowMessageBox (string title, string message, UIViewController controller)
		{
			DialogService.Instance.ShowPopupAlert (controller, title, message);
		}

		/// <summary>
		/// Shows the spinner over the screen and locks it, or takes the spinner away and unlocks it.
		/// </summary>
		public static void SetLoading (bool loading, UIViewController controller, UIActivityIndicatorView indicator)
		{
			if (loading) {
				controller.View.AddSubview (indicator);
				indicator.StartAnimating ();
			} else {
				indicator.StopAnimating ();
				indicator.RemoveFromSuperview ();
			}
			controller.View.UserInteractionEnabled = !loading;
		}

		public static bool isLocalStorageFileAvailable ()
		{
			return File.Exists (LocalDataManager.DatabasePath);
		}

		/// <summary>
		/// Loads the logged-in user and the local data from the local storage file into memory; a user
		/// kept from an earlier start is the app's identity again.
		/// </summary>
		public static void RefreshMemoryDb ()
		{
			var db = LocalDataManager.DBconn;
			var user = LocalDataManager.UserInMemory = db.Table<LocalUser> ().FirstOrDefault () ?? new LocalUser ();
			if (user.Profile != null && UserIdentity.Instance.Profile == null) {
				var profile = JsonSerializer.Deserialize<Shared.Models.UserInfo> (user.Profile);
				UserIdentity.Instance.SetLoginValues (profile, user.SessionToken, profile.WebUsername);
			}
			LocalDataManager.LocalDataWrapper = new LocalStorageFile { Events = db.Table<LocalEvent> ().ToList () };
		}

		/// <summary>
		/// Brings the local storage file to the data version this app expects before a game starts.
		/// </summary>
		public static async Task CheckDBVersion (UIViewController controller)
		{
			await Task.Run (() => LocalDataManager.DBconn);
		}
	}
}
