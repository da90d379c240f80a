using System.Collections.Generic;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business
{
	public static class ProgressHandler
	{
		/// <summary>
		/// Fetches the user's trophies from the server into the cache and returns how many there are.
		/// </summary>
		public static async Task<int> GetTrophysAndUpdate (CacheHandler cache)
		{
			cache.Trophies = await ServerClient.GetAsync<List<TrophyVO>> ("trophies?userId=" + LocalDataManager.UserInMemory.Id);
			return cache.Trophies.Count;
		}
	}
}
