using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace IXTADOR.IxneLio.Shared.Net
{
	/// <summary>
	/// Downloads from an address of the web or, for a relative one, of the game server.
	/// </summary>
	public class HttpRequester
	{
		static readonly HttpClient http = new HttpClient ();

		public Task<byte[]> GetByteArrayFromUri (string uri) => GetByteArrayAsync (new Uri (ServerClient.Address, uri).AbsoluteUri);

		public async void GetByteArrayFromUri (string uri, Action<byte[]> onDone) => onDone (await GetByteArrayFromUri (uri));

		/// <summary>
		/// Needs no main loop to finish, so a caller on the main thread may wait for it.
		/// </summary>
		public Task<byte[]> GetByteArrayAsync (string url) => Task.Run (() => http.GetByteArrayAsync (url));
	}
}
