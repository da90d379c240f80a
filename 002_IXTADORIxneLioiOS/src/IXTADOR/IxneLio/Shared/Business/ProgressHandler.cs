using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Net;

namespace IXTADOR.IxneLio.Shared.Business
{
	public static class ProgressHandler
	{
		/// <summary>
		/// Fetches the user's trophies from the server into the cache and returns how many there are; a failed
		/// request leaves the cache as it is.
		/// </summary>
		public static async Task<int> GetTrophysAndUpdate (CacheHandler cache)
		{
			JsonElement trophies;
			try {
				trophies = await ServerClient.GetAsync<JsonElement> ("trophies?userId=" + LocalDataManager.UserInMemory.Id);
			} catch (System.Net.Http.HttpRequestException) {
				return cache.Trophies.Count;
			}
			cache.Trophies = trophies.Deserialize<List<TrophyVO>> (new JsonSerializerOptions (JsonSerializerDefaults.Web) { IncludeFields = true, Converters = { new JsonStringEnumConverter () } });
			return cache.Trophies.Count;
		}
	}
}
