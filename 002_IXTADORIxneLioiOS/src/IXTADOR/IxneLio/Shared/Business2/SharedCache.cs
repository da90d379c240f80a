/*
 * Keeps lists in a static dictionary by key; a key is stored once unless overwrite is true.
 */
using System.Collections.Generic;

namespace IXTADOR.IxneLio.Shared.Business2
{
	/// <summary>Lists kept in memory by key until removed.</summary>
	public static class SharedCache
	{
		public const string ChessBackgroundKey = "ChessBackgrounds";

		static readonly Dictionary<string, object> items = new Dictionary<string, object>();

		public static void CacheItems<T>(string key, IEnumerable<T> values, bool overwrite)
		{
			// Without overwrite, an existing key keeps its first list. The sequence itself is
			// stored, so a lazy query runs again each time it is enumerated.
			if (overwrite || !items.ContainsKey(key))
				items[key] = values;
		}

		public static void RemoveCache(string key) => items.Remove(key);
	}
}
