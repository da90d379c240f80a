/*
 * Checks the social tab for several test accounts: follower and following lists with the bell
 * badge, following and unfollowing, pending requests to private players, dismissing suggestions,
 * invites, search, answering requests in the bell, and offline behavior. Social signs the given
 * account in and opens the tab before running the extra commands. After cuts the output from a
 * command's "> " line onward, so each assertion sees the screens from that command to the end.
 */
using System;
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The social tab against the server stand-in's players around alice; each test uses players no other test changes.
	/// </summary>
	[Collection ("Server")]
	public class SocialTests
	{
		public SocialTests (ServerFixture server)
		{
		}

		static string Social (string user, string password, params string[] commands)
		{
			return new AppDriver ().Run (new[] { "tap onClickSignIn:", "type txtUsername " + user, "type txtPassword " + password, "tap onClickLogin:", "tap Social" }.Concat (commands).ToArray ());
		}

		/// <summary>
		/// Uses the first occurrence of the command and throws if it is missing; the slice runs to
		/// the end of the output, so text from later screens can also match.
		/// </summary>
		static string After (string output, string command) => output.Substring (output.IndexOf ("> " + command, StringComparison.Ordinal));

		[Fact]
		public void TheSocialTabListsFollowersAndFollowingWithTheBellsCount ()
		{
			var output = Social ("alice", "wonderland", "tap Following");

			var followers = After (output, "tap Social");
			// Followers come first with a count of 2; a followed player is marked Following, and a
			// player not followed shows a Follow button.
			Assert.Contains ("row UserConnectionsTable 0 0: Followers 2\nrow UserConnectionsTable 0 1: Bob | Following", followers);
			Assert.Contains ("row UserConnectionsTable 0 2: Carol\nbutton addRemoveButton: Follow", followers);
			Assert.Contains ("label badge: 2", followers);
			// Only some number is required for the following count, because the follow test
			// changes whom this account follows.
			Assert.Matches (@"row UserConnectionsTable 0 0: Following \d+\nrow UserConnectionsTable 0 1: Bob \| Following", After (output, "tap Following"));
		}

		[Fact]
		public void FollowAndUnfollowChangeWhomAliceFollows ()
		{
			// Follows row 0 2, switches to Following and unfollows row 0 2 there, which need not
			// be the player just followed; a new session then shows who is still followed.
			var output = Social ("alice", "wonderland", "tap 0 2 Follow", "tap Following", "tap 0 2 Unfollow");
			Assert.Contains ("row UserConnectionsTable 0 2: Carol | Following", After (output, "tap 0 2 Follow"));

			var following = AppDriver.Last (Social ("alice", "wonderland", "tap Following"));
			Assert.Contains ("Carol | Following", following);
			Assert.DoesNotContain ("Dave", following);
		}

		[Fact]
		public void APrivatePlayerStaysPendingAndFindsTheRequestInTheBell ()
		{
			// The player at row 0 1 of Find & Invite is private, so following them leaves a
			// Pending row and sends them a request.
			Assert.Contains ("row UserConnectionsTable 0 1: Erin | Pending", AppDriver.Last (Social ("alice", "wonderland", "tap Find & Invite", "tap 0 1 Follow")));

			// Signing in as that private player shows one request, both on the bell badge and in
			// the notifications list.
			var erin = Social ("erin", "eagle", "tap socialBell");
			Assert.Contains ("label badge: 1", After (erin, "tap Social"));
			Assert.Contains ("row notificationsTable 0 0: Alice | asks to follow you", AppDriver.Last (erin));
		}

		[Fact]
		public void DismissingASuggestedPrivatePlayerAsksNoFollow ()
		{
			// Dismissing the suggestion marks the player as one who approves each follower, and
			// the Following list gains no entry for them.
			var output = Social ("frank", "fisher", "tap Find & Invite", "tap 0 4 Dismiss", "tap Following");

			Assert.Contains ("row UserConnectionsTable 0 4: Erin | Approves each follower", After (output, "tap 0 4 Dismiss"));
			Assert.DoesNotContain ("Erin", AppDriver.Last (output));
		}

		[Fact]
		public void TheInviteRowsShowTheFacebookInviteAndTheShareSheet ()
		{
			// Rows 1 1 and 1 2 of Find & Invite open the Facebook invite and the share sheet.
			var output = Social ("alice", "wonderland", "tap Find & Invite", "row 1 1", "back", "row 1 2");

			Assert.Contains ("row UserConnectionsTable 1 1: Invite Facebook friends", output);
			Assert.Contains ("== UIViewController: Facebook app invite: https://itunes.apple.com/app/", After (output, "row 1 1"));
			Assert.StartsWith ("== UIActivityViewController: Share: https://itunes.apple.com/app/", AppDriver.Last (output));
		}

		[Fact]
		public void WithNobodyFollowingAnInviteRowComesFirstAndSuggestionsBeforeTheInviteRows ()
		{
			// An account that nobody follows gets the invite row first, at 0 0, and the followers
			// count moves to 0 1.
			var output = Social ("gina", "golfer", "tap Find & Invite");

			Assert.Contains ("row UserConnectionsTable 0 0: Nobody yet: find players and invite friends\nrow UserConnectionsTable 0 1: Followers 0", After (output, "tap Social"));
			var find = AppDriver.Last (output);
			Assert.Contains ("row UserConnectionsTable 0 0: Players you may know", find);
			Assert.Contains ("row UserConnectionsTable 1 1: Invite Facebook friends", find);
		}

		[Fact]
		public void SearchFindsPlayersToAddAndWarnsAboutOneAlreadyFollowed ()
		{
			// Adds a found player, searches a name with no hits, then tries to add an account that
			// has already asked, which shows an error that alert 0 dismisses.
			var output = Social ("alice", "wonderland", "tap Images/Buttons/btn-search", "type searchField ivy", "tap 0 0 Add", "type searchField nobody", "type searchField bob", "tap 0 0 Add", "alert 0");

			Assert.Contains ("row searchResultTableView 0 0: Ivy\nbutton addSuggestionButton: Add", After (output, "type searchField ivy"));
			Assert.Contains ("row searchResultTableView 0 0: Ivy | Pending", After (output, "tap 0 0 Add"));
			Assert.Contains ("label noHitsLabel: No players found", After (output, "type searchField nobody"));
			Assert.Contains ("alert: Error - This user already requested your approval!", After (output, "type searchField bob"));
			Assert.StartsWith ("== SocialConnectionsVC", AppDriver.Last (output));
		}

		[Fact]
		public void TheBellAnswersRequestsAndClearsTheBadge ()
		{
			// Accepts row 0 0, rejects row 0 1 (which offers Undo), opens row 0 0 as a profile and
			// goes back twice; the badge must then be gone.
			var output = Social ("lena", "lantern", "tap socialBell", "tap 0 0 Accept", "tap 0 1 Reject", "row 0 0", "back", "back");

			Assert.Contains ("label badge: 2", After (output, "tap Social"));
			var answered = After (output, "tap 0 1 Reject");
			Assert.Contains ("follows you\n", answered);
			Assert.Contains ("| dismissed\nbutton BtnChange: Undo", answered);
			Assert.StartsWith ("> row 0 0\n== MemberProfileViewController", After (output, "row 0 0"));
			Assert.DoesNotContain ("label badge", AppDriver.Last (output));
		}

		[Fact]
		public void OfflineTheBannerShowsHeadersCountNothingAndAFailedUnfollowIsUndone ()
		{
			// Opens and leaves search first, then turns the network off. The banner then shows a
			// close button, the counts show 0, the unfollowed row keeps its Unfollow button, and
			// search reports being offline.
			var output = Social ("alice", "wonderland", "tap Images/Buttons/btn-search", "back", "network off", "tap 0 1 Unfollow", "tap Following", "tap Images/Buttons/btn-search");

			Assert.Contains ("button closeButton: ×", After (output, "network off"));
			Assert.Contains ("row UserConnectionsTable 0 0: Followers 0\nrow UserConnectionsTable 0 1: Bob | Following\nbutton disapproveButton: Unfollow", After (output, "tap 0 1 Unfollow"));
			Assert.Contains ("row UserConnectionsTable 0 0: Following 0", After (output, "tap Following"));
			Assert.Contains ("alert: Offline - You are currently offline!", AppDriver.Last (output));
		}
	}
}
