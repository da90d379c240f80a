using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	/// <summary>
	/// Two posters built on different frameworks.
	/// </summary>
	internal class WebPoster40 : IWebPoster
	{
		public void WebPostBlob(string host, string apiKey, ApiBlob blob)
		{
		}

		public void WebPostString(string endpoint, string json, CompressionType compressionType = CompressionType.GZip)
		{
		}

		/// <summary>
		/// Defaults to GZip here.
		/// </summary>
		public void WebPostBytes(string endpoint, byte[] data, CompressionType compressionType = CompressionType.GZip)
		{
		}
	}

	internal class WebPoster45 : IWebPoster
	{
		public void WebPostBlob(string host, string apiKey, ApiBlob blob)
		{
		}

		/// <summary>
		/// Defaults to None, unlike WebPoster40 and the interface. A call through the IWebPoster
		/// interface gets GZip anyway, because optional defaults come from the static type of the
		/// reference.
		/// </summary>
		public void WebPostBytes(string endpoint, byte[] data, CompressionType compressionType = CompressionType.None)
		{
		}

		public void WebPostString(string endpoint, string json, CompressionType compressionType = CompressionType.GZip)
		{
		}
	}
}
