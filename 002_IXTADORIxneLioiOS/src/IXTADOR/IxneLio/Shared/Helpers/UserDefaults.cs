using Foundation;

namespace IXTADOR.IxneLio.Shared.Helpers
{
	public static class UserDefaults
	{
		public static string GetString (string key) => NSUserDefaults.StandardUserDefaults.StringForKey (key);
	}
}
