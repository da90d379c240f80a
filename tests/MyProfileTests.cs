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
			Assert.Contains ("field txtNickname: Alice\nimage imgErrorNickname: alert_yellow.png", screen);
			Assert.Contains ("field txtEmail: alice@example.com\nfield txtYear: 1990\nbutton btnMonth: April\nbutton btnCountry: Netherlands\nbutton btnGender: Female\nbutton btnPrivacy: Public", screen);
			Assert.DoesNotContain ("imgErrorEmail", screen);
			Assert.DoesNotContain ("imgErrorYear", screen);
		}

		[Fact]
		public void AChoiceOpensTheFormWithTheFourValues ()
		{
			var screen = AppDriver.Last (Profile ("tap onClickGender:"));

			Assert.StartsWith ("== RegisterFormVC", screen);
			Assert.Contains ("label UILabel: Netherlands\nlabel UILabel: April\nlabel UILabel: Female\nlabel UILabel: Public", screen);
		}
	}
}
