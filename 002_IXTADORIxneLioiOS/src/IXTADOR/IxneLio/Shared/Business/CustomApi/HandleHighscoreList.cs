using System.Collections.Generic;
using System.Linq;

namespace IXTADOR.IxneLio.Shared.Business.CustomApi
{
	/// <summary>
	/// Keeps the last overall highscore list from the server in memory, and gives its players ranked 1..n.
	/// </summary>
	public class HandleHighscoreList
	{
		static CacheItem<HighscoreListResult> memory;

		/// <summary>
		/// The list kept, or null while none has come.
		/// </summary>
		public CacheItem<HighscoreListResult> getItemsFromMemory () => memory;

		public List<HighscoreUser> ConvertResultCache (CacheItem<HighscoreListResult> cache)
		{
			return cache.Item.Select ((u, i) => new HighscoreUser { Rank = (i + 1).ToString (), Name = u.Name, Points = u.Points, Country = u.Country }).ToList ();
		}

		/// <summary>
		/// Keeps the list from the server as the one in memory.
		/// </summary>
		public List<HighscoreUser> ConvertResultCache (HighscoreListResult result)
		{
			memory = new CacheItem<HighscoreListResult> { Item = result };
			return ConvertResultCache (memory);
		}
	}
}
