/*
 * Tests the achievement screens in two ways: full runs where a seeded user signs in, goes through
 * scores and statistics to the achievements list and the transcript is searched, and direct
 * construction of the data source, cells, banner, progress view and controllers. Some tests change
 * process-wide state (the main loop, the signed-in user, the image cache, the shared application,
 * the reward counter), and those that swap the loop or the shared application put them back in
 * finally blocks. The share test reads the server's insights log, counting relative to a baseline
 * taken before the run, because earlier tests may already have shared.
 */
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
		/// <summary>
		/// Signs in with the given name and password, opens scores, statistics and the achievements
		/// list, runs the extra commands and returns the whole transcript.
		/// </summary>
		static string Run (AppDriver app, string user, string password, params string[] commands) =>
			app.Run (new[] { "tap onClickSignIn:", "type txtUsername " + user, "type txtPassword " + password, "tap onClickLogin:", "tap onClickScores:", "tap onClickStatistics:", "tap Achievements" }.Concat (commands).ToArray ());

		/// <summary>
		/// Cuts the transcript at the last echo of the command, so a repeated command yields its
		/// final run; a command that never ran makes LastIndexOf return -1, and Substring then
		/// throws.
		/// </summary>
		static string After (string output, string command) => output.Substring (output.LastIndexOf ("> " + command, StringComparison.Ordinal));

		/// <summary>
		/// Fetches the server's record of received insights; the trailing slash is trimmed so the
		/// path gets exactly one, and .Result blocks until the reply arrives.
		/// </summary>
		static string Received () => new HttpClient ().GetStringAsync (ServerFixture.Address.TrimEnd ('/') + "/insights/received").Result;

		/// <summary>
		/// Counts literal, non-overlapping occurrences; Regex.Escape keeps the quotes and colons in
		/// the part from being read as pattern syntax.
		/// </summary>
		static int Count (string text, string part) => Regex.Matches (text, Regex.Escape (part)).Count;

		[Fact]
		public void TheHeadersAchievementsShowTheBadgeTheRowAndTheRest ()
		{
			var output = Run (new AppDriver (), "alice", "wonderland");

			// The statistics header's Achievements button shows a count of 1, matching the single
			// completed achievement.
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
			// Share is tapped three times: twice on the first visit to the page, with a back in
			// between, and once after leaving the list and opening the page again.
			var output = Run (new AppDriver (), "alice", "wonderland", "row 0 0", "tap Share", "back", "tap Share", "back", "back", "row 0 0", "tap Share", "wait 1500");

			Assert.Contains ("== AchievementVC: \nlabel titleLabel: First Victory", After (output, "row 0 0"));
			Assert.Contains ("button shareButton: Share", After (output, "row 0 0"));
			// Unlike WebKit, which fetches and renders the page, this stub loads nothing: an
			// allowed request is only added to OpenedUrls and finishes at once on the main loop.
			Assert.Contains ("image imageView: downloaded", After (output, "row 0 0"));
			// Substring(2) drops the "> " echo so the slice starts at the command name.
			Assert.StartsWith ("tap Share\n== UIActivityViewController: Share: I won my first game of IxneLio!, http://127.0.0.1:", After (output, "tap Share").Substring (2));
			// Insights reach the server asynchronously, so it polls every 100 ms for up to 10 s
			// until three new ones appear; exactly three means one per tap.
			for (var clock = 0; clock < 100 && Count (Received (), "\"ShareAction\":\"Achievement\"") < before + 3; clock++)
				Thread.Sleep (100);
			Assert.Equal (before + 3, Count (Received (), "\"ShareAction\":\"Achievement\""));
		}

		[Fact]
		public void TheRowOpensTheCompletedListWhoseRowOpensThePage ()
		{
			// Row 1 0 opens the completed list, and row 0 0 inside it opens that achievement's
			// page.
			var output = Run (new AppDriver (), "alice", "wonderland", "row 1 0", "row 0 0");

			var completed = After (output, "row 1 0");
			Assert.Contains ("== AchievementsCompletedVC: My Completed Achievements\nrow achievementsTableView 0 0: \nlabel title: First Victory", completed);
			// Only the list's own screen, up to the next command, is checked: Expert, still at
			// 5/6, must not be listed there.
			Assert.DoesNotContain ("Expert", completed.Substring (0, completed.IndexOf ("> row 0 0", StringComparison.Ordinal)));
			Assert.StartsWith ("== AchievementVC: \nlabel titleLabel: First Victory", AppDriver.Last (output));
		}

		[Fact]
		public void ReturningToTheAppKeepsTheTrophiesInTheKeychain ()
		{
			var app = new AppDriver ();
			// The 3 s wait after returning to the foreground gives the trophies time to be written
			// to keychain.json under the home folder.
			Run (app, "alice", "wonderland", "background", "foreground", "wait 3000");

			var keychain = File.ReadAllText (Path.Combine (app.Home, "Library", "keychain.json"));
			Assert.Contains ("KeychainTrophies", keychain);
			// Unescape turns escaped quotes in the stored text back into plain ones, so three
			// Trophy 3 entries can be counted.
			Assert.Equal (3, Count (Regex.Unescape (keychain), "\"Trophy\":3"));
		}

		[Fact]
		public async System.Threading.Tasks.Task ATrophyRequestThatFailsLeavesTheCachedTrophies ()
		{
			// The cache holds one trophy before the call; even with the server unreachable the
			// call returns 1 and the cached trophy stays.
			var cache = new CacheHandler { Trophies = { new TrophyVO () } };
			LocalDataManager.UserInMemory = new LocalUser ();
			await ServerFixture.Unreachable (async () => Assert.Equal (1, await ProgressHandler.GetTrophysAndUpdate (cache)));
			Assert.Single (cache.Trophies);
		}

		static readonly Achievement done = new Achievement { Title = "done", Completed = true, ProgressDescription = "1/1" }, left = new Achievement { Title = "left", ProgressDescription = "0/1" };

		[Fact]
		public void TheCompletedFormKeepsEveryItemAndAnotherUsersListHidesTheBadgeAndTheRow ()
		{
			// The completed form lists every item in one section, in order, whether or not it is
			// completed, so row 1 is the unfinished one.
			var completed = new AchievementsTableDataSource (new[] { done, left }, AchievementsTableType.CompletedAchievements);
			Assert.Equal (1, (int)completed.NumberOfSections (null));
			Assert.Equal (2, (int)completed.RowsInSection (null, 0));
			Assert.Same (left, completed.AchievementAt (Foundation.NSIndexPath.FromRowSection (1, 0)));

			// The signed-in user and the list's user get different random ids, so the list belongs
			// to another user.
			LocalDataManager.UserInMemory = new LocalUser { Id = Guid.NewGuid () };
			var table = new UITableView ();
			var other = new AchievementsTableDataSource (new AchievementsResult { Achievements = new[] { done, left }.ToList () }, null, Guid.NewGuid ().ToString (), null);
			Assert.IsType<AchievementHiddenCell> (other.GetCell (table, Foundation.NSIndexPath.FromRowSection (0, 0)));
			Assert.IsType<AchievementHiddenCell> (other.GetCell (table, Foundation.NSIndexPath.FromRowSection (0, 1)));
			// Section 3 still has one row for the remaining achievement.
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
				// A random id with a stale token sends a request the server rejects.
				LocalDataManager.UserInMemory = new LocalUser { Id = Guid.NewGuid (), SessionToken = "stale" };
				// Cleared first so the loop below waits for the failure to set it.
				GameState.IsWaitingConnection = false;
				var achievements = new AchievementsVC ();
				new UINavigationController (achievements);
				Assert.NotNull (achievements.View);
				achievements.ViewDidAppear (false);
				// Up to 100 slices of 100 ms, about 10 s, for the failed request to come back.
				for (int i = 0; i < 100 && !GameState.IsWaitingConnection; i++)
					loop.GetMethod ("RunFor").Invoke (null, new object[] { 100 });

				Assert.True (GameState.IsWaitingConnection);
				Assert.True (achievements.View.Subviews.OfType<UIActivityIndicatorView> ().Single ().IsAnimating);
				// After the failure the spinner keeps turning and the table is given no source.
				Assert.Null (achievements.View.Subviews.OfType<UITableView> ().Single ().Source);
			} finally {
				loop.GetField ("mainThread", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
				SynchronizationContext.SetSynchronizationContext (context);
			}
		}

		/// <summary>
		/// Puts an empty image under the url in the private images dictionary of AppDelegate.Cache,
		/// then returns the url so it can be used inline.
		/// </summary>
		static string Kept (string url)
		{
			((System.Collections.Concurrent.ConcurrentDictionary<string, UIImage>)typeof (ImageCache).GetField ("images", BindingFlags.Instance | BindingFlags.NonPublic).GetValue (AppDelegate.Cache))[url] = new UIImage ();
			return url;
		}

		[Fact]
		public void ALockedPageWithAKeptImageOpensAndATwitterShareGivesTheReward ()
		{
			// SharedApplication is set to a fresh instance built through its non-public
			// constructor and reset to null in the finally block.
			var shared = typeof (UIApplication).GetProperty ("SharedApplication");
			shared.SetValue (null, Activator.CreateInstance (typeof (UIApplication), true));
			try {
				var locked = new AchievementVC (new Achievement { Title = "locked", ImageUrl = Kept ("kept:locked"), ProgressDescription = "0/1" }, false);
				new UINavigationController (locked);
				Assert.NotNull (locked.View);

				IXTADOR.IxneLio.Shared.LocalData.AchievementReward = 5;
				var page = new AchievementVC (new Achievement { Title = "done", Completed = true, ProgressDescription = "1/1", ShareText = "done", ShareImageURL = "http://127.0.0.1/done" }, false);
				var navigation = new UINavigationController (page);
				// Share presents an activity sheet; the test then calls the sheet's completion
				// handler as if the post went to Twitter, and the reward of 5 must drop to 0.
				page.View.Subviews.OfType<UIButton> ().Single (b => b.CurrentTitle == "Share").SendActionForControlEvents (UIControlEvent.TouchUpInside);
				((UIActivityViewController)navigation.PresentedViewController).CompletionWithItemsHandler (new Foundation.NSString ("com.apple.UIKit.activity.PostToTwitter"), true, null, null);
				Assert.Equal (0, IXTADOR.IxneLio.Shared.LocalData.AchievementReward);
			} finally {
				shared.SetValue (null, null);
			}
		}

		[Fact]
		public void AReusedRowHidesTheImageOfItsLastAchievement ()
		{
			// The same cell is filled twice: first with an image that is already cached, then with
			// an achievement that has no image, and the first two image views must end up hidden.
			var cell = new AchievementCell (new Foundation.NSString ("achievementCell"));
			cell.UpdateCell (new Achievement { Title = "kept", ImageUrl = Kept ("kept:row"), ProgressDescription = "" });
			cell.UpdateCell (left);
			Assert.All (cell.ContentView.Subviews.OfType<UIImageView> ().Take (2), image => Assert.True (image.Hidden));
		}

		[Fact]
		public void TheBannerKeepsItsNewTitleAndATapRunsTheActionOnce ()
		{
			var controller = new UIViewController ();
			UILabel title = null;
			var button = new BtnBannerText ();
			var taps = 0;
			for (var i = 0; i < 2; i++)
				AnchoredNavigationBanner.UpdateBanner ("Sign in", "Go", controller, ref title, null, ref button, 100, 40, 0, buttonAction: () => taps++);
			button.SendActionForControlEvents (UIControlEvent.TouchUpInside);
			Assert.Equal (1, taps);
			Assert.Same (controller.View, title.Superview);
		}

		[Fact]
		public void TheProgressKnobStaysInsideItsView ()
		{
			// A 100 × 100 view with progress 0/2; the knob is the last subview, and its origin
			// must lie within the view's bounds.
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
			// A result with error text gets no table at all, while one with achievements gets
			// exactly one.
			var failed = new AchievementsCompletedVC (new AchievementsResult { ErrorText = "Unknown player" });
			var found = new AchievementsCompletedVC (new AchievementsResult { Achievements = new[] { done }.ToList () });

			Assert.Empty (failed.View.Subviews.OfType<UITableView> ());
			Assert.Single (found.View.Subviews.OfType<UITableView> ());
		}

		[Fact]
		public void TheBadgeHidesWithNothingCompletedAndTheRowWithNothingLeft ()
		{
			// heidi has nothing completed: there is no badge, so row 0 0 leaves the list open, and
			// the completed-list row and the 0/1 progress are still shown.
			var heidi = AppDriver.Last (Run (new AppDriver (), "heidi", "heidi-pw", "row 0 0"));
			var bob = AppDriver.Last (Run (new AppDriver (), "bob", "builder"));

			Assert.StartsWith ("== AchievementsVC", heidi);
			Assert.DoesNotContain ("LATEST BADGE", heidi);
			Assert.Contains ("row achievementsTableView 1 0: My Completed Achievements", heidi);
			Assert.Contains ("label messageLabel: 0/1", heidi);
			// bob shows the badge and Expert, but neither the completed-list row nor a row 0 in
			// section 3.
			Assert.Contains ("label title: Expert", bob);
			Assert.Contains ("LATEST BADGE", bob);
			Assert.DoesNotContain ("My Completed Achievements", bob);
			Assert.DoesNotContain ("row achievementsTableView 3 0", bob);
		}
	}
}
