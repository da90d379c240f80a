/*
 * Opens the profile screen from the settings list, signed in or not, and checks its fields, error
 * marks, choice form and photo flow in AppDriver's transcript. Profile signs in first and waits
 * for the load before the test's own commands run.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Alice's own profile from the settings Profile row.
	/// </summary>
	[Collection ("Server")]
	public class MyProfileTests
	{
		readonly ServerFixture server;

		public MyProfileTests (ServerFixture server)
		{
			this.server = server;
		}

		static string Profile (params string[] commands)
		{
			return new AppDriver ().Run (new[] { "tap onClickSignIn:", "type txtUsername alice", "type txtPassword wonderland", "tap onClickLogin:", "tap onClickSettings:", "row 1 1", "wait 300" }.Concat (commands).ToArray ());
		}

		[Fact]
		public void TheProfileRowShowsHerValuesAndMarksTheShortNickname ()
		{
			var screen = AppDriver.Last (Profile ());

			Assert.StartsWith ("== MyProfileVC", screen);
			// The nickname is filled yet still marked, so the mark is not only for empty fields.
			Assert.Contains ("field txtNickname: Alice\nimage imgErrorNickname: alert_yellow.png", screen);
			Assert.Contains ("field txtEmail: alice@example.com\nfield txtYear: 1990\nbutton btnMonth: April\nbutton btnCountry: Netherlands\nbutton btnGender: Female\nbutton btnPrivacy: Public", screen);
			Assert.DoesNotContain ("imgErrorEmail", screen);
			Assert.DoesNotContain ("imgErrorYear", screen);
		}

		[Fact]
		public void SignedOutTheLoadFailsWithAnAlertAndEveryEmptyFieldIsMarked ()
		{
			// Signed out, the load fails, so every field stays empty and is marked.
			var screen = AppDriver.Last (new AppDriver ().Run ("tap onClickSettings:", "row 1 1", "wait 300"));

			foreach (var mark in new[] { "imgErrorNickname", "imgErrorEmail", "imgErrorYear", "imgErrorMonth", "imgErrorCountry" })
				Assert.Contains ("image " + mark + ": alert_yellow.png", screen);
			Assert.Contains ("alert: failtitle - Play a game first", screen);
		}

		[Fact]
		public void AChoiceOpensTheFormWithTheFourValues ()
		{
			var screen = AppDriver.Last (Profile ("tap onClickGender:"));

			Assert.StartsWith ("== RegisterFormVC", screen);
			Assert.Contains ("label UILabel: Netherlands\nlabel UILabel: April\nlabel UILabel: Female\nlabel UILabel: Public", screen);
		}

		[Fact]
		public void CameraHasNoCameraAndAlbumUploadsAndShowsThePhoto ()
		{
			// The first camera tap takes choice 0 and dismisses the no-camera alert; the second
			// takes choice 1, the album.
			var output = Profile ("tap onClickCamera:", "alert 0", "alert 0", "tap onClickCamera:", "alert 1", "tap photo", "wait 300");

			Assert.Contains ("alert: No camera - This device has no camera.", output.Substring (output.IndexOf ("> alert 0")));
			// Adding 10 skips the echoed "> alert 1" line, nine characters plus the newline, so
			// the picker's screen header comes first.
			Assert.StartsWith ("== UIImagePickerController", output.Substring (output.IndexOf ("> alert 1") + 10));
			Assert.Contains ("image photo: downloaded", AppDriver.Last (output));
		}
	}
}
