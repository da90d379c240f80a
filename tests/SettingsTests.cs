/*
 * Checks the app's settings screen: its sections and folding headings, language choice, sound,
 * tutorial tracking, restore, logout, support texts, legal pages and the debug-only test rows, and
 * also ActionMatrix on its own. The With helper seeds the app's user defaults file before the
 * first run, and Defaults reads the same file back after a run, so tests can see what the app
 * stored. Tests that need an account sign in with LogIn; for restore and session checks they also
 * call the server over HTTP at ServerFixture.Address. Rows are addressed as "row section row".
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using IXTADOR.IxneLio.iOS;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class SettingsTests
	{
		readonly ServerFixture server;

		/// <summary>
		/// Receives the collection's shared ServerFixture, which is used to read what the server
		/// received.
		/// </summary>
		public SettingsTests (ServerFixture server)
		{
			this.server = server;
		}

		static readonly string[] LogIn = { "tap onClickSignIn:", "type txtUsername alice", "type txtPassword wonderland", "tap onClickLogin:" };

		/// <summary>An app whose user defaults start with these values.</summary>
		public static AppDriver With (object defaults)
		{
			// Writes the object as JSON to Library/Preferences/defaults.json under the app's home,
			// creating the folder first, so the values are in place before the app is run.
			var app = new AppDriver ();
			Directory.CreateDirectory (Path.Combine (app.Home, "Library", "Preferences"));
			File.WriteAllText (Path.Combine (app.Home, "Library", "Preferences", "defaults.json"), JsonSerializer.Serialize (defaults));
			return app;
		}

		/// <summary>
		/// Reads the app's defaults file into a map from key to JSON value. It throws if the file
		/// was never written, and a missing key means the app stored nothing under it.
		/// </summary>
		static Dictionary<string, JsonElement> Defaults (AppDriver app) => JsonSerializer.Deserialize<Dictionary<string, JsonElement>> (File.ReadAllText (Path.Combine (app.Home, "Library", "Preferences", "defaults.json")));

		[Fact]
		public void SettingsShowsItsSectionsAndAHeadingFoldsItsSection ()
		{
			// Taps the first heading, row 0 0, then splits the final screen into lines so they can
			// be checked one by one.
			var screens = AppDriver.Last (new AppDriver ().Run ("tap onClickSettings:", "row 0 0")).Split ("\n");
			// With Debug set in the defaults, an extra section 4 appears, and its row 3
			// invalidates the token.
			var debug = AppDriver.Last (With (new { Debug = true }).Run ("tap onClickSettings:"));

			Assert.StartsWith ("== GlobalOptionsVC: Settings", screens[0]);
			Assert.Contains ("bar button: Restore", screens);
			// Takes the text after ": " from every row line, giving twelve titles with the
			// headings included.
			Assert.Equal (new[] { "Settings", "Account", "Profile", "Restore purchases", "Log out", "Support", "Feedback", "Report a bug", "About", "About us", "Terms of use", "Privacy" }, screens.Where (l => l.StartsWith ("row ")).Select (l => l.Substring (l.IndexOf (": ") + 2)));
			Assert.Contains ("row tableView 4 3: Invalidate token", debug);
		}

		[Fact]
		public void ANewUserHasTheAppsLanguagesAndOneChosenOnASecondVisitIsStoredAndShown ()
		{
			var app = new AppDriver ();
			// Opens the language list (row 0 1) and picks its only entry, row 0 0, which is the
			// language already in use.
			var same = app.Run ("tap onClickSettings:", "row 0 1", "row 0 0");
			Assert.Contains ("row TableView 0 0: en\n", same);
			Assert.DoesNotContain ("row TableView 0 1", same);
			Assert.Contains ("row tableView 0 1: Language | en", AppDriver.Last (same));
			// Choosing the language that is already in use stores nothing.
			Assert.False (Defaults (app).ContainsKey ("Language"));

			// Adding a second language to the local database makes the list show two entries.
			using (var db = app.LocalData ())
				db.Insert (new Language { Short_Name = "nl" });
			// Opens settings twice with back in between; the second visit picks row 0 1 of the
			// list, the added language.
			var output = app.Run ("tap onClickSettings:", "back", "tap onClickSettings:", "row 0 1", "row 0 1");
			Assert.Contains ("== SimpleTableVC", output);
			Assert.Contains ("row TableView 0 1: nl", output);
			Assert.Contains ("row tableView 0 1: Language | nl", AppDriver.Last (output));
			Assert.Equal ("nl", Defaults (app)["Language"].GetString ());
		}

		[Fact]
		public void SoundIsSwitchedOffAndStaysOff ()
		{
			var app = new AppDriver ();
			// Row 0 2 toggles sound, and the second run shows that the Off state was kept.
			Assert.Contains ("row tableView 0 2: Sound | Off", AppDriver.Last (app.Run ("tap onClickSettings:", "row 0 2")));
			Assert.Contains ("row tableView 0 2: Sound | Off", AppDriver.Last (app.Run ("tap onClickSettings:")));
		}

		[Fact]
		public void TutorialIsTrackedAndOpensNothing ()
		{
			// Waits 2000 ms so the tracking call reaches the server before the insights it
			// received are read.
			var screen = AppDriver.Last (new AppDriver ().Run ("tap onClickSettings:", "row 0 5", "wait 2000"));

			Assert.StartsWith ("== GlobalOptionsVC", screen);
			Assert.Contains ("GlobaloptionTrainingSelected", server.Get ("insights/received"));
		}

		[Fact]
		public void RestoreTellsWhatTheStoreGaveBackAndTheRowAsksToSignInFirst ()
		{
			// Restores from the bar button with no user signed in, then taps the Restore purchases
			// row 1 2, which asks for a sign-in.
			var output = new AppDriver ().Run ("tap onClickSettings:", "tap Restore", "alert 0", "row 1 2");

			Assert.Contains ("alert: Restore - Restoring is done", output);
			Assert.Contains ("alert: Something went wrong - Sign in first.", AppDriver.Last (output));
		}

		[Fact]
		public void RestoreBringsBackWhatTheServerRecordedForTheAccount ()
		{
			var app = new AppDriver ();
			app.Run (LogIn);
			string user;
			// Reads the signed-in user's id from the app's local database so a purchase can be
			// recorded for that user on the server.
			using (var db = app.LocalData ())
				user = db.Table<LocalUser> ().Single ().Id.ToString ();
			var transaction = System.Guid.NewGuid ().ToString ("N");
			// Records a finished purchase with a fresh transaction id and a receipt naming the
			// product, so the restore has something to find.
			new HttpClient ().PostAsync (ServerFixture.Address + "purchases/finish", System.Net.Http.Json.JsonContent.Create (new { userId = user, productId = "IXTADOR.IxneLio.iAP.Upgrade", transactionId = transaction, receipt = "IXTADOR.IxneLio.iAP.Upgrade " + transaction + "\n" })).Result.EnsureSuccessStatusCode ();

			// Waits 500 ms for the restore to finish before the stored Upgraded flag is read.
			var output = app.Run ("tap onClickSettings:", "tap Restore", "wait 500");

			Assert.Contains ("alert: Restore - Restoring is done", output);
			Assert.True (Defaults (app)["Upgraded"].GetBoolean ());
		}

		[Fact]
		public void LogoutLeavesTheFrontPageSignedOut ()
		{
			// Row 1 3 is Log out, and back returns to the front page.
			var screen = AppDriver.Last (new AppDriver ().Run (LogIn.Concat (new[] { "tap onClickSettings:", "row 1 3", "back" }).ToArray ()));

			Assert.Contains ("button btnSignIn: Sign in", screen);
			Assert.Contains ("button btnLoginStatus: [logged_out.png]", screen);
		}

		[Fact]
		public void FeedbackAndReportBugShowTheirText ()
		{
			var output = new AppDriver ().Run ("tap onClickSettings:", "row 2 1", "alert 0", "row 2 2");

			Assert.Contains ("alert:  - Tell us what you think", output);
			Assert.Contains ("alert:  - Found a bug?", AppDriver.Last (output));
		}

		[Fact]
		public void TermsAndPrivacyOpenTheirPages ()
		{
			// Rows 3 2 and 3 3 open the terms and the privacy pages in WebVC.
			var output = new AppDriver ().Run ("tap onClickSettings:", "row 3 2", "back", "row 3 3");

			Assert.Contains ("== WebVC: Legal\nimage web_back_image: video_background_short.png at (0,0)\nweb webView: https://www.website.example/terms", output);
			Assert.Contains ("web webView: https://www.website.example/privacy", AppDriver.Last (output));
		}

		[Fact]
		public void TestRowsResetThePurchaseAndEndTheSessionOnTheServer ()
		{
			// Debug shows the test section, and the last purchase is seeded so that row 4 1 has a
			// value to reset to 0.
			var app = With (new { Debug = true, REGISTRATION_LASTPURCHASE = "product" });
			app.Run (LogIn.Concat (new[] { "tap onClickSettings:", "row 4 1", "row 4 3" }).ToArray ());

			Assert.Equal (0, Defaults (app)["REGISTRATION_LASTPURCHASE"].GetInt32 ());
			string token;
			using (var db = app.LocalData ())
				token = db.Table<LocalUser> ().Single ().SessionToken;
			// Asks the server for a session using the token the app stored; after row 4 3 the
			// server must answer LOGIN_FAILED.
			var reply = new HttpClient ().PostAsync (ServerFixture.Address + "accounts/session", new StringContent (JsonSerializer.Serialize (new { sessionToken = token }), System.Text.Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync ().Result;
			Assert.Contains ("LOGIN_FAILED", reply);
		}

		[Fact]
		public void TheActionMatrixHasTheTestSectionOnlyInDebug ()
		{
			var normal = new ActionMatrix (0, 6, 10, 13, 17, false, true);
			var debug = new ActionMatrix (0, 6, 10, 13, 17, true, false);

			// The indexer takes the row first and the section second: normal[3,3] is row 3 of
			// section 3, Privacy, and normal[0,4] points into a fifth section that does not exist,
			// so it gives None.
			Assert.Equal (4, normal.Sections);
			Assert.Equal (ActionType.Privacy, normal[3, 3]);
			Assert.Equal (ActionType.None, normal[0, 4]);
			Assert.Equal (5, debug.Sections);
			Assert.Equal (2, debug.RowsInSection (3));
			Assert.Equal (ActionType.TestHeading, debug[0, 4]);
			// debug[3,4] is row 3 of section 4, the same Invalidate token row the debug settings
			// screen shows.
			Assert.Equal (ActionType.InvalidateAuthenticationToken, debug[3, 4]);
			Assert.Equal (ActionType.None, debug[4, 4]);
		}
	}
}
