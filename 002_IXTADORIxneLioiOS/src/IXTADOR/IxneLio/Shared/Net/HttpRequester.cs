using System.Net.Http;
using System.Threading.Tasks;

namespace IXTADOR.IxneLio.Shared.Net
{
	public class HttpRequester
	{
		static readonly HttpClient http = new HttpClient ();

		/// <summary>
		/// Needs no main loop to finish, so a caller on the main thread may wait for it.
		/// </summary>
		public Task<byte[]> GetByteArrayAsync (string url) => Task.Run (() => http.GetByteArrayAsync (url));
	}
}
