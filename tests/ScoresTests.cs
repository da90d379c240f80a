/*
 * Drives the app through scripted commands against the shared test server and checks the scores
 * area: highscores, the full ranked list and its cache, statistics with event scores, the rating
 * screen, archived stats and the stored losses count. Most tests start from AliceOnScores, which
 * signs in and opens the scores screen, then read the printed screen text that AppDriver.Run
 * returns and pull label values out of it with Labels. Screens in the output are separated by "\n>
 * ", so indexing the split from the end ([^1], [^2] and so on) selects the screen printed after a
 * given command. The class fixture supplies a second app whose server runs no event.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using IXTADOR.IxneLio.iOS;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Being in the Server collection makes these tests run one after another with the other
	/// server-backed classes, never in parallel with them.
	/// </summary>
	[Collection ("Server")]
	public class ScoresTests : IClassFixture<NoEventServer>
	{
		/// <summary>
		/// The app whose server has no event going on, where the highscore rows open the full list.
		/// </summary>
		readonly string noEvent;

		/// <summary>
		/// xUnit creates NoEventServer once for the class and passes it to every test instance;
		/// only its App value is kept.
		/// </summary>
		public ScoresTests (NoEventServer server)
		{
			noEvent = server.App;
		}

		/// <summary>
		/// Command script shared by most tests: opens sign-in, types the fixed credentials, logs in
		/// and taps into the scores screen, so any later commands start from that screen.
		/// </summary>
		static readonly string[] AliceOnScores = { "tap onClickSignIn:", "type txtUsername alice", "type txtPassword wonderland", "tap onClickLogin:", "tap onClickScores:" };

		/// <summary>
		/// Puts the sign-in script in front of the given commands, runs them all in one app session
		/// and keeps only what AppDriver.Last returns, the final screen.
		/// </summary>
		static string Run (AppDriver app, params string[] commands) => AppDriver.Last (app.Run (AliceOnScores.Concat (commands).ToArray ()));

		/// <summary>
		/// Returns every value printed after "label &lt;name&gt;: " in screen order; for the line
		/// "label points: 150" and the name "points" it yields "150". The name goes into the
		/// pattern unescaped, so it must contain no regex characters.
		/// </summary>
		static string[] Labels (string screen, string name) => Regex.Matches (screen, "label " + name + ": (.*)").Select (m => m.Groups[1].Value).ToArray ();

		[Fact]
		public void HighscoresComeInTheServersOrderWithAlicesOwnRowLast ()
		{
			var screen = Run (new AppDriver (), "tap onClickHighscores:");

			// The eight names must come in exactly the server's order, so any sorting done by the
			// app would fail here.
			Assert.Equal (new[] { "Alice", "Bob", "Carol", "Dave", "Erin", "Frank", "Grace", "Heidi" }, Labels (screen, "name"));
			Assert.Equal ("150", Labels (screen, "points")[0]);
			// The user's own row sits at index 8 of section 0, after the eight ranked rows, and
			// carries the same 150 points as the first entry.
			Assert.Contains ("row tableViewHighscores 0 8: \nlabel ownName: Alice\nlabel ownPoints: 150", screen);
			Assert.DoesNotContain ("alert:", screen);
		}

		[Fact]
		public void HighscoresAskedSignedOutAreRefusedWithTheAlert ()
		{
			// No sign-in happens first, so the highscores request fails and the screen stays on
			// ScoresVC with the error alert.
			var screen = AppDriver.Last (new AppDriver ().Run ("tap onClickScores:", "tap onClickHighscores:"));

			Assert.StartsWith ("== ScoresVC", screen);
			Assert.Contains ("alert:  - Er is een storing ontdekt in de communicatie. Probeer het later a.u.b. opnieuw.", screen);
			Assert.DoesNotContain ("row tableViewHighscores", screen);
		}

		[Fact]
		public void AHighscoreRowOpensTheFullListRankedOrTheActiveEventsList ()
		{
			// Uses the no-event app, where a highscore row opens the full list, then taps row 1 of
			// that list; the whole output is kept to check that no touch was refused on the way.
			var output = new AppDriver (noEvent).Run (AliceOnScores.Concat (new[] { "tap onClickHighscores:", "row tableViewHighscores 0 2", "row tableView 0 1" }).ToArray ());
			var overall = AppDriver.Last (output);
			// With the default app, row 0 opens the running event's list instead, which has three
			// ranked entries.
			var winterCup = Run (new AppDriver (), "tap onClickHighscores:", "row tableViewHighscores 0 0");

			Assert.StartsWith ("== HighScoreListVC", overall);
			Assert.DoesNotContain ("not taking touches", output);
			// Positions run from 1 to 9 with no gaps, which means nine entries in all.
			Assert.Equal (Enumerable.Range (1, 9).Select (i => i.ToString ()), Labels (overall, "position"));
			Assert.Equal ("Ivan", Labels (overall, "name")[8]);
			Assert.Equal (new[] { "1", "2", "3" }, Labels (winterCup, "position"));
			Assert.Equal (new[] { "Bob", "Carol", "Alice" }, Labels (winterCup, "name"));
		}

		[Fact]
		public void TheFullListComesFromTheCacheBeforeTheServerAndTheNoConnectionBoxOnlyWithoutOne ()
		{
			// Goes back to the front page and taps sign-in, which logs out, and dismisses that
			// alert. It then reopens highscores while signed out, dismisses the failure alert and
			// opens row 1, so the full list can only come from what the app kept earlier.
			string[] signedOutFullList = { "back", "tap onClickSignIn:", "alert 0", "tap onClickScores:", "tap onClickHighscores:", "alert 0", "row tableViewHighscores 0 1" };
			// Here no full list was seen before, so the No connection alert shows and no rows are
			// drawn.
			var none = Run (new AppDriver (noEvent), new[] { "tap onClickHighscores:" }.Concat (signedOutFullList).ToArray ());
			// Here the full list was opened once while signed in, so the signed-out visit shows
			// all nine entries with no alert.
			var earlier = Run (new AppDriver (noEvent), new[] { "tap onClickHighscores:", "row tableViewHighscores 0 1", "back" }.Concat (signedOutFullList).ToArray ());

			Assert.StartsWith ("== HighScoreListVC", none);
			Assert.Contains ("alert: No connection - The highscores could not be loaded. Check your internet connection.", none);
			Assert.DoesNotContain ("row tableView", none);
			Assert.StartsWith ("== HighScoreListVC", earlier);
			Assert.DoesNotContain ("alert:", earlier);
			Assert.Equal (9, Labels (earlier, "position").Length);
		}

		[Fact]
		public void StatisticsShowAlicesGamesAndAHeaderRowOffersTheEventScores ()
		{
			var app = new AppDriver ();
			// Six commands follow the sign-in script: statistics, header row 1, join, back, scores
			// and statistics again. screens[^6] through screens[^1] are the screens printed after
			// each of them, in that order.
			var output = app.Run (AliceOnScores.Concat (new[] { "tap onClickStatistics:", "row tableViewStats 0 1", "tap onClickJoin:", "back", "tap onClickScores:", "tap onClickStatistics:" }).ToArray ());
			var screens = output.Split ("\n> ");
			var statistics = screens[^6];

			Assert.Contains ("row tableViewStats 0 0: Alice", statistics);
			Assert.Equal (new[] { "150", "5", "1232", "1" }, Labels (statistics, "countingLabel"));
			Assert.Contains ("row tableViewStats 0 1: 3 won - 1 drawn - 1 lost", statistics);
			Assert.Contains ("row tableViewStats 0 3: January Challenge | Place 2 - 30 points", statistics);
			// Before joining, the event's name and the join title are both absent from statistics.
			Assert.DoesNotContain ("Winter Cup", statistics);
			Assert.DoesNotContain ("lblJoinTitle", statistics);
			Assert.Contains ("label lblJoinTitle: Event scores", screens[^5]);
			Assert.Contains ("row tableViewStats 0 5: Winter Cup | Place 3 - 50 points", screens[^4]);
			// Once joined, the event scores stay shown on the next visit.
			Assert.Contains ("row tableViewStats 0 5: Winter Cup | Place 3 - 50 points", screens[^1]);
		}

		[Fact]
		public void TheHeadersRatingOpensAlicesRatingAndShareShowsItsText ()
		{
			var output = new AppDriver ().Run (AliceOnScores.Concat (new[] { "tap onClickStatistics:", "tap Rating", "tap shareButton" }).ToArray ());
			// [^2] is the screen printed after "tap Rating", because the share tap prints the
			// final one.
			var rating = output.Split ("\n> ")[^2];

			Assert.StartsWith ("tap Rating\n== RatingVC", rating);
			foreach (var line in new[] { "todayHeader: Today", "ratingToday: 1232", "ratingTodaySuffix: points", "gamesPlayed: 3W : 2L" })
				Assert.Contains ("label " + line + "\n", rating);
			// The count of players ranked lower must be at least 7: either a single digit from 7
			// to 9, or any number with two or more digits.
			Assert.Matches ("label ratedHigherThan: ([7-9]|\\d\\d+) Players\n", rating);
			Assert.StartsWith ("== UIActivityViewController: Share: Look at my live rating in IxneLio!\n", AppDriver.Last (output));
		}

		[Fact]
		public void AMateLostIsCountedAndAWinResetsTheCount ()
		{
			var app = new AppDriver ();
			// The app keeps its user defaults as a JSON file under its home directory, and the
			// test reads that file directly.
			var path = System.IO.Path.Combine (app.Home, "Library", "Preferences", "defaults.json");
			// AboutTests.FoolsMate plays a game that ends on the LoseVC screen.
			var output = app.Run (AboutTests.FoolsMate);
			// The file is read now, before the next run changes it.
			var lost = System.IO.File.ReadAllText (path);
			// Starts another game and wins it through the options menu; the win must reset the
			// count to 0.
			app.Run ("tap onClickPlayMe:", "alert 1", "tap onClickPlay:", "wait 500", "tap Options", "tap onClickWin:");

			Assert.StartsWith ("== LoseVC", AppDriver.Last (output));
			Assert.Contains ("\"LossesCount\":1", lost);
			Assert.Contains ("\"LossesCount\":0", System.IO.File.ReadAllText (path));
		}

		[Fact]
		public void LossesCountUntilAWinAndNotAfterCountingStops ()
		{
			// Works on the process's own standard defaults rather than an app session, so the stop
			// flag and the count are first set to a known start.
			var defaults = Foundation.NSUserDefaults.StandardUserDefaults;
			defaults.SetBool (false, "LossesStopCounting");
			LossesStorage.resetLosses ();

			// Each call is made with null and raises the count by one while counting is on, so two
			// calls leave 2.
			LossesStorage.addLoss (null);
			LossesStorage.addLoss (null);
			var twoLost = defaults.IntForKey ("LossesCount");
			LossesStorage.resetLosses ();
			var won = defaults.IntForKey ("LossesCount");
			// After stopCounting, a further addLoss leaves the count at 0.
			LossesStorage.stopCounting ();
			LossesStorage.addLoss (null);

			Assert.Equal (2, (int)twoLost);
			Assert.Equal (0, (int)won);
			Assert.Equal (0, (int)defaults.IntForKey ("LossesCount"));
		}

		[Fact]
		public void AnArchivedRowOpensItsArchiveAndBackCloses ()
		{
			// Row 4 is an archived entry: tapping it opens ArchivedStatsVC, and Back returns to
			// the scores screen.
			var output = new AppDriver ().Run (AliceOnScores.Concat (new[] { "tap onClickStatistics:", "row tableViewStats 0 4", "tap Back" }).ToArray ());
			// [^2] is the archive screen, printed before "tap Back".
			var archive = output.Split ("\n> ")[^2];

			Assert.StartsWith ("row tableViewStats 0 4\n== ArchivedStatsVC", archive);
			Assert.Contains ("row tableViewStats 0 3: January Challenge | Place 2 - 30 points", archive);
			Assert.Contains ("row tableViewStats 0 4: December Open | Place 2 - 50 points", archive);
			Assert.DoesNotContain ("Winter Cup", archive);
			Assert.StartsWith ("== ScoresVC", AppDriver.Last (output));
		}
	}
}
