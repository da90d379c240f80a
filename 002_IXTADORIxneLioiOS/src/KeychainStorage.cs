/*
 * Stores string values in the iOS keychain as generic-password items keyed by account name.
 * iOSKeychainKeyValueStore adapts the static KeychainAccess helpers to the IKeyValueStore
 * interface. Set replaces any existing item, and Get returns null whenever the query does not
 * succeed.
 */
using IXTADOR.IxneLio.Shared.Storage;
using Foundation;
using Security;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
	public class iOSKeychainKeyValueStore : IKeyValueStore
	{
		public iOSKeychainKeyValueStore ()
		{
		}

		public void Set(string key, string value) {
			KeychainAccess.SetString(key, value);
		}

		public string Get(string key) => KeychainAccess.GetString(key);

		public void Clear() { }
	}

	public static class KeychainAccess
	{
		public static void SetString(string key, string value)
		{
			// The item is removed first so that Add can succeed for a key that already exists.
			// Adding a second generic-password item with the same account is rejected as a
			// duplicate.
			SecKeyChain.Remove(new SecRecord(SecKind.GenericPassword) { Account = key });
			SecKeyChain.Add(new SecRecord(SecKind.GenericPassword) { Account = key, ValueData = NSData.FromString(value) });
		}

		public static string GetString(string key)
		{
			var record = SecKeyChain.QueryAsRecord(new SecRecord(SecKind.GenericPassword) { Account = key }, out SecStatusCode status);
			// Any status other than Success, including ItemNotFound, gives null instead of an
			// exception.
			return status == SecStatusCode.Success ? NSString.FromData(record.ValueData, NSStringEncoding.UTF8) : null;
		}

		public static void DeleteString(string key)
		{
			// Only ItemNotFound raises KeyValueNotFoundException; any other status returned by
			// Remove is ignored.
			if (SecKeyChain.Remove(new SecRecord(SecKind.GenericPassword) { Account = key }) == SecStatusCode.ItemNotFound)
				throw new KeyValueNotFoundException();
		}

		public static void DeleteStarterPack()
		{
		}
	}
}
