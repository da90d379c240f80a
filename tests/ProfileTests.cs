/*
 * Signs in as one of several players, opens the social bell and follows its rows to the requesting
 * players' profiles, then checks profile rows, follow toggling, follower lists and blocking in
 * AppDriver's transcript and on the server. After keeps everything from the first echoed match to
 * the end, so a repeated command such as "wait 300" always selects its first occurrence and later
 * screens stay visible. One test instead builds the block options in process on the app's main
 * loop and must restore the global state it changes.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Business;
using UIKit;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Players' profiles from olga's bell (ivan and quinn ask to follow her; olga asks quinn), players no other test changes.
	/// </summary>
	[Collection ("Server")]
	public class ProfileTests
	{
		readonly ServerFixture server;

		public ProfileTests (ServerFixture server)
		{
			this.server = server;
		}

		static string Bell (string user, string password, params string[] commands)
		{
			return new AppDriver ().Run (new[] { "tap onClickSignIn:", "type txtUsername " + user, "type txtPassword " + password, "tap onClickLogin:", "tap Social", "tap socialBell" }.Concat (commands).ToArray ());
		}

		static string After (string output, string command) => output.Substring (output.IndexOf ("> " + command, StringComparison.Ordinal));

		[Fact]
		public void ABellRowOpensTheRequestersProfileAndViewGamesHisGames ()
		{
			var output = Bell ("olga", "otter", "row 0 1", "wait 300", "row 1 1", "wait 300");

			// The first wait follows bell row 0 1, so this is the requester's profile; row 1 1
			// then opens his games.
			var profile = After (output, "wait 300");
			Assert.Contains ("row userProfileTableView 0 0: Ivan\nimage UIImageView: ic_avatar_default.png", profile);
			Assert.Contains ("button StatsNavigationButton: Followers\nlabel countingLabel: 1", profile);
			Assert.Contains ("row userProfileTableView 1 4: Ranking | Place 9 of 9 - 5 points", profile);
			Assert.Contains ("== GameInformationView: Games\nlabel UILabel: 2026-", After (output, "row 1 1"));
		}

		[Fact]
		public void StartAndStopFollowingChangeWhomOlgaFollows ()
		{
			// Three visits to the same profile: before following, after Start following (seen from
			// the first back), and after Stop following (the last screen).
			var output = Bell ("olga", "otter", "row 0 1", "wait 300", "row 1 3", "back", "row 0 1", "wait 300", "row 1 3", "back", "row 0 1", "wait 300");

			Assert.Contains ("row userProfileTableView 1 3: Start following", After (output, "wait 300"));
			var following = After (output, "back");
			Assert.Contains ("label countingLabel: 2", following);
			Assert.Contains ("row userProfileTableView 1 3: Stop following", following);
			Assert.Contains ("row userProfileTableView 1 3: Start following", AppDriver.Last (output));
		}

		[Fact]
		public void TheFollowersCountOpensHisListsAndTheArrowTheOtherList ()
		{
			var output = Bell ("olga", "otter", "row 0 1", "wait 300", "tap 1 0 Followers", "tap FOLLOWING", "tap →", "wait 300");

			Assert.Contains ("== InspectSocialConnectionsVC", After (output, "tap 1 0 Followers"));
			Assert.StartsWith ("== InspectUserFollowersVC: Ivan", AppDriver.Last (output));
			Assert.Matches ("row UserConnectionsTable 0 0: Followers \\d+\nrow UserConnectionsTable 0 1: Quinn", AppDriver.Last (output));
		}

		[Fact]
		public void BlockHidesOlgaFromQuinnAndUnblockShowsHerAgain ()
		{
			// The second Menu tap, after the block, shows the button's new label.
			var blocking = Bell ("olga", "otter", "row 0 0", "wait 300", "tap Menu", "tap blockPlayerButton", "wait 300", "tap Menu");
			Assert.Contains ("button blockPlayerButton: Block player", After (blocking, "tap Menu"));
			Assert.Contains ("button blockPlayerButton: Unblock player", AppDriver.Last (blocking));
			Assert.Contains ("olga blocks quinn", server.Get ("connections/blocks"));

			Assert.Contains ("label UILabel: This player is not available.", AppDriver.Last (Bell ("quinn", "quartz", "row 0 0", "wait 300")));

			Bell ("olga", "otter", "row 0 0", "wait 300", "tap Menu", "tap blockPlayerButton", "wait 300");
			Assert.DoesNotContain ("olga blocks quinn", server.Get ("connections/blocks"));
			Assert.DoesNotContain ("not available", AppDriver.Last (Bell ("quinn", "quartz", "row 0 0", "wait 300")));
		}

		/// <summary>
		/// On the app's main loop, here the test's own thread: the block button lies on the phone's screen, and a block the
		/// server refuses (a player it does not know) keeps the options open with its message and reports no block.
		/// </summary>
		[Fact]
		public void TheBlockButtonIsOnTheScreenAndARefusedBlockKeepsTheOptions ()
		{
			// The host's main loop is not public, so it is reached by reflection.
			var loop = typeof (UIView).Assembly.GetType ("IOSHost.MainLoop");
			var shared = typeof (UIApplication).GetProperty ("SharedApplication");
			var app = shared.GetValue (null);
			var context = SynchronizationContext.Current;
			// The previous application and synchronization context are kept for the finally block;
			// an application is created only when none exists.
			shared.SetValue (null, app ?? new UIApplication ());
			loop.GetMethod ("Start").Invoke (null, null);
			try {
				var reported = false;
				// The server does not know this username; the callback only records whether a
				// block was reported.
				var options = new InspectUserProfileOptionsVC ("nobody", UserConnectionStatus.None, s => reported = true);
				var button = options.View.Subviews.OfType<UIButton> ().Single ();
				options.ViewDidLayoutSubviews ();
				Assert.InRange<double> (button.Frame.Right, 0, UIScreen.MainScreen.Bounds.Width);
				Assert.InRange<double> (button.Frame.Y, 0, UIScreen.MainScreen.Bounds.Height);

				button.SendActionForControlEvents (UIControlEvent.TouchUpInside);
				// Pumps the loop in slices while an activity indicator shows, at most 100 times,
				// so a request that never ends cannot hang the test.
				for (int i = 0; i < 100 && options.View.Subviews.OfType<UIActivityIndicatorView> ().Any (); i++)
					loop.GetMethod ("RunFor").Invoke (null, new object[] { 100 });
				Assert.Contains (options.View.Subviews.OfType<UILabel> (), l => l.Text == "No such player.");
				Assert.False (reported);
			} finally {
				// Clearing mainThread and restoring the context and application undo the loop
				// start, so later tests see the state they had before.
				loop.GetField ("mainThread", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
				SynchronizationContext.SetSynchronizationContext (context);
				shared.SetValue (null, app);
			}
		}
	}
}
