/*
 * Tests the Insights telemetry core against a local server that records each envelope it receives.
 * InsightsFixture, shared by every test in the "Insights" collection, gives the app a fresh data
 * folder, writes the server address into Info.plist, starts the server and only then initializes
 * the core, waiting for the device envelope that initialization sends. Tests send telemetry and
 * poll the server's received list through WaitFor, matching on a per-test random id so envelopes
 * left by other tests do not match. Other tests cover offline journals on disk, journal name
 * parsing and the JSON writer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json.Nodes;
using System.Threading;
using System.Xml.Linq;
using Xamarin;
using Xamarin.InsightsCore;
using Xamarin.InsightsCore.Json;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The telemetry service stand-in on a free port, the core pointed at it through the app's
	/// Info.plist and initialized once, with the app's data folder in a fresh temporary folder.
	/// </summary>
	public class InsightsFixture : IDisposable
	{
		/// <summary>
		/// Passed to Initialize and expected back as apiKey in envelopes and in journal names.
		/// </summary>
		public const string ApiKey = "TestKey42";
		static readonly HttpClient http = new HttpClient ();
		readonly string url;
		Process server;

		public readonly JsonNode DeviceInfo;

		public InsightsFixture ()
		{
			// A unique temporary folder per fixture, so data and journals from earlier runs are
			// not seen.
			Environment.SetEnvironmentVariable ("IOS_HOME", Path.Combine (Path.GetTempPath (), "insights-tests-" + Guid.NewGuid ().ToString ("N")));
			// Registers the host's native libraries by reflection before the core is initialized.
			typeof (UIKit.UIApplication).Assembly.GetType ("IOSHost.NativeLibraries").GetMethod ("Register").Invoke (null, null);
			url = ServerFixture.FreeAddress ().TrimEnd ('/');
			// Info.plist must hold the host before Initialize runs, which is why it is written
			// first.
			SetApiHost (url + "/insights/");
			StartServer ();
			Insights.Initialize (ApiKey);
			// The server is already running, so the device envelope from Initialize is received
			// and kept here for the device test.
			DeviceInfo = WaitFor (r => (string)r["endpoint"] == "device");
		}

		static void SetApiHost (string host)
		{
			var file = Path.Combine (AppContext.BaseDirectory, "Info.plist");
			// Starts from an empty plist when the file is missing.
			var plist = File.Exists (file) ? XDocument.Load (file) : XDocument.Parse ("<plist version=\"1.0\"><dict/></plist>");
			var dict = plist.Root.Element ("dict");
			var key = dict.Elements ("key").FirstOrDefault (k => k.Value == "XamarinInsightsApiHost");
			// Adds the key with an empty string element after it when absent, so the NextNode cast
			// below finds the value element.
			if (key == null) {
				key = new XElement ("key", "XamarinInsightsApiHost");
				dict.Add (key, new XElement ("string"));
			}
			((XElement)key.NextNode).Value = host;
			plist.Save (file);
		}

		/// <summary>
		/// Can be called again: a test stops the server to force journals and then restarts it
		/// here.
		/// </summary>
		public void StartServer () => server = ServerFixture.Start (AppDriver.Output ("stubs/Server"), url);

		public void StopServer ()
		{
			// WaitForExit returns only once the process has ended.
			server.Kill ();
			server.WaitForExit ();
		}

		/// <summary>
		/// The server's record of every envelope as a JSON array; blocks on the GET.
		/// </summary>
		public JsonArray Received () => JsonNode.Parse (http.GetStringAsync (url + "/insights/received").Result).AsArray ();

		public JsonNode WaitFor (Func<JsonNode, bool> match)
		{
			// Polls every 50 ms for up to 20 seconds and returns the first matching record,
			// otherwise throws TimeoutException.
			for (var clock = Stopwatch.StartNew (); clock.Elapsed < TimeSpan.FromSeconds (20); Thread.Sleep (50)) {
				var found = Received ().FirstOrDefault (match);
				if (found != null)
					return found;
			}
			throw new TimeoutException ("The service did not receive the envelope");
		}

		/// <summary>
		/// The journals waiting on disk in the app's data folder.
		/// </summary>
		public string[] Journals () => Directory.GetFiles (Path.Combine (Environment.GetEnvironmentVariable ("IOS_HOME"), "Library", "Caches", "Insights"), "XamarinInsightsJournalv2-*");

		/// <summary>
		/// Stops the server after the last test of the collection.
		/// </summary>
		public void Dispose () => StopServer ();
	}

	[CollectionDefinition ("Insights")]
	public class InsightsCollection : ICollectionFixture<InsightsFixture>
	{
	}

	[Collection ("Insights")]
	public class InsightsTests
	{
		readonly InsightsFixture service;
		/// <summary>
		/// Suffix on every track id and message, unique per test, so WaitFor picks only this test's
		/// envelopes.
		/// </summary>
		readonly string id = Guid.NewGuid ().ToString ("N");

		public InsightsTests (InsightsFixture service)
		{
			this.service = service;
		}

		/// <summary>
		/// The ?. lets records without an envelope simply not match instead of throwing.
		/// </summary>
		JsonNode Tracked (string trackId) => service.WaitFor (r => (string)r["envelope"]?["TrackId"] == trackId);

		[Fact]
		public void InitializeSendsTheDeviceInfo ()
		{
			Assert.Equal (InsightsFixture.ApiKey, (string)service.DeviceInfo["apiKey"]);
			var data = service.DeviceInfo["envelope"]["DeviceInfoData"];
			Assert.Equal ("iPhone10,4", (string)data["Model"]);
			Assert.True ((long)data["TotalMemory"] > 0);
			// The device id equals the vendor identifier the platform reports.
			Assert.Equal (UIKit.UIDevice.CurrentDevice.IdentifierForVendor.AsString (), (string)service.DeviceInfo["envelope"]["DeviceId"]);
		}

		[Fact]
		public void TrackSendsTheEventWithItsData ()
		{
			Insights.Track ("Opened" + id, new Dictionary<string, string> { { "Board", "Green" }, { "successCount", "3" } });
			var track = Tracked ("Opened" + id);
			Assert.Equal ("track", (string)track["endpoint"]);
			Assert.Equal (InsightsFixture.ApiKey, (string)track["apiKey"]);
			Assert.Equal ("Green", (string)track["envelope"]["Properties"]["Board"]);
			// Board arrives in the properties while successCount does not.
			Assert.Null (track["envelope"]["Properties"]["successCount"]);
			Assert.Equal (UIKit.UIDevice.CurrentDevice.IdentifierForVendor.AsString (), (string)track["envelope"]["DeviceId"]);
		}

		[Fact]
		public void IdentifySendsTheTraitAndLinksLaterEnvelopes ()
		{
			Insights.Identify ("alice" + id, "nickname", "Al");
			// Matched on the identifier sent; the following Track must carry it as LinkedIdentity.
			var identity = service.WaitFor (r => (string)r["envelope"]?["Identifier"] == "alice" + id);
			Assert.Equal ("identity", (string)identity["endpoint"]);
			Assert.Equal ("Al", (string)identity["envelope"]["Traits"]["nickname"]);
			Insights.Track ("AfterIdentify" + id);
			Assert.Equal ("alice" + id, (string)Tracked ("AfterIdentify" + id)["envelope"]["LinkedIdentity"]);
		}

		[Fact]
		public void ReportSendsTheExceptionWithItsSeverityAndTheStates ()
		{
			Exception error;
			try {
				throw new InvalidOperationException ("Board broke " + id);
			} catch (Exception e) {
				error = e;
			}
			Insights.Report (error, Insights.Severity.Error);
			// The null-conditional chain skips records that have no stack trace.
			var crash = service.WaitFor (r => (string)r["envelope"]?["RawStackTrace"]?["BaseException"]?["Message"] == "Board broke " + id);
			Assert.Equal ("crash", (string)crash["endpoint"]);
			var envelope = crash["envelope"];
			Assert.Equal ("Error", (string)envelope["RawStackTrace"]["WarningLevel"]);
			Assert.Equal ("System.InvalidOperationException", (string)envelope["RawStackTrace"]["BaseException"]["getType"]);
			// The stack trace names this test method, so it was captured from the throw above.
			Assert.Contains (nameof (ReportSendsTheExceptionWithItsSeverityAndTheStates), (string)envelope["RawStackTrace"]["BaseException"]["StackTrace"]);
			Assert.Equal ("X-Handled-Exception", (string)envelope["Source"]);
			Assert.False ((bool)envelope["AppState"]["Backgrounded"]);
			Assert.True ((long)envelope["DeviceState"]["MemoryUse"] > 0);
		}

		[Fact]
		public void TrackTimeSendsTheDurationOnceAndASecondDisposeThrows ()
		{
			var handle = Insights.TrackTime ("Think" + id);
			handle.Start ();
			Thread.Sleep (150);
			handle.Dispose ();
			// The second Dispose throws TrackAlreadyFired, and once sending has finished exactly
			// one envelope with this id is on the server.
			Assert.Throws<TrackAlreadyFired> (() => handle.Dispose ());
			// The recorded duration is at least the 150 ms slept, with 10000 as a loose upper
			// bound.
			Assert.InRange (long.Parse ((string)Tracked ("Think" + id)["envelope"]["Properties"]["Duration"]), 150, 10000);
			Device.Core.WaitForCommunication ();
			Assert.Single (service.Received (), r => (string)r["envelope"]?["TrackId"] == "Think" + id);
		}

		[Fact]
		public void AJournalIsKeptAfterAFailedPostAndSentOnTheNextTry ()
		{
			// With the server down the track cannot be posted and must be left in a journal file.
			service.StopServer ();
			try {
				Insights.Track ("Offline" + id);
				Device.Core.WaitForCommunication ();
				Assert.Contains (service.Journals (), f => File.ReadAllText (f).Contains ("Offline" + id));
			} finally {
				// Restarted in finally so later tests have a server even when the assertion fails.
				service.StartServer ();
			}
			Insights.Track ("Online" + id);
			// Both the journaled and the new event arrive, and once sending settles no journal
			// still holds the offline event.
			Tracked ("Offline" + id);
			Tracked ("Online" + id);
			Device.Core.WaitForCommunication ();
			Assert.DoesNotContain (service.Journals (), f => File.ReadAllText (f).Contains ("Offline" + id));
		}

		[Fact]
		public void JournalFileNamesAreParsedIntoTheirParts ()
		{
			// Parts after the prefix: timestamp 1700, key "abc", unique key "k1"; a ".gz" ending
			// gives the same unique key.
			var name = JournalManager.ParseJournalFilename ("XamarinInsightsJournalv2-1700-abc-k1.json");
			Assert.Equal (1700, name.Timestamp);
			Assert.Equal ("abc", name.ApiKey);
			Assert.Equal ("k1", name.UniqueKey);
			Assert.Equal ("k1", JournalManager.ParseJournalFilename ("XamarinInsightsJournalv2-1700-abc-k1.json.gz").UniqueKey);
			// A name whose key is YOUR_KEY and a name without the prefix are both refused.
			Assert.Throws<JournalFilenameIsNotValid> (() => JournalManager.ParseJournalFilename ("XamarinInsightsJournalv2-1700-YOUR_KEY-k1.json"));
			Assert.Throws<JournalFilenameIsNotValid> (() => JournalManager.ParseJournalFilename ("defaults.json"));
			// A Journal's own name parses back to the key it was made with.
			Assert.Equal (InsightsFixture.ApiKey, JournalManager.ParseJournalFilename (new Journal (InsightsFixture.ApiKey).JournalName).ApiKey);
		}

		[Fact]
		public void JsonEscapesQuotesBackslashesAndControlCharacters ()
		{
			Assert.Equal ("\"say \\\"hi\\\" C:\\\\x\\n\\t\\u0001\"", TinyJson.ToJson ("say \"hi\" C:\\x\n\t\u0001"));
			var json = TinyJson.ToJson (new Dictionary<string, string> { { "a\"b", "line\r\nnext" } });
			Assert.Equal ("line\r\nnext", (string)JsonNode.Parse (json)["a\"b"]);
		}

		[Fact]
		public void FieldsOfADisabledCollectionTypeAndIgnoredFieldsAreLeftOut ()
		{
			var data = new DeviceInfoData { Model = "iPhone10,4", OS = "iOS", Locale = "nl-NL", MobileOperator = "KPN" };
			try {
				// The setting is static on Device, so the finally below sets it back to None for
				// the tests that follow.
				Device.DisabledCollectionTypes = Insights.CollectionTypes.HardwareInfo | Insights.CollectionTypes.NetworkInfo;
				var json = JsonNode.Parse (TinyJson.ToJson (data)).AsObject ();
				Assert.False (json.ContainsKey ("Model"));
				Assert.False (json.ContainsKey ("TotalMemory"));
				Assert.False (json.ContainsKey ("MobileOperator"));
				Assert.Equal ("iOS", (string)json["OS"]);
				Assert.Equal ("nl-NL", (string)json["Locale"]);
			} finally {
				Device.DisabledCollectionTypes = Insights.CollectionTypes.None;
			}
			// With nothing disabled, Model is written again.
			Assert.Equal ("iPhone10,4", (string)JsonNode.Parse (TinyJson.ToJson (data))["Model"]);
			var track = JsonNode.Parse (TinyJson.ToJson (new Track ("alice") { TrackId = "Opened" })).AsObject ();
			// ApiRevision is left out of a Track while TrackId is written.
			Assert.False (track.ContainsKey ("ApiRevision"));
			Assert.Equal ("Opened", (string)track["TrackId"]);
		}
	}
}
