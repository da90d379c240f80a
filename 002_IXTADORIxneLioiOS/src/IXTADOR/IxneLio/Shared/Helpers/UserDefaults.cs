using Foundation;

namespace IXTADOR.IxneLio.Shared
{
	public static class Helpers
	{
		public static class UserDefaults
		{
			public static string GetString (string key) => NSUserDefaults.StandardUserDefaults.StringForKey (key);

			public static void Set (string value, string key) => NSUserDefaults.StandardUserDefaults.SetString (value, key);

			public static void Set (int value, string key) => NSUserDefaults.StandardUserDefaults.SetInt (value, key);

			public static void Remove (string key) => NSUserDefaults.StandardUserDefaults.RemoveObject (key);
		}

		public const float ToRadians = (float)System.Math.PI / 180f;
	}
}
