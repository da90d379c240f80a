/*
 * Drives the game board and the screens after a game, mostly through AppDriver scripts whose
 * transcript is split at each line starting "> ", so screens[n] is what the n-th command printed
 * and screens[0] what the launch printed. Top reads the first "== Name" header, which names the
 * screen on top. Indices therefore depend on the start sequence: ToTheBoard has four commands, so
 * a test's first command lands at index 5; the signed-in sequence has seven, so at index 8. Other
 * tests build controllers from the Main storyboard or seed LocalDataManager and Model directly,
 * and Observes checks the default notification center's private observer list.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Foundation;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared;
using UIKit;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class ResultScreenTests
	{
		static readonly string[] ToTheBoard = { "tap onClickPlayMe:", "alert 1", "tap onClickPlay:", "wait 500" };
		static readonly string[] SignedInToTheBoard = { "tap onClickSignIn:", "type txtUsername {0}", "type txtPassword {1}", "tap onClickLogin:", "tap onClickPlayMe:", "tap onClickPlay:", "wait 500" };

		readonly ServerFixture server;

		public ResultScreenTests (ServerFixture server)
		{
			this.server = server;
		}

		/// <summary>
		/// The multiline flag lets ^ match after every newline, so each echoed command starts a new
		/// piece.
		/// </summary>
		static string[] Screens (AppDriver app, string[] start, params string[] commands) => Regex.Split (app.Run (start.Concat (commands).ToArray ()), "(?m)^> ");

		static string[] Screens (params string[] commands) => Screens (new AppDriver (), ToTheBoard, commands);

		static string[] SignedIn (string user, string password, params string[] commands) => Screens (new AppDriver (), SignedInToTheBoard.Select (c => string.Format (c, user, password)).ToArray (), commands);

		static string Top (string screen) => Regex.Match (screen, "== (\\w+)").Groups[1].Value;

		/// <summary>
		/// Looks up the scene whose storyboard identifier equals the class name; the cast throws if
		/// that scene is another type.
		/// </summary>
		internal static T Scene<T> () where T : UIViewController => (T)UIStoryboard.FromName ("Main", null).InstantiateViewController (typeof (T).Name);

		/// <summary>Whether a notification observer of the default center still calls the controller.</summary>
		internal static bool Observes (object controller)
		{
			// Reads the private observers list by reflection and scans it under its lock, matching
			// an observer whose Handler delegate targets the controller.
			var observers = (System.Collections.IList)typeof (NSNotificationCenter).GetField ("observers", BindingFlags.NonPublic | BindingFlags.Instance).GetValue (NSNotificationCenter.DefaultCenter);
			lock (observers)
				return observers.Cast<object> ().Any (o => ((Delegate)o.GetType ().GetField ("Handler").GetValue (o)).Target == controller);
		}

		[Fact]
		public void TheMenuButtonLeavesTheBoardForThePlayMenuAlsoAfterARestart ()
		{
			var app = new AppDriver ();
			var screens = Screens (app, SignedInToTheBoard.Select (c => string.Format (c, "alice", "wonderland")).ToArray (), "tap Menu");
			var restarted = app.Run ("tap onClickPlayMe:");

			Assert.Contains ("bar button: Menu", screens[7]);
			Assert.Equal ("PlayMeVC", Top (screens[8]));
			Assert.Equal ("PlayMeVC", Top (AppDriver.Last (restarted)));
		}

		[Fact]
		public void AcceptingATwoButtonTutorialRunsItsAcceptAction ()
		{
			var accepted = false;
			var popUps = new System.Collections.Generic.LinkedList<IXTADOR.IxneLio.iOS.TutorialPopUp> ();
			popUps.AddLast (new IXTADOR.IxneLio.iOS.TutorialPopUp { Title = "Practice?", TwoButtonDialog = true, OnAccept = () => accepted = true });
			var overlay = new IXTADOR.IxneLio.iOS.TutorialOverlay (new CoreGraphics.CGRect (0, 0, 375, 667), popUps, null);

			overlay.Subviews.OfType<UIKit.UIButton> ().First ().SendActionForControlEvents (UIKit.UIControlEvent.TouchUpInside);
			Assert.True (accepted);
		}

		[Fact]
		public void ASavedLevelOpensItsGameOnceAndTheMenuStaysAfterIt ()
		{
			var app = new AppDriver ();
			Directory.CreateDirectory (Path.Combine (app.Home, "Library", "Preferences"));
			File.WriteAllText (Path.Combine (app.Home, "Library", "Preferences", "defaults.json"), "{\"LEVEL\": 2}");
			// Only the first five start commands run, so PlayMe at index 5 already opens the saved
			// level's board without the Play tap; Menu at index 6 returns to PlayMe.
			var screens = Screens (app, SignedInToTheBoard.Take (5).Select (c => string.Format (c, "alice", "wonderland")).ToArray (), "tap Menu");

			Assert.Equal ("BoardVC", Top (screens[5]));
			Assert.Equal ("PlayMeVC", Top (screens[6]));
		}

		[Fact]
		public void TheOptionsButtonOpensTheGameOptions ()
		{
			var options = Screens ("tap Options")[5];

			Assert.Equal ("GameOptionsVC", Top (options));
			Assert.Contains ("button btnOfferDraw: Offer a draw", options);
			Assert.Contains ("button btnChangeBP: Change the background", options);
		}

		[Fact]
		public void ExportCopiesTheMovesNoGoesBackAndInfoStillResigns ()
		{
			// Indices: 9 answers the export, 12 declines the draw with choice 1, 15 is choice 2 of
			// the resign prompt showing info, 16 confirms the resignation.
			var screens = Screens ("drag boardView 205 296 205 205", "wait 1500", "tap Options", "tap onClickExport:", "alert 0",
				"tap Options", "tap onClickOfferDraw:", "alert 1", "tap Options", "tap onClickResign:", "alert 2", "alert 0");

			// The drag from 205,296 to 205,205 is e4; any reply follows, and * ends an unfinished
			// game in PGN.
			Assert.Matches ("pasteboard: 1\\. e4 \\S+ \\*", screens[9]);
			Assert.Equal ("BoardVC", Top (screens[12]));
			Assert.Contains ("alert: Info - A draw or a resignation", screens[15]);
			Assert.Equal ("LoseVC", Top (screens[16]));
		}

		[Fact]
		public void AnOfferedDrawShowsTheDrawOnceOverTheGameOverScreen ()
		{
			// Index 7 accepts the draw; each back then goes one screen further: 8 the game-over
			// screen, 9 the board.
			var screens = Screens ("tap Options", "tap onClickOfferDraw:", "alert 0", "back", "back");

			Assert.Equal ("DrawVC", Top (screens[7]));
			Assert.Contains ("label lblQuote: Every chess master was once a beginner.", screens[7]);
			Assert.Equal ("GameOverVC", Top (screens[8]));
			Assert.Equal ("BoardVC", Top (screens[9]));
		}

		[Fact]
		public void ABackgroundNeedsManaOrATrainerAndWrapsAfterThe27th ()
		{
			// Without a trainer the change is refused: index 6 shows the mana alert, and the
			// answers at 7 and 8 return to the board without a background image.
			var refused = Screens ("tap Options", "tap onClickChangeBP:", "alert 1", "alert 0");
			var app = new AppDriver ();
			Directory.CreateDirectory (Path.Combine (app.Home, "Library", "Preferences"));
			File.WriteAllText (Path.Combine (app.Home, "Library", "Preferences", "defaults.json"), "{\"BoardPattern\": 26}");
			// Each change is Options, ChangeBP and two alert 0 answers, at indices 8 to 11 and 12
			// to 15; seeded at 26, the first change gives 27 and the second wraps to 1.
			var changed = Screens (app, SignedInToTheBoard.Select (c => string.Format (c, "trainer", "coaching")).ToArray (),
				"tap Options", "tap onClickChangeBP:", "alert 0", "alert 0", "tap Options", "tap onClickChangeBP:", "alert 0", "alert 0");

			Assert.Contains ("alert: You do not have enough mana for that.", refused[6]);
			Assert.Equal ("BoardVC", Top (refused[8]));
			Assert.DoesNotContain ("backgroundView", refused[8]);
			Assert.Contains ("image backgroundView: Backgrounds/pattern26", changed[7]);
			Assert.Contains ("alert: Change the background of the board? - Mana: 0", changed[10]);
			Assert.Contains ("image backgroundView: Backgrounds/pattern27", changed[11]);
			// The trailing space keeps a longer number such as pattern10 from matching.
			Assert.Contains ("image backgroundView: Backgrounds/pattern1 ", changed[15]);
		}

		[Fact]
		public void SimulatedEndsShowTheirScreensAndASimulatedDrawPlaysOn ()
		{
			// Index 6 wins, 7 plays again, 9 loses, 10 and 11 go back to the board, 13 simulates a
			// draw and 14, after the wait, shows play going on.
			var screens = Screens ("tap Options", "tap onClickWin:", "tap onClickButton1:", "tap Options", "tap onClickLose:", "back", "back", "tap Options", "tap onClickDraw:", "wait 1500");

			Assert.Equal ("WinVC", Top (screens[6]));
			Assert.Contains ("label lblTitle: You won!", screens[6]);
			Assert.Contains ("button btn1: Play again", screens[6]);
			Assert.Equal ("BoardVC", Top (screens[7]));
			Assert.Equal ("LoseVC", Top (screens[9]));
			Assert.Equal ("BoardVC", Top (screens[11]));
			Assert.Equal ("BoardVC", Top (screens[13]));
			Assert.Contains ("label sideToMoveLabel: White to move", screens[14]);
		}

		[Fact]
		public void AfterAFoolsMateTheLossAdvisesTheGameOverTeachesAndBothPlayAgain ()
		{
			var screens = Screens ("drag boardView 250.94 296.56 250.94 250.94", "wait 1500", "drag boardView 114.06 296.56 114.06 250.94", "wait 1500", "drag boardView 296.56 296.56 296.56 205.31", "wait 1500",
				"tap onClickShare:", "back", "tap onClickButton3:", "wait 500", "back", "back", "tap Next", "tap Decline", "tap btnBannerText", "tap btnBannerText",
				"tap Options", "tap onClickLose:", "tap onClickPlayAgain:");
			var loss = screens.First (s => Top (s) == "LoseVC");
			// Offsets count from the first screen showing the loss, so i+1 is the Share tap and
			// i+10 the second banner tap.
			int i = System.Array.IndexOf (screens, loss);

			Assert.Contains ("label lblQuote: Well done for winning a game at level", loss);
			Assert.Contains ("Share: I just lost a game in the app World Chess Progress #IxneLio because I played against Level 1.", screens[i + 1]);
			Assert.Contains ("/videos/beginners-course.mp4 (playing)", screens[i + 3]);
			Assert.Contains ("label title: How to win", screens[i + 6]);
			Assert.Contains ("image uiImageView: Tutorial/checkmate", screens[i + 6]);
			Assert.Contains ("button btnNext: Accept", screens[i + 7]);
			Assert.DoesNotContain ("How to win", screens[i + 8]);
			Assert.Equal ("GameOverVC", Top (screens[i + 9]));
			Assert.Equal ("BoardVC", Top (screens[i + 10]));
			Assert.Equal (32, Regex.Matches (screens[i + 10], "image pieceViews").Count);
			Assert.Equal ("BoardVC", Top (screens.Last ()));
		}

		[Fact]
		public void TheDrawPlaysAgainAndSharesToFacebookWithATransaction ()
		{
			// Index 8 opens sharing, 9 the web share link, 10 the photo alert, 11 its second
			// choice back on the share screen, 13 the new game.
			var screens = Screens ("tap Options", "tap onClickOfferDraw:", "alert 0", "tap onClickShare:", "tap onClickFacebook:", "tap onClickPhoto:", "alert 1", "back", "tap onClickPlayAgain:");

			Assert.Equal ("ShareResultVC", Top (screens[8]));
			Assert.Contains ("label lblTitle: Round drawn", screens[8]);
			Assert.Contains ("url: https://www.facebook.com/sharer/sharer.php?quote=I%20drew", screens[9]);
			Assert.Contains ("alert: Picture", screens[10]);
			Assert.Equal ("ShareResultVC", Top (screens[11]));
			Assert.Equal ("BoardVC", Top (screens[13]));
			Assert.Contains ("\"category\":\"usage\",\"action\":\"share\"", server.Get ("transactions"));
		}

		[Fact]
		public void TheScoreUploadAsksToSignInThenRecordsItOnceAfterARestartAndTellsADuplicate ()
		{
			var signedOut = Screens ("tap Options", "tap onClickOfferDraw:", "alert 0", "tap onClickButton3:");
			var app = new AppDriver ();
			app.Run (SignedInToTheBoard.Take (4).Select (c => string.Format (c, "alice", "wonderland")).ToArray ());
			// The first run only signs in; the second run of the same driver starts with the three
			// remaining commands, so index 8 is the wait after the first upload and 11 the wait
			// after the repeat.
			var signedIn = Screens (app, SignedInToTheBoard.Skip (4).ToArray (), "tap Options", "tap onClickOfferDraw:", "alert 0", "tap onClickButton3:", "wait 500", "alert 0", "tap onClickButton3:", "wait 500");

			Assert.Equal ("SignInVC", Top (signedOut[8]));
			Assert.Contains ("alert: \n", signedIn[8]);
			Assert.DoesNotContain ("Uh oh", signedIn[8]);
			Assert.Contains ("alert: Uh oh - This score has been saved already.", signedIn[11]);
			// A single record for the user shows the repeated upload was not stored.
			Assert.Single (Regex.Matches (server.Get ("scores/uploaded"), "\"username\":\"alice\""));
		}

		[Fact]
		public void TheGameOverScreenShowsTheStoredEmptyCrownsAndStopsObservingOncePopped ()
		{
			// The stored crown count is seeded before the scene loads, and a shared application
			// and a key window are installed before the push.
			LocalDataManager.LocalDataWrapper = new LocalStorageFile { numberOfCrowns = 2 };
			typeof (UIApplication).GetProperty ("SharedApplication").SetValue (null, new UIApplication ());
			var navigation = new UINavigationController (new UIViewController ());
			new UIWindow (UIScreen.MainScreen.Bounds) { RootViewController = navigation }.MakeKeyAndVisible ();
			var gameOver = Scene<GameOverVC> ();
			navigation.PushViewController (gameOver, false);
			Assert.Equal (2, gameOver.View.Subviews.OfType<UIImageView> ().Count (i => i.Image?.ToString () == "crown_empty.png"));

			navigation.PopViewController (false);
			Assert.False (Observes (gameOver));
		}

		[Fact]
		public void TheFiveWinsAdviceStaysOnReturnAndAnAmericanClubIsFound ()
		{
			// Model is a shared instance; its fields are set before each scene loads, and reading
			// View loads the view.
			var model = Model.Instance;
			model.currentLevelType = 1;
			model.trainingLevel = 0;
			model.lastWins = 5;
			model.BC_done = false;
			var fiveWins = Scene<LoseVC> ();
			Assert.NotNull (fiveWins.View);
			// Appearing twice must not mark BC_done, so the advice stays for a later return.
			fiveWins.ViewDidAppear (false);
			fiveWins.ViewDidAppear (false);
			Assert.False (model.BC_done);

			model.currentLevelType = 1;
			model.trainingLevel = 11;
			model.ChessClubNamesList.Add ("Marshall");
			model.ChessClubCountriesList.Add (AppxConstants.USA);
			model.chessClub.fullclubname = "Marshall";
			var club = Scene<LoseVC> ();
			Assert.NotNull (club.View);
			club.ViewDidAppear (false);
			// The shared level fields are reset before the assertion, so a failure does not leave
			// them for other tests.
			model.trainingLevel = model.currentLevelType = 0;
			Assert.Contains (club.View.Subviews.OfType<UIButton> (), b => b.CurrentTitle == "Find a club");
		}

		[Fact]
		public void AMonthSelectorLeftStaysQuietWhenTheAppComesBack ()
		{
			var navigation = new UINavigationController (new UIViewController ());
			navigation.PushViewController (Scene<MonthSelectorVC> (), false);
			navigation.PopViewController (false);

			// No assertion: the test passes when posting the foreground notification after the
			// selector has been popped throws nothing.
			NSNotificationCenter.DefaultCenter.PostNotificationName (UIApplication.WillEnterForegroundNotification, null);
		}
	}
}
