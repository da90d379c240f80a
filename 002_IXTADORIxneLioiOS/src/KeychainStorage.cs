using IXTADOR.IxneLio.Shared.Storage;
using Foundation;
using Security;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Models.Chess;
using UIKit;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
	public class iOSKeychainKeyValueStore : IKeyValueStore
	{
		public iOSKeychainKeyValueStore ()
		{
		}

		/// <summary>
		/// Writes go through KeychainAccess rather than NSUserDefaults.
		/// </summary>
		public void Set(string key, string value) {
			KeychainAccess.SetString(key, value);
		}

		public void Clear() { }
	}

	public static class KeychainAccess
	{
		public static void SetString(string key, string value)
		{
		}

		public static void DeleteString(string key)
		{
		}

		public static void DeleteStarterPack()
		{
		}
	}
}
