using System;
using IXTADOR.IxneLio.iOS;
using Xunit;

namespace Tests
{
	public class FrontPageTests
	{
		[Fact]
		public void StartShowsTheTranslatedFrontPage ()
		{
			var screen = new AppDriver ().Run ("screen");

			Assert.Contains ("== FrontPageVC: Menu", screen);
			foreach (var line in new[] { "btnPlayMe: Shall we play?", "btnSettings: Settings", "btnAboutMe: About chess", "btnTrainWithMe: Training", "btnScores: Scores", "btnShop: Shop", "btnSignIn: Sign in", "btnLoginStatus: [logged_out.png]" })
				Assert.Contains ("button " + line, screen);
			Assert.DoesNotContain ("btnEvent", screen);
		}

		[Fact]
		public void LocalDataShowsTheUserLoggedInAndTheActiveEvent ()
		{
			var app = new AppDriver ();
			using (var db = app.LocalData ()) {
				db.Insert (new LocalUser { Id = Guid.NewGuid (), Username = "alice" });
				db.Insert (new LocalEvent { Name = "open", Start = DateTime.UtcNow.AddDays (-1), End = DateTime.UtcNow.AddDays (1) });
			}

			var screen = app.Run ("screen");

			Assert.Contains ("button btnLoginStatus: [logged_in.png]", screen);
			Assert.Contains ("button btnSignIn: Log out", screen);
			Assert.Contains ("button btnEvent: Free for all", screen);
		}
	}
}
