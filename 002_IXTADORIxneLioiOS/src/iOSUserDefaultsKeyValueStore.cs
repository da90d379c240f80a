using IXTADOR.IxneLio.Shared.Storage;
using Foundation;
using Security;
using IXTADOR.IxneLio.Shared.Games;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Models.Draughts;
using IXTADOR.IxneLio.Shared.Requests;
using IXTADOR.IxneLio.Shared.Services;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Model;

namespace IXTADOR.IxneLio.iOS
{
	public class iOSUserDefaultsKeyValueStore : IKeyValueStore
	{
		NSUserDefaults defaults;

		public iOSUserDefaultsKeyValueStore ()
		{
			defaults = NSUserDefaults.StandardUserDefaults;
		}

		/// <summary>
		/// Synchronize runs after every write, so each value is flushed at once.
		/// </summary>
		public void Set(string key, string value) {
			defaults.SetString(value, key);
			defaults.Synchronize();
		}

		public void Clear() { }
	}
}
