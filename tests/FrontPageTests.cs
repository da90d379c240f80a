/*
 * Starts the app through AppDriver and checks the translated front page, the event button and its
 * list, the events kept in local storage when the server is unreachable, and the signed-in state
 * read from the local database. KeepOngoingEvents turns the model's completion callback into a
 * Task so tests can await it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using IXTADOR.IxneLio.iOS;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class FrontPageTests
	{
		[Fact]
		public void StartShowsTheTranslatedFrontPage ()
		{
			var screen = new AppDriver ().Run ("screen");

			Assert.Contains ("== FrontPageVC: Menu", screen);
			foreach (var line in new[] { "btnPlayMe: Shall we play?", "btnSettings: Settings", "btnAboutMe: About chess", "btnTrainWithMe: Training", "btnScores: Scores", "btnShop: Shop", "btnSignIn: Sign in", "btnLoginStatus: [logged_out.png]" })
				Assert.Contains ("button " + line, screen);
		}

		[Fact]
		public void TheServersEventGoingOnShowsTheEventButtonThatOpensTheEventList ()
		{
			var screens = new AppDriver ().Run ("tap onClickEvent:").Split ("\n> ");

			Assert.Contains ("button btnEvent: Free for all", screens[0]);
			Assert.Contains ("== EventOptionsVC", screens[1]);
			Assert.Contains ("section tableView 1: Ongoing", screens[1]);
		}

		static Task KeepOngoingEvents ()
		{
			// The model's callback completes the task, so awaiting it waits for the keep to
			// finish, with or without the server.
			var kept = new TaskCompletionSource ();
			new Model ().KeepOngoingEvents (kept.SetResult);
			return kept.Task;
		}

		[Fact]
		public async Task WithoutTheServerTheEventsKeptEarlierStand ()
		{
			await KeepOngoingEvents ();
			// The second call runs with the server unreachable and must leave the first call's
			// events in storage.
			await ServerFixture.Unreachable (KeepOngoingEvents);

			var data = (LocalStorageFile)new Model ().getData ();
			Assert.Equal (new[] { "Weekend event", "Club week" }, data.Events.Select (e => e.Name));
			Assert.Equal (1, data.EventId);
		}

		[Fact]
		public void LocalDataShowsTheUserLoggedInAndTheActiveEvent ()
		{
			var app = new AppDriver ();
			// The user row is written before the app runs, so the front page starts signed in.
			using (var db = app.LocalData ())
				db.Insert (new LocalUser { Id = Guid.NewGuid (), Username = "alice" });

			var screen = app.Run ("screen");

			Assert.Contains ("button btnLoginStatus: [logged_in.png]", screen);
			Assert.Contains ("button btnSignIn: Log out", screen);
			Assert.Contains ("button btnEvent: Free for all", screen);
		}
	}
}
