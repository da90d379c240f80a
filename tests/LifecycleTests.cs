/*
 * Drives the app end to end through AppDriver command scripts and checks what its lifecycle does,
 * either in records on the shared test server or in the transcript the driver returns. Server
 * checks take a count before the run and compare it after, so records that other tests in the
 * "Server" collection leave behind do not matter. Transcript checks cut the output at the echoed
 * "> command" line so they see only what that command printed. The last test calls the app's
 * logging code directly instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Tests
{
	/// <summary>
	/// What the app does as it starts, goes to the background, comes back, finds its network again and gets a push.
	/// </summary>
	[Collection ("Server")]
	public class LifecycleTests
	{
		readonly ServerFixture server;

		public LifecycleTests (ServerFixture server)
		{
			this.server = server;
		}

		static readonly string[] SignIn = { "tap onClickSignIn:", "type txtUsername alice", "type txtPassword wonderland", "tap onClickLogin:" };

		/// <summary>
		/// Parses the JSON array the server returns for path and counts the elements the predicate
		/// accepts; a body that is not an array throws.
		/// </summary>
		int Count (string path, Func<JsonElement, bool> which) => JsonDocument.Parse (server.Get (path)).RootElement.EnumerateArray ().Count (which);

		int AliceOpens () => Count ("developerproducts/openapp", o => o.GetProperty ("username").GetString () == "alice");

		/// <summary>
		/// Takes the output from the first echoed "&gt; command" line up to the next prompt; if the
		/// command never ran, IndexOf gives -1 and Substring throws.
		/// </summary>
		static string After (string output, string command) => output.Substring (output.IndexOf ("> " + command, StringComparison.Ordinal)).Split ("\n> ")[0];

		static string Defaults (AppDriver app) => File.ReadAllText (Path.Combine (app.Home, "Library", "Preferences", "defaults.json"));

		[Fact]
		public void TheNetworkComingBackWhileActiveTellsTheServerTheAppIsOpen ()
		{
			var before = AliceOpens ();
			// The first reconnection comes while the app is active and must report one open; the
			// second comes after going to the background and must add none.
			new AppDriver ().Run (SignIn.Concat (new[] { "network off", "network on", "wait 1000", "network off", "background", "network on", "wait 1000" }).ToArray ());

			Assert.Equal (before + 1, AliceOpens ());
		}

		[Fact]
		public void EachActivationListensForTheNetworkOnce ()
		{
			var before = AliceOpens ();
			// Two background and foreground cycles come before a single reconnection, so exactly
			// one more open shows the network is listened for once and not once per activation.
			new AppDriver ().Run (SignIn.Concat (new[] { "background", "foreground", "background", "foreground", "network off", "network on", "wait 1000" }).ToArray ());

			Assert.Equal (before + 1, AliceOpens ());
		}

		[Fact]
		public void ALicencePushShowsTheLicenceAlertAndIsReported ()
		{
			Func<JsonElement, bool> received = e => e.GetProperty ("attributes").GetProperty ("Event_type").GetString () == "Recieve_Notification";
			var before = Count ("bi/events", received);
			var output = new AppDriver ().Run ("push gcm.notification.clickAction=license_renewed", "alert 0", "push gcm.notification.clickAction=open_shop", "wait 1000");

			Assert.Contains ("alert: License - Your license has changed.", After (output, "push gcm.notification.clickAction=license_renewed"));
			Assert.DoesNotContain ("alert:", After (output, "push gcm.notification.clickAction=open_shop"));
			// Both pushes count as received events, whatever click action they carry, so the total
			// grows by two.
			Assert.Equal (before + 2, Count ("bi/events", received));

			var app = new AppDriver ();
			app.Environment["LAUNCH_PUSH"] = "gcm.notification.clickAction=license_renewed";
			// No commands are run, so the text before the first prompt is what the launch itself
			// printed.
			var first = app.Run ().Split ("\n> ")[0];
			Assert.StartsWith ("== FrontPageVC", first);
			Assert.Contains ("alert: License - Your license has changed.", first);
		}

		[Fact]
		public void OnlyAClickActionStartingWithLicenseShowsTheAlert ()
		{
			// An upper-case click action still shows the alert, while one where license is not at
			// the start, or a plain alert push, shows none.
			var output = new AppDriver ().Run ("push gcm.notification.clickAction=LICENSE_EXPIRED", "alert 0", "push gcm.notification.clickAction=open_license", "push aps.alert=hello");

			Assert.Contains ("alert: License", After (output, "push gcm.notification.clickAction=LICENSE_EXPIRED"));
			Assert.DoesNotContain ("alert:", After (output, "push gcm.notification.clickAction=open_license"));
			Assert.DoesNotContain ("alert:", After (output, "push aps.alert=hello"));
		}

		[Fact]
		public void BackInTheAppTheBadgeIsCleared ()
		{
			var output = new AppDriver ().Run (SignIn.Concat (new[] { "push badge=2", "background", "foreground" }).ToArray ());

			Assert.Contains ("badge: 2", After (output, "background"));
			Assert.DoesNotContain ("badge:", After (output, "foreground"));
		}

		[Fact]
		public void AfterTheConfigResetOnlyTheDisabledScreenIsLeft ()
		{
			string Register (string choice)
			{
				var app = new AppDriver ();
				Directory.CreateDirectory (Path.Combine (app.Home, "Library", "Preferences"));
				File.WriteAllText (Path.Combine (app.Home, "Library", "Preferences", "defaults.json"), "{\"Config.MenuHack\":true}");
				return AppDriver.Last (app.Run ("tap onClickSignIn:", "tap onClickRegister:", choice, "alert 0"));
			}

			Assert.StartsWith ("== DisabledVC", Register ("alert 0"));
			Assert.StartsWith ("== RegisterVC", Register ("alert 1"));
		}

		[Fact]
		public void TheFirstStartTakesThePreferredLanguageForNotifications ()
		{
			var app = new AppDriver ();
			app.Environment["LC_ALL"] = "nl_NL.UTF-8";
			app.Run ();

			Assert.Contains ("\"NotificationLanguage\":\"nl-NL\"", Defaults (app));
		}

		[Fact]
		public void APlainLogMessageKeepsItsBraces ()
		{
			IXTADOR.IxneLio.iOS.Utils.ConsoleLog ("answer {\"ok\":true}");

			Assert.Contains ("answer {\"ok\":true}", IXTADOR.IxneLio.Shared.Business.PlayMWSClient.Instance.LOGSQUEUE);
		}
	}
}
