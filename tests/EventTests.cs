/*
 * Exercises the event list, event pages and joining through AppDriver runs, plus two screens built
 * in process on the app's main loop. Run puts the event button and, if a user is named, the
 * sign-in commands first, then splits the output at "\n> " and skips the pre-command output and
 * the sign-in screens, so index 0 is the list after the event button and index n follows the n-th
 * given command. OnMainLoop and RunUntil reach the host's main-loop type by reflection: OnMainLoop
 * starts the loop on the test thread and resets its state afterwards, and RunUntil runs it in
 * slices until a condition holds, so asynchronous loads finish before assertions.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class EventTests
	{
		/// <summary>
		/// The screens after the event button and after each command, signed in first as the user if one is named.
		/// </summary>
		static string[] Run (string user, string password, params string[] commands)
		{
			// With no user the sign-in part is empty and only the pre-command output is skipped.
			var signIn = user == null ? new string[0] : new[] { "tap onClickSignIn:", "type txtUsername " + user, "type txtPassword " + password, "tap onClickLogin:" };
			return new AppDriver ().Run (signIn.Concat (commands.Prepend ("tap onClickEvent:")).ToArray ()).Split ("\n> ").Skip (signIn.Length + 1).ToArray ();
		}

		[Fact]
		public void TheListSplitsJoinedOngoingAndUpcomingEvents ()
		{
			var screen = Run ("alice", "wonderland")[0];

			Assert.Contains ("== EventOptionsVC", screen);
			// at moves just past each text found, so each must appear after the previous one;
			// IndexOf returns -1 when missing, which makes at 0 and fails the assertion. "Club
			// week" is listed twice, under Joined and under Ongoing.
			var at = 0;
			foreach (var text in new[] { "section tableView 0: Joined", "Spring open", "Club week", "section tableView 1: Ongoing", "Club week", "Weekend event", "section tableView 2: Upcoming", "Summer cup", "Autumn rapid" })
				Assert.True ((at = screen.IndexOf (text, at, StringComparison.Ordinal) + 1) > 0, text + " missing or out of place in\n" + screen);
		}

		[Fact]
		public void AFinishedJoinedEventOpensTheScoresAndARunningOneTheBoard ()
		{
			// Row 0 0 of Joined is a finished event, row 0 1 a running one.
			var screens = Run ("alice", "wonderland", "row 0 0", "back", "row 0 1");

			Assert.Contains ("== HighScoreListVC", screens[1]);
			Assert.Contains ("== BoardVC", screens[3]);
		}

		[Fact]
		public void SignedOutRowsAskToLogInOrRegisterAndCancelKeepsTheList ()
		{
			// Alert entry 0 cancels and keeps the list, 1 opens sign-in, 2 opens registration;
			// screens[4] and [7] follow those choices.
			var screens = Run (null, null, "row 2 0", "alert 0", "row 1 0", "alert 1", "back", "row 2 0", "alert 2");

			Assert.Contains ("alert: You are not logged in", screens[1]);
			Assert.Contains ("alert: You are not logged in", screens[3]);
			Assert.Contains ("== SignInVC", screens[4]);
			Assert.Contains ("== RegisterVC", screens[7]);
		}

		[Fact]
		public void OngoingRowsOpenTheJoinPageUpcomingOnesTheEventPageAndTheWeekendEventANotice ()
		{
			// In order: join page, shop from its join button, back, front page, the list again, an
			// upcoming event's page, back, and the weekend event's notice in screens[8].
			var screens = Run ("alice", "wonderland", "row 1 0", "tap btnJoin", "back", "tap UnwindToMain:", "tap onClickEvent:", "row 2 1", "back", "row 1 1");

			Assert.Contains ("== JoinChallengeVC", screens[1]);
			Assert.Contains ("button btnJoin: Join", screens[1]);
			Assert.Contains ("label lblTitle: Join the challenge", screens[1]);
			Assert.Contains ("== ShopVC", screens[2]);
			Assert.Contains ("== FrontPageVC", screens[4]);
			Assert.Contains ("label lblTitle: Autumn rapid", screens[6]);
			Assert.DoesNotContain ("If Robin can see this", screens[6]);
			Assert.Contains ("label Notice:", screens[8]);
		}

		[Fact]
		public void TheEventPageShowsTheEventAndItsProductsButNotTheWorldwideSubscription ()
		{
			// Joining before choosing a product raises an alert; the product list in screens[4]
			// offers an entry product but no worldwide subscription, and the website link prints
			// its URL.
			var screens = Run ("alice", "wonderland", "row 2 0", "tap onClickJoin:", "alert 0", "tap onClickChooseProduct:", "back", "tap onClickWebsiteLink:");

			foreach (var line in new[] { "== EventVC: Events", "label lblTitle: Summer cup", "label lblTopText: The summer cup.", "image image: downloaded", "button btnChooseProduct: Choose product", "button btnJoin: Join" })
				Assert.Contains (line, screens[1]);
			Assert.Contains ("alert:  - Choose a product to join this event with.", screens[2]);
			Assert.Contains ("row TableView 0 0: Entry, $1.99", screens[4]);
			Assert.DoesNotContain ("worldwide", screens[4]);
			Assert.Contains ("url: http://www.website.example", screens[6]);
		}

		[Fact]
		public void JoiningShowsTheServersReplyAndAfterAPullTheEventIsListedAsJoinedAndOpensItsGame ()
		{
			// The first join succeeds and the second is refused; back on the list, section 0 is
			// absent until the pull drag reloads it.
			var screens = Run ("ruth", "rowing", "row 2 0", "tap onClickChooseProduct:", "row 0 0", "tap onClickJoin:", "alert 0", "tap onClickJoin:", "alert 0", "back", "drag tableView 100 10 100 200", "row 0 0");

			Assert.Contains ("alert: Event Successfully Joined", screens[4]);
			Assert.Contains ("alert: You have already joined this event.", screens[6]);
			Assert.DoesNotContain ("section tableView 0", screens[8]);
			// After the pull the joined event comes before the Ongoing header, its upcoming row is
			// marked *Joined*, and row 0 0 opens its board.
			Assert.True (screens[9].IndexOf ("Summer cup", StringComparison.Ordinal) < screens[9].IndexOf ("section tableView 1", StringComparison.Ordinal), screens[9]);
			Assert.Matches ("row tableView 2 0: \nlabel UILabel: Summer cup\n(label .*\n){2}label UILabel: \\*Joined\\*", screens[9]);
			Assert.Contains ("== BoardVC", screens[10]);
		}

		[Fact]
		public void JoiningIsRefusedFromAnotherCountry ()
		{
			// Index 2 follows the join tap, where the alert refuses a member from another country
			// and offers the profile.
			var abroad = Run ("pierre", "pebble", "row 2 0", "tap onClickJoin:")[2];

			Assert.Contains ("alert:  - Events are open to members from NL only.", abroad);
			Assert.Contains ("  0: Profile", abroad);
		}

		/// <summary>
		/// Looked up once by name in the UIKit assembly; both helpers call its static members
		/// through reflection.
		/// </summary>
		static readonly Type loop = typeof (UIView).Assembly.GetType ("IOSHost.MainLoop");

		/// <summary>
		/// Runs the test on the app's main loop, here the test's own thread; an exception the loop meets fails it.
		/// </summary>
		static void OnMainLoop (Action test)
		{
			// Saved first and restored in finally, together with clearing the loop's mainThread
			// field, so both are reset even when the test throws.
			var context = SynchronizationContext.Current;
			loop.GetMethod ("Start").Invoke (null, null);
			try {
				test ();
			} finally {
				loop.GetField ("mainThread", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
				SynchronizationContext.SetSynchronizationContext (context);
			}
		}

		static void RunUntil (Func<bool> done)
		{
			// At most 100 slices of RunFor(100); when done never holds it returns quietly, leaving
			// the failure to the assertions that follow.
			for (int i = 0; i < 100 && !done (); i++)
				loop.GetMethod ("RunFor").Invoke (null, new object[] { 100 });
		}

		[Fact]
		public void APullWithoutTheServerStopsTheSpinnerAndKeepsTheRows ()
		{
			OnMainLoop (() => {
				var list = new EventOptionsVC ();
				var spinner = list.View.Subviews.OfType<UIActivityIndicatorView> ().Single ();
				var table = list.View.Subviews.OfType<UITableView> ().Single ();
				// The first wait lets the initial load finish, so the refresh starts from a
				// settled list.
				RunUntil (() => !spinner.IsAnimating);
				// With the server unreachable, the refresh is sent and the loop runs until the
				// spinner stops.
				ServerFixture.Unreachable (() => {
					table.RefreshControl.SendActionForControlEvents (UIControlEvent.ValueChanged);
					RunUntil (() => !spinner.IsAnimating);
					return Task.CompletedTask;
				}).Wait ();

				Assert.False (spinner.IsAnimating);
				// Section 2 still has its 2 rows after the failed reload.
				Assert.Equal (2, (int)table.Source.RowsInSection (table, 2));
			});
		}

		[Fact]
		public void AnEventWhoseImageTheServerLacksShowsWithoutIt ()
		{
			OnMainLoop (() => {
				var page = (EventVC)UIStoryboard.FromName ("Main", null).InstantiateViewController ("EventVC");
				// The image path is one the server has no file for.
				page.currentEvent = new Event { Code = "LOST", Name = "Lost cup", UrlEventImage = "events/images/lost.png", Messages = new EventMessages () };
				new UINavigationController (page);
				page.ViewDidAppear (false);
				var title = page.View.Subviews.OfType<UILabel> ();
				// Runs the loop until the title label shows the event name, showing the page
				// filled in without the image.
				RunUntil (() => title.Any (l => l.Text == "Lost cup"));

				Assert.Contains (title, l => l.Text == "Lost cup");
			});
		}
	}
}
