/*
 * ShowDownloadingMessage turns the status bar indicator on, and UpdateDownloadPercentage keeps it
 * on only while bytes are still missing. Downloads share one HttpClient.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace IXTADOR.IxneLio.Shared.Business
{
	/// <summary>Downloads of pictures, with their progress in the status bar's spinner.</summary>
	public static class Network
	{
		static readonly HttpClient http = new HttpClient ();

		public static Task<byte[]> GetMediaFromWeb (string url) => http.GetByteArrayAsync (url);

		public static void ShowDownloadingMessage ()
		{
			UIKit.UIApplication.SharedApplication.NetworkActivityIndicatorVisible = true;
		}

		public static void UpdateDownloadPercentage (long received, long total)
		{
			// 50 of 100 keeps the indicator on; 100 of 100 hides it, and so does a total of zero.
			UIKit.UIApplication.SharedApplication.NetworkActivityIndicatorVisible = received < total;
		}
	}
}
