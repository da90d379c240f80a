using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Reflection;
using System.Threading;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Achievements from the statistics header; alice's seeded results complete First Victory and leave Expert at 5/6.
	/// </summary>
	[Collection ("Server")]
	public class AchievementsTests
	{
		static string Run (AppDriver app, string user, string password, params string[] commands) =>
			app.Run (new[] { "tap onClickSignIn:", "type txtUsername " + user, "type txtPassword " + password, "tap onClickLogin:", "tap onClickScores:", "tap onClickStatistics:", "tap Achievements" }.Concat (commands).ToArray ());

		static string After (string output, string command) => output.Substring (output.LastIndexOf ("> " + command, StringComparison.Ordinal));

		static string Received () => new HttpClient ().GetStringAsync (ServerFixture.Address.TrimEnd ('/') + "/insights/received").Result;

		static int Count (string text, string part) => Regex.Matches (text, Regex.Escape (part)).Count;

		[Fact]
		public void TheHeadersAchievementsShowTheBadgeTheRowAndTheRest ()
		{
			var output = Run (new AppDriver (), "alice", "wonderland");

			Assert.Contains ("button StatsNavigationButton: Achievements\nlabel countingLabel: 1", After (output, "tap onClickStatistics:"));
			var list = After (output, "tap Achievements");
			Assert.Contains ("row achievementsTableView 0 0: \nlabel mostRecentText: LATEST BADGE\nlabel title: First Victory", list);
			Assert.Contains ("row achievementsTableView 1 0: My Completed Achievements", list);
			Assert.Contains ("row achievementsTableView 3 0: \nlabel title: Expert", list);
			Assert.Contains ("label messageLabel: 5/6", list);
		}

		[Fact]
		public void TheBadgeOpensItsPageWhoseShareShowsTheSheetOnceATap ()
		{
			var before = Count (Received (), "\"ShareAction\":\"Achievement\"");
			var output = Run (new AppDriver (), "alice", "wonderland", "row 0 0", "tap Share", "back", "back", "row 0 0", "tap Share", "wait 1500");

			Assert.Contains ("== AchievementVC: \nlabel titleLabel: First Victory", After (output, "row 0 0"));
			Assert.Contains ("button shareButton: Share", After (output, "row 0 0"));
			Assert.StartsWith ("tap Share\n== UIActivityViewController: Share: I won my first game of IxneLio!, http://127.0.0.1:", After (output, "tap Share").Substring (2));
			for (var clock = 0; clock < 100 && Count (Received (), "\"ShareAction\":\"Achievement\"") < before + 2; clock++)
				Thread.Sleep (100);
			Assert.Equal (before + 2, Count (Received (), "\"ShareAction\":\"Achievement\""));
		}

		[Fact]
		public void TheRowOpensTheCompletedListWhoseRowOpensThePage ()
		{
			var output = Run (new AppDriver (), "alice", "wonderland", "row 1 0", "row 0 0");

			var completed = After (output, "row 1 0");
			Assert.Contains ("== AchievementsCompletedVC: My Completed Achievements\nrow achievementsTableView 0 0: \nlabel title: First Victory", completed);
			Assert.DoesNotContain ("Expert", completed.Substring (0, completed.IndexOf ("> row 0 0", StringComparison.Ordinal)));
			Assert.StartsWith ("== AchievementVC: \nlabel titleLabel: First Victory", AppDriver.Last (output));
		}

		[Fact]
		public void ReturningToTheAppKeepsTheTrophiesInTheKeychain ()
		{
			var app = new AppDriver ();
			Run (app, "alice", "wonderland", "background", "foreground", "wait 3000");

			var keychain = File.ReadAllText (Path.Combine (app.Home, "Library", "keychain.json"));
			Assert.Contains ("KeychainTrophies", keychain);
			Assert.Equal (3, Count (Regex.Unescape (keychain), "\"Trophy\":3"));
		}

		[Fact]
		public async System.Threading.Tasks.Task ATrophyRequestThatFailsLeavesTheCachedTrophies ()
		{
			var cache = new CacheHandler { Trophies = { new TrophyVO () } };
			LocalDataManager.UserInMemory = new LocalUser ();
			await ServerFixture.Unreachable (async () => Assert.Equal (1, await ProgressHandler.GetTrophysAndUpdate (cache)));
			Assert.Single (cache.Trophies);
		}

		static readonly Achievement done = new Achievement { Title = "done", Completed = true, ProgressDescription = "1/1" }, left = new Achievement { Title = "left", ProgressDescription = "0/1" };

		[Fact]
		public void TheCompletedFormKeepsEveryItemAndAnotherUsersListHidesTheBadgeAndTheRow ()
		{
			var completed = new AchievementsTableDataSource (new[] { done, left }, 1);
			Assert.Equal (1, (int)completed.NumberOfSections (null));
			Assert.Equal (2, (int)completed.RowsInSection (null, 0));
			Assert.Same (left, completed.AchievementAt (Foundation.NSIndexPath.FromRowSection (1, 0)));

			LocalDataManager.UserInMemory = new LocalUser { Id = Guid.NewGuid () };
			var table = new UITableView ();
			var other = new AchievementsTableDataSource (new AchievementsResult { Achievements = new[] { done, left }.ToList () }, null, Guid.NewGuid ().ToString (), null);
			Assert.IsType<AchievementHiddenCell> (other.GetCell (table, Foundation.NSIndexPath.FromRowSection (0, 0)));
			Assert.IsType<AchievementHiddenCell> (other.GetCell (table, Foundation.NSIndexPath.FromRowSection (0, 1)));
			Assert.Equal (1, (int)other.RowsInSection (table, 3));
		}

		/// <summary>
		/// Runs on the app's main loop, here the test's own thread, signed in with a session the server does not know.
		/// </summary>
		[Fact]
		public void AFailedRequestKeepsTheSpinnerAndWaitsForTheConnection ()
		{
			var loop = typeof (UIView).Assembly.GetType ("IOSHost.MainLoop");
			var context = SynchronizationContext.Current;
			loop.GetMethod ("Start").Invoke (null, null);
			try {
				LocalDataManager.UserInMemory = new LocalUser { Id = Guid.NewGuid (), SessionToken = "stale" };
				GameState.IsWaitingConnection = false;
				var achievements = new AchievementsVC ();
				new UINavigationController (achievements);
				Assert.NotNull (achievements.View);
				achievements.ViewDidAppear (false);
				for (int i = 0; i < 100 && !GameState.IsWaitingConnection; i++)
					loop.GetMethod ("RunFor").Invoke (null, new object[] { 100 });

				Assert.True (GameState.IsWaitingConnection);
				Assert.True (achievements.View.Subviews.OfType<UIActivityIndicatorView> ().Single ().IsAnimating);
				Assert.Null (achievements.View.Subviews.OfType<UITableView> ().Single ().Source);
			} finally {
				loop.GetField ("mainThread", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
				SynchronizationContext.SetSynchronizationContext (context);
			}
		}

		[Fact]
		public void TheProgressKnobStaysInsideItsView ()
		{
			var progress = new CustomProgressView { Frame = new CoreGraphics.CGRect (0, 0, 100, 100), ProgressMessage = "0/2" };
			progress.Initialize ();
			progress.LayoutSubviews ();

			var knob = progress.Subviews.Last ().Frame;
			Assert.InRange ((double)knob.X, 0, 100);
			Assert.InRange ((double)knob.Y, 0, 100);
		}

		[Fact]
		public void AnErrorTextLeavesTheCompletedListEmpty ()
		{
			var failed = new AchievementsCompletedVC (new AchievementsResult { ErrorText = "Unknown player" });
			var found = new AchievementsCompletedVC (new AchievementsResult { Achievements = new[] { done }.ToList () });

			Assert.Empty (failed.View.Subviews.OfType<UITableView> ());
			Assert.Single (found.View.Subviews.OfType<UITableView> ());
		}

		[Fact]
		public void TheBadgeHidesWithNothingCompletedAndTheRowWithNothingLeft ()
		{
			var heidi = AppDriver.Last (Run (new AppDriver (), "heidi", "heidi-pw"));
			var bob = AppDriver.Last (Run (new AppDriver (), "bob", "builder"));

			Assert.DoesNotContain ("LATEST BADGE", heidi);
			Assert.Contains ("row achievementsTableView 1 0: My Completed Achievements", heidi);
			Assert.Contains ("label messageLabel: 0/1", heidi);
			Assert.Contains ("label title: Expert", bob);
			Assert.Contains ("LATEST BADGE", bob);
			Assert.DoesNotContain ("My Completed Achievements", bob);
			Assert.DoesNotContain ("row achievementsTableView 3 0", bob);
		}
	}
}
