/*
 * HTTP helper for the game server. Every call resolves a relative path against Address and
 * exchanges JSON through one static HttpClient. The serializer uses web defaults, so names are
 * camelCase and matching is case-insensitive, and enums are written as their names. Any failing
 * status ends in an exception rather than a null result.
 */
using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Threading.Tasks;
using Foundation;

namespace IXTADOR.IxneLio.Shared.Net
{
	/// <summary>
	/// Calls the game server at the address of the app's ServerAddress setting (Info.plist).
	/// </summary>
	public static class ServerClient
	{
		/// <summary>
		/// One client for the app's lifetime, shared by every call in this class.
		/// </summary>
		static readonly HttpClient http = new HttpClient ();
		/// <summary>
		/// JsonStringEnumConverter lets enums such as SubscriptionType be read and written by name.
		/// </summary>
		static readonly JsonSerializerOptions json = new JsonSerializerOptions (JsonSerializerDefaults.Web) { Converters = { new JsonStringEnumConverter () } };

		/// <summary>
		/// Read from the bundle on every access. With Uri(base, relative), a base path without a
		/// trailing slash loses its last segment: base path /api plus games resolves to /games.
		/// </summary>
		public static Uri Address => new Uri (NSBundle.MainBundle.ObjectForInfoDictionary ("ServerAddress").ToString ());

		public static async Task<T> GetAsync<T> (string path)
		{
			// GetFromJsonAsync throws HttpRequestException on a non-success status.
			return await http.GetFromJsonAsync<T> (new Uri (Address, path), json);
		}

		public static Task<byte[]> GetBytesAsync (string path) => http.GetByteArrayAsync (new Uri (Address, path));

		public static async Task<T> PostAsync<T> (string path, object body)
		{
			var response = await http.PostAsJsonAsync (new Uri (Address, path), body, json);
			// Throws before the body is read, so an error response never reaches deserialization.
			response.EnsureSuccessStatusCode ();
			return await response.Content.ReadFromJsonAsync<T> (json);
		}
	}
}
