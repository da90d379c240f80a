/*
 * An IKeyValueStore backed by NSUserDefaults.StandardUserDefaults; SharedService builds AppStorage
 * on it.
 */
using IXTADOR.IxneLio.Shared.Storage;
using Foundation;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared;

namespace IXTADOR.IxneLio.iOS
{
	public class iOSUserDefaultsKeyValueStore : IKeyValueStore
	{
		NSUserDefaults defaults;

		public iOSUserDefaultsKeyValueStore ()
		{
			defaults = NSUserDefaults.StandardUserDefaults;
		}

		public void Set(string key, string value) {
			// SetString takes the value first and the key second; Synchronize writes the change
			// out immediately.
			defaults.SetString(value, key);
			defaults.Synchronize();
		}

		/// <summary>
		/// StringForKey returns null for a key that was never set.
		/// </summary>
		public string Get(string key) => defaults.StringForKey(key);

		public void Clear() { }
	}
}
