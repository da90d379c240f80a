/*
 * Static wrappers over NSUserDefaults.StandardUserDefaults, so callers read and write preferences
 * by key without using Foundation types. Setters take the value first and the key second.
 * ToRadians converts degrees to radians.
 */
using Foundation;

namespace IXTADOR.IxneLio.Shared
{
	public static class Helpers
	{
		public static class UserDefaults
		{
			/// <summary>
			/// Key under which a profile id is stored.
			/// </summary>
			public const string PROFILE_ID = "ProfileId";

			public static string GetString (string key) => NSUserDefaults.StandardUserDefaults.StringForKey (key);

			public static bool GetBool (string key) => NSUserDefaults.StandardUserDefaults.BoolForKey (key);

			/// <summary>
			/// IntForKey returns nint, and the cast narrows it to int.
			/// </summary>
			public static int GetInt (string key) => (int)NSUserDefaults.StandardUserDefaults.IntForKey (key);

			public static void SetBool (bool value, string key) => NSUserDefaults.StandardUserDefaults.SetBool (value, key);

			public static void SetInt (int value, string key) => NSUserDefaults.StandardUserDefaults.SetInt (value, key);

			/// <summary>
			/// Succeeds whenever StringForKey returns a non-null string, and hands that string back
			/// through value.
			/// </summary>
			public static bool TryGetString (string key, out string value)
			{
				value = GetString (key);
				return value != null;
			}

			public static void Set (string value, string key) => NSUserDefaults.StandardUserDefaults.SetString (value, key);

			/// <summary>
			/// Stores the same way as SetInt. The overload is chosen by the value's type.
			/// </summary>
			public static void Set (int value, string key) => NSUserDefaults.StandardUserDefaults.SetInt (value, key);

			public static void Remove (string key) => NSUserDefaults.StandardUserDefaults.RemoveObject (key);
		}

		/// <summary>
		/// Multiply degrees by this factor: 90 * ToRadians ≈ 1.5708.
		/// </summary>
		public const float ToRadians = (float)System.Math.PI / 180f;
	}
}
