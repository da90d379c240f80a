/*
 * HTTP sending over one shared HttpClient with a 30-second timeout. Posts block until the reply
 * arrives. A non-success status becomes WebPostFailed, while network errors and timeouts propagate
 * as HttpClient throws them. WebPoster40 forwards every call to a WebPoster45.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xamarin.InsightsCore.Json;
using Xamarin.InsightsCore.Resources;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore
{
	internal class WebPoster40 : IWebPoster
	{
		private readonly WebPoster45 poster = new WebPoster45();

		public void WebPostBlob(string host, string apiKey, ApiBlob blob)
		{
			poster.WebPostBlob(host, apiKey, blob);
		}

		public void WebPostString(string endpoint, string json, CompressionType compressionType = CompressionType.GZip)
		{
			poster.WebPostString(endpoint, json, compressionType);
		}

		public void WebPostBytes(string endpoint, byte[] data, CompressionType compressionType = CompressionType.GZip)
		{
			poster.WebPostBytes(endpoint, data, compressionType);
		}

		public IDictionary<string, string> TestPing(string host)
		{
			return poster.TestPing(host);
		}
	}

	internal class WebPoster45 : IWebPoster
	{
		private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		public void WebPostBlob(string host, string apiKey, ApiBlob blob)
		{
			WebPostString(Api.Url(host, blob.Endpoint, apiKey), blob.DataString);
		}

		/// <summary>
		/// Called directly on WebPoster45, the default is no compression; through IWebPoster or
		/// WebPoster40 it is GZip.
		/// </summary>
		public void WebPostBytes(string endpoint, byte[] data, CompressionType compressionType = CompressionType.None)
		{
			var body = new MemoryStream();
			IOWriter.WriteByteArrayToStream(body, data, compressionType);
			// MemoryStream.ToArray still works even if disposing the compressing stream closed
			// body.
			var content = new ByteArrayContent(body.ToArray());
			content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
			// This is the same test IOWriter makes, so the gzip header is set exactly when the
			// body really was compressed.
			if (compressionType == CompressionType.GZip && CompressionHandler.IsSupported)
				content.Headers.ContentEncoding.Add("gzip");
			using (var response = client.PostAsync(endpoint, content).GetAwaiter().GetResult())
			{
				// The exception message is the status code followed by the body, for example "500
				// oops".
				if (!response.IsSuccessStatusCode)
					throw new WebPostFailed((int)response.StatusCode + " " + response.Content.ReadAsStringAsync().GetAwaiter().GetResult());
			}
		}

		public void WebPostString(string endpoint, string json, CompressionType compressionType = CompressionType.GZip)
		{
			WebPostBytes(endpoint, Encoding.UTF8.GetBytes(json), compressionType);
		}

		/// <summary>
		/// The reply's headers, or none when the service did not answer with success.
		/// </summary>
		public IDictionary<string, string> TestPing(string host)
		{
			// The ping carries no api key.
			using (var response = client.GetAsync(Api.Url(host, Api.Ping, null)).GetAwaiter().GetResult())
			{
				if (!response.IsSuccessStatusCode)
					return new Dictionary<string, string>();
				// Only response headers are copied, not content headers; a header with several
				// values is joined with commas, so "a" and "b" give "a,b".
				return response.Headers.ToDictionary(h => h.Key, h => string.Join(",", h.Value));
			}
		}
	}
}
