using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace IXTADOR.IxneLio.iOS
{
	public static class Webservices
	{
		static readonly HttpClient http = new HttpClient ();

		/// <summary>
		/// Downloads the bytes at url off the main loop and hands them on to continuation.
		/// </summary>
		public static Task DownloadImageAsync (string url, Action<Task<MemoryStream>> continuation)
		{
			return Task.Run (async () => new MemoryStream (await http.GetByteArrayAsync (url))).ContinueWith (continuation);
		}
	}
}
