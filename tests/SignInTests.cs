/*
 * Covers signing in and out: password login, wrong passwords, registering through the app, the
 * rules of FastRegistrationValidator, the social sign-in buttons, password reset, and keeping the
 * account across runs. App tests read the signed-in user from the local database with LoggedInUser
 * and check the front page with AssertFrontPageLoggedIn. Register builds a registration script
 * around a username and any extra picks, and always ends it with the register tap.
 * RegistrationRuleTests call the validator directly, with no app or server, changing one argument
 * of a complete form at a time.
 */
using System;
using System.Linq;
using System.Text.Json;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.Business;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class SignInTests
	{
		readonly ServerFixture server;

		public SignInTests (ServerFixture server)
		{
			this.server = server;
		}

		static string LoggedInUser (AppDriver app)
		{
			// Returns the username of the single local user, or null when no user is stored; more
			// than one stored user would throw.
			using (var db = app.LocalData ())
				return db.Table<LocalUser> ().SingleOrDefault ()?.Username;
		}

		static void AssertFrontPageLoggedIn (string screen)
		{
			Assert.StartsWith ("== FrontPageVC", screen);
			// Once logged in, the sign-in button reads Log out and the status image changes to the
			// logged-in one.
			Assert.Contains ("button btnSignIn: Log out", screen);
			Assert.Contains ("button btnLoginStatus: [logged_in.png]", screen);
		}

		static string[] Register (string username, params string[] more)
		{
			// Opens registration and dismisses its alert, fills in username, nickname, both
			// passwords and year, adds the extra commands, and taps register last so all picks
			// come before submitting.
			return new[] { "tap onClickSignIn:", "tap onClickRegister:", "alert 0", "type txtUsername " + username, "type txtNickname Nick", "type txtPassword1 secret1", "type txtPassword2 secret1", "type txtYear 1990" }.Concat (more).Append ("tap onClickRegister:").ToArray ();
		}

		[Fact]
		public void PasswordLogInGoesBackToTheFrontPageLoggedIn ()
		{
			var app = new AppDriver ();
			var output = app.Run ("tap onClickSignIn:", "type txtUsername alice", "type txtPassword wonderland", "tap onClickLogin:");

			AssertFrontPageLoggedIn (AppDriver.Last (output));
			Assert.Equal ("alice", LoggedInUser (app));
		}

		[Fact]
		public void AWrongPasswordIsRefusedWithTheScreensAlert ()
		{
			var app = new AppDriver ();
			// With a wrong password the screen stays on SignInVC, showing the password error image
			// and the alert, and no user is stored.
			var screen = AppDriver.Last (app.Run ("tap onClickSignIn:", "type txtUsername alice", "type txtPassword guess", "tap onClickLogin:"));

			Assert.StartsWith ("== SignInVC", screen);
			Assert.Contains ("image imgErrorPassword: alert_yellow.png", screen);
			Assert.Contains ("alert: Logging in did not work - The password is not right.", screen);
			Assert.Null (LoggedInUser (app));
		}

		[Fact]
		public void RegisteringANewUserLogsItIn ()
		{
			// A random eight-character suffix keeps each run's username unused on the server.
			var username = "user" + Guid.NewGuid ().ToString ("N").Substring (0, 8);
			var app = new AppDriver ();
			// Picks entry 3 of the country list, entry 1 of gender and entry 2 of month; the
			// output lists the country choices with their indexes.
			var output = app.Run (Register (username, "tap onClickCountry:", "alert 3", "tap onClickGender:", "alert 1", "tap onClickMonth:", "alert 2"));

			Assert.Contains ("  3: Netherlands", output);
			Assert.Contains ("button btnMonth: mrt", output);
			AssertFrontPageLoggedIn (AppDriver.Last (output));
			Assert.Equal (username, LoggedInUser (app));
		}

		[Fact]
		public void RegisteringATakenNameOrWithoutTheChoicesIsRefused ()
		{
			// No country, gender or month is chosen: those errors show, while the username is
			// accepted.
			var missing = AppDriver.Last (new AppDriver ().Run (Register ("user" + Guid.NewGuid ().ToString ("N").Substring (0, 8))));
			// Every choice is made but the username is taken, so only the username error shows.
			var taken = AppDriver.Last (new AppDriver ().Run (Register ("alice", "tap onClickCountry:", "alert 0", "tap onClickGender:", "alert 0", "tap onClickMonth:", "alert 0")));

			Assert.StartsWith ("== RegisterVC", missing);
			Assert.Contains ("image imgErrorCountry", missing);
			Assert.Contains ("image imgErrorMonth", missing);
			Assert.Contains ("button btnGender: Kies je geslacht", missing);
			Assert.DoesNotContain ("image imgErrorUsername", missing);
			Assert.StartsWith ("== RegisterVC", taken);
			Assert.Contains ("image imgErrorUsername", taken);
			Assert.DoesNotContain ("image imgErrorCountry", taken);
		}

		[Fact]
		public void FacebookSignsInTheStandInAccount ()
		{
			var app = new AppDriver ();
			// Splits the output at the trainer change tap: the first part holds the screen after
			// the Facebook sign-in, and the second part starts with the trainers screen.
			var screens = app.Run ("tap onClickSignIn:", "tap onClickFacebook:", "tap btnTrainerChange").Split ("> tap btnTrainerChange");

			Assert.Contains ("== TrainWithMeVC: Train with me\nrow tableView 0 0: Hop in and squat\nrow tableView 1 0: Strength", screens[0]);
			Assert.Contains ("button btnTrainerChange", screens[0]);
			Assert.StartsWith ("\n== TrainersVC", screens[1]);
			Assert.StartsWith ("femke", LoggedInUser (app));
			using (var db = app.LocalData ())
				Assert.Contains (db.Table<Identity> ().ToList (), p => p.Nickname == "Femke");
		}

		[Fact]
		public void ACancelledFacebookLogInSaysSo ()
		{
			var app = new AppDriver ();
			// This environment value makes the sign-in come back cancelled; after the alert is
			// dismissed, a tap on the login button must still be accepted.
			app.Environment["SIGNIN_STANDIN"] = "cancel";
			var output = app.Run ("tap onClickSignIn:", "tap onClickFacebook:", "alert 0", "tap btnLogin");

			Assert.Contains ("alert: Facebook login - The Facebook login was cancelled.", output);
			Assert.DoesNotContain ("not taking touches", output);
			Assert.Null (LoggedInUser (app));
		}

		[Fact]
		public void GoogleSignsInTheLinkedAccount ()
		{
			var app = new AppDriver ();
			// Google sign-in lands on the tab bar, not on the front page.
			var screen = AppDriver.Last (app.Run ("tap onClickSignIn:", "tap onClickGoogle:"));

			Assert.StartsWith ("== UITabBarController", screen);
			Assert.Equal ("alice", LoggedInUser (app));
		}

		[Fact]
		public void TwitterSignsInTheExistingAccount ()
		{
			var app = new AppDriver ();
			// alert 1 picks the second choice, Existing account, and back then returns to the
			// front page.
			var output = app.Run ("tap onClickSignIn:", "tap onClickTwitter:", "alert 1", "back");

			Assert.Contains ("  1: Existing account", output);
			AssertFrontPageLoggedIn (AppDriver.Last (output));
			Assert.StartsWith ("teun", LoggedInUser (app));
		}

		[Fact]
		public void AskingAPasswordResetIsRecordedByTheServer ()
		{
			var screen = AppDriver.Last (new AppDriver ().Run ("tap onClickSignIn:", "tap onClickForgot:", "type txtEmail alice@example.com", "tap onClickSubmit:"));

			Assert.StartsWith ("== ForgotVC", screen);
			Assert.Contains ("alert: E-mail sent - Check your e-mail", screen);
			// Reads the reset requests the server recorded; one of them must name the typed e-mail
			// and be marked as found.
			var resets = JsonDocument.Parse (server.Get ("accounts/resetpassword")).RootElement.EnumerateArray ();
			Assert.Contains (resets, r => r.GetProperty ("usernameOrEmail").GetString () == "alice@example.com" && r.GetProperty ("found").GetBoolean ());
			// An unknown address gets the server's refusal instead.
			var unknown = AppDriver.Last (new AppDriver ().Run ("tap onClickSignIn:", "tap onClickForgot:", "type txtEmail nobody@example.com", "tap onClickSubmit:"));
			Assert.Contains ("alert: Something went wrong - No account has this username or e-mail.", unknown);
		}

		[Fact]
		public void TheSignedInAccountIsKeptAcrossARestart ()
		{
			var app = new AppDriver ();
			// Signs in with a different account in a separate run, so the next run must find that
			// account kept.
			app.Run ("tap onClickSignIn:", "type txtUsername trainer", "type txtPassword coaching", "tap onClickLogin:");
			// Split on "\n> ", index 0 is what came before the first command, so screens[3]
			// follows "wait 500" on the highscores screen and screens[11] follows the final "alert
			// 0", where the chosen background shows.
			var screens = app.Run ("tap onClickScores:", "tap onClickHighscores:", "wait 500", "back", "tap onClickPlayMe:", "tap onClickPlay:", "wait 500",
				"tap Options", "tap onClickChangeBP:", "alert 0", "alert 0").Split ("\n> ");

			// The names must appear in order with no alert, which means the highscores request was
			// made with the kept account.
			Assert.Matches ("label name: Alice\n(.*\n)*label name: Bob\n", screens[3]);
			Assert.DoesNotContain ("alert:", screens[3]);
			Assert.Contains ("image backgroundView: Backgrounds/pattern1 ", screens[11]);
		}

		[Fact]
		public void SigningOutFromTheFrontPage ()
		{
			var app = new AppDriver ();
			// Tapping sign-in while logged in logs the user out.
			var screen = AppDriver.Last (app.Run ("tap onClickSignIn:", "type txtUsername alice", "type txtPassword wonderland", "tap onClickLogin:", "tap onClickSignIn:"));

			Assert.Contains ("alert: Logged out - You have been logged out.", screen);
			Assert.Contains ("button btnSignIn: Sign in", screen);
			Assert.Contains ("button btnLoginStatus: [logged_out.png]", screen);
			Assert.Null (LoggedInUser (app));
		}
	}

	public class RegistrationRuleTests
	{
		/// <summary>
		/// The defaults form a complete, valid registration, and each test overrides only the
		/// fields it checks.
		/// </summary>
		static FastRegistrationValidator Check (string username = "bert", string password1 = "secret1", string password2 = "secret1", string gender = "M", string country = "NL", int month = 3, int year = 1990, bool webValidated = false)
		{
			var validator = new FastRegistrationValidator ();
			validator.CheckInputs (username, password1, password2, "Bert", gender, country, month, year, webValidated);
			return validator;
		}

		[Fact]
		public void ACompleteFormPasses ()
		{
			Assert.True (Check ().IsValid);
		}

		[Fact]
		public void CountryGenderAndMonthMustBeChosen ()
		{
			var validator = Check (gender: "", country: "", month: 0);

			Assert.True (validator.CountryError && validator.GenderError && validator.MonthError);
			Assert.False (validator.UsernameError || validator.Password1Error || validator.YearError);
			// Month 13 is rejected as out of range, the same as 0.
			Assert.True (Check (month: 13).MonthError);
		}

		[Fact]
		public void PasswordsMustBeLongEnoughAndEqual ()
		{
			// Five characters is too short for the first password, while a mismatch flags only the
			// second password.
			Assert.True (Check (password1: "short", password2: "short").Password1Error);
			Assert.True (Check (password2: "secret2").Password2Error);
			Assert.False (Check (password2: "secret2").Password1Error);
		}

		[Fact]
		public void AUsernameNeedsThreeCharactersWithoutSpacesUnlessTheWebSiteValidatedIt ()
		{
			Assert.True (Check (username: "bo").UsernameError);
			Assert.True (Check (username: "bert jan").UsernameError);
			// With webValidated true, even an empty username passes.
			Assert.False (Check (username: "", webValidated: true).UsernameError);
		}

		[Fact]
		public void AServerRefusalMarksTheUsername ()
		{
			var validator = new FastRegistrationValidator ();

			// CheckResult returns false for the Username_not_available code and flags only the
			// username.
			Assert.False (validator.CheckResult (new IXTADOR.IxneLio.Shared.Business.ReturnResults.RegistrationResult { Result = IXTADOR.IxneLio.Shared.Business.ReturnResults.ResultCode.Username_not_available }));
			Assert.True (validator.UsernameError);
			Assert.False (validator.CountryError);
		}
	}
}
