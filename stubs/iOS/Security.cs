// Stand-in for the iOS keychain (Security): generic passwords by account, kept in a file in the app's data folder.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using Foundation;
using IOSHost;

namespace Security
{
	public enum SecKind
	{
		GenericPassword,
	}

	public enum SecStatusCode
	{
		Success = 0,
		DuplicateItem = -25299,
		ItemNotFound = -25300,
	}

	public class SecRecord : NSObject
	{
		/// <summary>
		/// The kind is ignored; every record is treated as a generic password.
		/// </summary>
		public SecRecord (SecKind kind)
		{
		}

		public string Account { get; set; }

		public NSData ValueData { get; set; }
	}

	public static class SecKeyChain
	{
		static string File => Path.Combine (AppContainer.Library, "keychain.json");

		/// <summary>
		/// Items are kept as plain JSON text in the app's Library folder, not in the encrypted
		/// keychain.
		/// </summary>
		static Dictionary<string, string> Load () => System.IO.File.Exists (File) ? JsonSerializer.Deserialize<Dictionary<string, string>> (System.IO.File.ReadAllText (File)) : new Dictionary<string, string> ();

		static void Save (Dictionary<string, string> items) => System.IO.File.WriteAllText (File, JsonSerializer.Serialize (items));

		public static SecStatusCode Add (SecRecord record)
		{
			var items = Load ();
			if (items.ContainsKey (record.Account))
				return SecStatusCode.DuplicateItem;
			items[record.Account] = NSString.FromData (record.ValueData, NSStringEncoding.UTF8);
			Save (items);
			return SecStatusCode.Success;
		}

		public static SecRecord QueryAsRecord (SecRecord query, out SecStatusCode result)
		{
			var found = Load ().TryGetValue (query.Account, out var value);
			result = found ? SecStatusCode.Success : SecStatusCode.ItemNotFound;
			return found ? new SecRecord (SecKind.GenericPassword) { Account = query.Account, ValueData = NSData.FromString (value) } : null;
		}

		public static SecStatusCode Remove (SecRecord record)
		{
			var items = Load ();
			if (!items.Remove (record.Account))
				return SecStatusCode.ItemNotFound;
			Save (items);
			return SecStatusCode.Success;
		}
	}
}
