using System.Linq;
using Xamarin;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// What the app keeps about the member, and the analytics it sends.
	/// </summary>
	public class Remote
	{
		public PreferenceStore Preferences { get; } = new PreferenceStore ();

		/// <summary>
		/// Sends the event to Insights under its type's name, with its properties.
		/// </summary>
		public void Track (object trackEvent)
		{
			Insights.Track (trackEvent.GetType ().Name, trackEvent.GetType ().GetProperties ().ToDictionary (p => p.Name, p => p.GetValue (trackEvent)?.ToString ()));
		}

		public class PreferenceStore
		{
			/// <summary>
			/// "loggedin" and "username" follow the log-in kept on this device.
			/// </summary>
			public string ReadValue (string key)
			{
				switch (key) {
				case "loggedin":
					return LocalDataManager.isLoggedIn () ? "true" : "false";
				case "username":
					return LocalDataManager.UserInMemory.Username;
				}
				return Foundation.NSUserDefaults.StandardUserDefaults.StringForKey (key);
			}
		}
	}
}
