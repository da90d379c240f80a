/*
 * Constant names and patterns shared by the core: journal file names and the regex that parses
 * them back, cache and crash file names, ping reply headers, the service host, reserved track
 * property names, and the regex that reads journal entries.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.InsightsCore.States;

namespace Xamarin.InsightsCore.Resources
{
	internal struct Strings
	{
		public const string InsightsVersion = "1.11.0-tree";
		public const string JournalFilename = "XamarinInsightsJournalv2-{0}-{1}-{2}.json";
		/// <summary>
		/// The groups timestamp, apikey and uniquekey line up with the three placeholders of
		/// JournalFilename, and a trailing .gz is also accepted.
		/// </summary>
		public const string JournalFilenameMatch = "XamarinInsightsJournalv2-(?<timestamp>\\d+)-(?<apikey>[A-Za-z0-9]+)"
		                                         + "-(?<uniquekey>[A-Za-z0-9]+).json(?:.gz)?";

		public const string StoredLastCommunicationTime = "xamInsightsLastCommunicationTime.cache";
		public const string PendingCrashReportsFileName = "xamPendingCrashReport";
		public const string PendingStartupCrashReportsFileName = "xamPendingStartupCrashReport";

		public const string UnhandledExceptionNote = "X-Unhandled-Exception";
		public const string HandledExceptionNote = "X-Handled-Exception";

		/// <summary>
		/// Header names that NetworkAvailability looks for in the ping reply.
		/// </summary>
		public const string PingOkayReply = "X-Pong";
		public const string PingRequestDeviceInfoReply = "X-Request-DeviceInfo";
		public const string ExceptionLogCat = "X-Exception-LogCat";

		/// <summary>
		/// Read once from the app's Info.plist key XamarinInsightsApiHost, with a local default
		/// when the key is missing.
		/// </summary>
		public static readonly string ApiHost = Foundation.NSBundle.MainBundle.ObjectForInfoDictionary("XamarinInsightsApiHost")?.ToString()
		                                        ?? "http://127.0.0.1:5080/insights/";
		public const CompressionType DefaultCompressionType = CompressionType.GZip;

		internal static readonly ReadOnlyCollection<string> ReservedTrackKeywords = 
			new ReadOnlyCollection<string>(new List<string>
					{
						"failures",
						"successes",
						"failureCount",
						"successCount"
					});
		/// <summary>
		/// Matches one serialized blob object whose apiRevision, dataString, endpoint and getType
		/// keys may come in any order, with commas optional. dataString accepts backslash escapes,
		/// and the first letter of the first three keys may be either case.
		/// </summary>
		public const string JournalDeSerializeMatcher = "\\s*{(?:(?:\\s*\"(a|A)piRevision\":\\s?(?<apiRevision>\\d+)"
		                                              + ",?)|(?:\\s*\"(d|D)ataString\":\\s?\"(?<dataString>(?:[^\"\\\\]|\\\\.)*)\""
		                                              + ",?)|(?:\\s*\"(e|E)ndpoint\":\\s?\"(?<endpoint>.*?)\",?)|(?:\\s*\"getType"
		                                              + "\":\\s?\"(?<getType>.*?)\",?))+\\s*}";
	}
}
