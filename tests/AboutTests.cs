/*
 * Checks the settings and about pages by running command scripts through AppDriver (taps, table
 * rows, board drags, waits and alert choices) and searching the printed screen transcript. Two
 * tests skip the driver: they build controllers from the Main storyboard and either pump the
 * host's main loop by reflection or count gesture recognizers directly. The rating tests seed the
 * rounds counter, play a short game and then read the saved defaults.json under the app's home
 * folder. The "Server" collection makes xUnit run these tests one after another, never in parallel
 * with others in that collection.
 */
using System.Globalization;
using System.Linq;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class AboutTests
	{
		/// <summary>
		/// Shared opening: tap the settings button, then pick table row 3 1; each test appends its
		/// own commands.
		/// </summary>
		static readonly string[] ToAbout = { "tap onClickSettings:", "row 3 1" };

		/// <summary>
		/// Turns a square such as "f2" into the point at its centre on a 365-point board of 8
		/// squares a side, file a at the left and rank 8 at the top: f2 gives (5.5 × 45.625, 6.5 ×
		/// 45.625) = "250.9375 296.5625". The invariant culture keeps '.' as the decimal mark
		/// inside the command text.
		/// </summary>
		static string Centre (string square) => ((square[0] - 'a' + 0.5) * 365 / 8.0).ToString (CultureInfo.InvariantCulture) + " " + ((7.5 - (square[1] - '1')) * 365 / 8.0).ToString (CultureInfo.InvariantCulture);

		/// <summary>A game on the board that black mates in two.</summary>
		internal static readonly string[] FoolsMate = new[] { "tap onClickPlayMe:", "alert 1", "tap onClickPlay:", "wait 500" }
			.Concat (new[] { "f2f3", "c2c3", "g2g4" }.SelectMany (m => new[] { "drag boardView " + Centre (m.Substring (0, 2)) + " " + Centre (m.Substring (2, 2)), "wait 1500" })).ToArray ();

		[Fact]
		public void NewsShowsTheFeedAndARowOpensItsLink ()
		{
			// The 500 ms wait comes before the row is picked, and the final screen's url line
			// shows the link that row 0 0 opened.
			var output = new AppDriver ().Run (ToAbout.Concat (new[] { "tap onClickNews:", "wait 500", "row 0 0" }).ToArray ());

			Assert.Contains ("== NewsVC", output);
			Assert.Contains ("row tableView 0 1: The weekend event starts on Saturday. | 2026-12-10", output);
			Assert.Contains ("url: https://twitter.example/ixnelio/status/1", AppDriver.Last (output));
		}

		[Fact]
		public void TheNewsSpinnerStopsOnEveryVisit ()
		{
			// MainLoop lives in the UIKit host assembly and is reached only by reflection; Start
			// takes over this thread, which is why the current synchronization context is saved
			// first and put back in the finally block.
			var loop = typeof (UIKit.UIView).Assembly.GetType ("IOSHost.MainLoop");
			var context = System.Threading.SynchronizationContext.Current;
			loop.GetMethod ("Start").Invoke (null, null);
			try {
				// Two visits with fresh controllers prove the spinner is removed on a second visit
				// too, not only the first.
				for (var visit = 0; visit < 2; visit++) {
					var news = (IXTADOR.IxneLio.iOS.NewsVC)UIKit.UIStoryboard.FromName ("Main", null).InstantiateViewController ("NewsVC");
					new UIKit.UINavigationController (news);
					Assert.NotNull (news.View);
					news.ViewDidAppear (false);
					// Pumps the loop in 100 ms slices, at most 50 times (about 5 s), until the
					// right bar button, the spinner, is gone.
					for (int i = 0; i < 50 && news.NavigationItem.RightBarButtonItem != null; i++)
						loop.GetMethod ("RunFor").Invoke (null, new object[] { 100 });

					Assert.Null (news.NavigationItem.RightBarButtonItem);
				}
			} finally {
				// Clearing the private mainThread field keeps later tests from treating this
				// thread as the main loop.
				loop.GetField ("mainThread", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue (null, null);
				System.Threading.SynchronizationContext.SetSynchronizationContext (context);
			}
		}

		[Fact]
		public void TwitterShowsTheAccountAndItsTweets ()
		{
			var screen = AppDriver.Last (new AppDriver ().Run (ToAbout.Concat (new[] { "tap onClickTwitter:", "wait 500" }).ToArray ()));

			Assert.Contains ("== TwitterVC: Twitter", screen);
			// The account sits in the first section and the tweets follow in the second.
			Assert.Contains ("row tableView 0 0: IxneLio | @ixnelio", screen);
			Assert.Contains ("row tableView 1 0: Today's puzzle: mate in two. | 2026-12-12", screen);
		}

		[Fact]
		public void StoryShowsTheTutorialStories ()
		{
			var screen = AppDriver.Last (new AppDriver ().Run (ToAbout.Append ("tap onClickStory:").ToArray ()));

			// StartsWith demands that the first row, Overview, directly follows the title line.
			Assert.StartsWith ("== VideoVC: TUTORIAL\nrow tableView 0 0: Overview", screen);
		}

		[Fact]
		public void HowToPlayShowsTheStepsAndTheBlockOfTheUsersStatus ()
		{
			// Signed out, the page is opened straight from its button; the signed-in run logs in
			// first, then opens the rules, comes back and opens the upgrade page.
			var signedOut = AppDriver.Last (new AppDriver ().Run ("tap onClickAboutMe:"));
			var signedIn = new AppDriver ().Run ("tap onClickSignIn:", "type txtUsername alice", "type txtPassword wonderland", "tap onClickLogin:", "tap onClickAboutMe:", "tap onClickRules:", "back", "tap onClickUpgrade:");

			Assert.StartsWith ("== InfoVC: How to play", signedOut);
			Assert.Contains ("6.  Climb the levels and the scores.", signedOut);
			Assert.Contains ("label lblSignupTitle: Sign up", signedOut);
			// The signed-out page shows the sign-up block and no upgrade button; signed in it is
			// the other way round.
			Assert.DoesNotContain ("btnUpgrade", signedOut);
			Assert.Contains ("label lblUpgradeTitle: Upgrade", signedIn);
			Assert.DoesNotContain ("lblSignupTitle", signedIn);
			// Commands are echoed with "> ", so this shows that going back from the rules returns
			// to the info page.
			Assert.Contains ("> back\n== InfoVC", signedIn);
			Assert.Contains ("== TrainVC", signedIn);
			Assert.StartsWith ("== UpgradeVC", AppDriver.Last (signedIn));
		}

		[Fact]
		public void HowToPlaysSwipeOnTheSharedBarIsThereOnlyWhileThePageIsShown ()
		{
			// A plain root controller lets the info page be pushed on top, then covered and
			// uncovered; Swipes counts swipe recognizers on the navigation bar, which every page
			// of the stack shares.
			var nav = new UIKit.UINavigationController (new UIKit.UIViewController ());
			int Swipes () => nav.NavigationBar.GestureRecognizers.OfType<UIKit.UISwipeGestureRecognizer> ().Count ();
			nav.PushViewController ((IXTADOR.IxneLio.iOS.InfoVC)UIKit.UIStoryboard.FromName ("Main", null).InstantiateViewController ("InfoVC"), false);
			var shown = Swipes ();
			nav.PushViewController (new UIKit.UIViewController (), false);
			var covered = Swipes ();
			nav.PopViewController (false);
			var back = Swipes ();
			nav.PopViewController (false);

			// Expected trace: 1 while the page is shown, 0 once another page covers it, 1 after
			// that page is popped, 0 once the info page itself is popped.
			Assert.Equal (new[] { 1, 0, 1, 0 }, new[] { shown, covered, back, Swipes () });
		}

		[Fact]
		public void AGameEndingPastTenRoundsAsksForARatingAndRateNowOpensTheStore ()
		{
			// The saved rounds counter starts at 10, so the game below brings it to 11 and the
			// prompt appears.
			var app = SettingsTests.With (new { REGISTRATION_ROUNDSPLAYED = 10 });
			// Alert button 0 is "Rate now", the first of the three choices checked below.
			var output = app.Run (FoolsMate.Append ("alert 0").ToArray ());

			Assert.Contains ("alert: Enjoying the game? - Would you rate the app in the App Store?\n  0: Rate now\n  1: Later\n  2: No, thanks", output);
			Assert.Contains ("url: https://itunes.apple.com/app/idYOUR_APP_ID", AppDriver.Last (output));
			// The counter was raised from 10 to 11 and written to defaults.json under the app's
			// home folder.
			Assert.Contains ("\"REGISTRATION_ROUNDSPLAYED\":11", System.IO.File.ReadAllText (System.IO.Path.Combine (app.Home, "Library", "Preferences", "defaults.json")));
		}

		[Fact]
		public void TheTenthRoundIsCountedWithoutAPromptAndLaterStartsTheCountAgain ()
		{
			// Seeded at 9 the game makes the tenth round, which gives no prompt; seeded at 20 the
			// prompt does show.
			var tenth = SettingsTests.With (new { REGISTRATION_ROUNDSPLAYED = 9 });
			var later = SettingsTests.With (new { REGISTRATION_ROUNDSPLAYED = 20 });

			Assert.DoesNotContain ("Enjoying the game?", tenth.Run (FoolsMate));
			Assert.Contains ("\"REGISTRATION_ROUNDSPLAYED\":10", System.IO.File.ReadAllText (System.IO.Path.Combine (tenth.Home, "Library", "Preferences", "defaults.json")));
			// Alert button 1 is "Later", which puts the counter back to 0 instead of 21.
			later.Run (FoolsMate.Append ("alert 1").ToArray ());
			Assert.Contains ("\"REGISTRATION_ROUNDSPLAYED\":0", System.IO.File.ReadAllText (System.IO.Path.Combine (later.Home, "Library", "Preferences", "defaults.json")));
		}
	}
}
