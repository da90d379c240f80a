/*
 * Contract for a string key-value store: read one key, write one key, or clear all keys.
 */
namespace IXTADOR.IxneLio.Shared.Storage
{
	public interface IKeyValueStore
	{
		string Get (string key);

		void Set (string key, string value);

		void Clear ();
	}
}
