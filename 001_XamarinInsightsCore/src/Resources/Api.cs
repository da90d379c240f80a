/*
 * Endpoint names of the service and the URL builder that joins them to the host.
 */
namespace Xamarin.InsightsCore.Resources
{
	internal static class Api
	{
		public const string Collected = "collected";
		public const string Crash = "crash";
		public const string CrashBlob = "crashblob";

		public const string Device = "device";
		public const string Identity = "identity";
		public const string Ping = "ping";
		public const string Session = "session";
		public const string Track = "track";

		/// <summary>
		/// The service takes the api key as a query parameter.
		/// </summary>
		public static string Url(string host, string endpoint, string apiKey)
		{
			// Host "svc/", endpoint "track" and key "a b" give "svc/track?apikey=a%20b"; a null
			// key, as for ping, adds no query.
			var url = host.TrimEnd('/') + "/" + endpoint;
			return apiKey == null ? url : url + "?apikey=" + System.Uri.EscapeDataString(apiKey);
		}
	}
}
