// Stand-in for the Google Analytics iOS SDK bindings (Google.Analytics and the older GoogleAnalytics and GoogleAnalytics.iOS namespaces).
using System.Collections.Generic;
using Foundation;

namespace Google.Analytics
{
	public interface ITracker
	{
		void Set (string parameterName, string value);

		void Send (NSDictionary parameters);
	}

	public enum LogLevel
	{
		None,
		Error,
		Warning,
		Info,
		Verbose,
	}

	public class Logger
	{
		public LogLevel LogLevel { get; set; }
	}

	public class Gai
	{
		class Tracker : ITracker
		{
			public readonly Dictionary<string, string> Values = new Dictionary<string, string> ();

			public void Set (string parameterName, string value) => Values[parameterName] = value;

			/// <summary>
			/// Sends nothing in this stub. The Google Analytics SDK instead dispatches a hit with
			/// these parameters merged with the values Set before.
			/// </summary>
			public void Send (NSDictionary parameters)
			{
			}
		}

		readonly Dictionary<string, ITracker> trackers = new Dictionary<string, ITracker> ();

		public static Gai SharedInstance { get; } = new Gai ();

		public ITracker DefaultTracker { get; private set; }

		/// <summary>
		/// DryRun, DispatchInterval and the logger's level are only stored and nothing here reads
		/// them. The SDK uses them to hold back hits, pace dispatches and filter its log.
		/// </summary>
		public bool DryRun { get; set; }

		public double DispatchInterval { get; set; }

		public Logger Logger { get; } = new Logger ();

		public ITracker GetTracker (string trackingId)
		{
			if (!trackers.TryGetValue (trackingId, out var tracker))
				trackers[trackingId] = tracker = new Tracker ();
			DefaultTracker = DefaultTracker ?? tracker;
			return tracker;
		}
	}

	public static class GaiConstants
	{
		public const string ClientId = "&cid";
		public const string SampleRate = "&sf";
		public const string AnonymizeIp = "&aip";
		public const string ScreenName = "&cd";
	}

	public class DictionaryBuilder
	{
		readonly Dictionary<string, string> values = new Dictionary<string, string> ();

		protected DictionaryBuilder (params string[] pairs)
		{
			for (int i = 0; i + 1 < pairs.Length; i += 2)
				values[pairs[i]] = pairs[i + 1];
		}

		public static DictionaryBuilder CreateScreenView () => new DictionaryBuilder ("&t", "screenview");

		public static DictionaryBuilder CreateEvent (string category, string action, string label, NSNumber value) => new DictionaryBuilder ("&t", "event", "&ec", category, "&ea", action, "&el", label, "&ev", value?.ToString ());

		public static DictionaryBuilder CreateTransaction (string transactionId, string affiliation, string revenue, string tax, string shipping, string currencyCode) => new DictionaryBuilder ("&t", "transaction", "&ti", transactionId, "&ta", affiliation, "&tr", revenue, "&tt", tax, "&ts", shipping, "&cu", currencyCode);

		public static DictionaryBuilder CreateSocial (string network, string action, string target) => new DictionaryBuilder ("&t", "social", "&sn", network, "&sa", action, "&st", target);

		public NSDictionary Build ()
		{
			var keys = new List<object> ();
			var objects = new List<object> ();
			foreach (var pair in values) {
				keys.Add (pair.Key);
				objects.Add (pair.Value);
			}
			return NSDictionary.FromObjectsAndKeys (objects.ToArray (), keys.ToArray ());
		}
	}
}

namespace GoogleAnalytics
{
	public class DictionaryBuilder : Google.Analytics.DictionaryBuilder
	{
	}

	public class Tracker
	{
		public string ScreenName {
			set { Google.Analytics.Gai.SharedInstance.DefaultTracker?.Set (Google.Analytics.GaiConstants.ScreenName, value); }
		}

		public void Send (NSDictionary parameters) => Google.Analytics.Gai.SharedInstance.DefaultTracker?.Send (parameters);
	}

	public static class GA
	{
		public static Tracker SharedTracker { get; } = new Tracker ();
	}
}

namespace GoogleAnalytics.iOS
{
	public class DictionaryBuilder : Google.Analytics.DictionaryBuilder
	{
	}

	public class Tracker
	{
		public static Tracker DefaultTracker { get; } = new Tracker ();

		public void Send (NSDictionary parameters) => Google.Analytics.Gai.SharedInstance.DefaultTracker?.Send (parameters);
	}
}
