using System;

namespace IXTADOR.IxneLio.Shared.Storage
{
	/// <summary>
	/// App-wide values kept in the platform's key-value store.
	/// </summary>
	public class AppStorage
	{
		readonly IKeyValueStore store;

		public AppStorage (IKeyValueStore store)
		{
			this.store = store;
		}

		/// <summary>
		/// The id of this installation, made on first use.
		/// </summary>
		public string AppRegistrationId {
			get {
				var id = store.Get ("AppRegistrationId");
				if (id == null) {
					id = Guid.NewGuid ().ToString ();
					store.Set ("AppRegistrationId", id);
				}
				return id;
			}
		}
	}
}
