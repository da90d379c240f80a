/*
 * Drives the training screens end to end through AppDriver command scripts and checks the screen
 * text each command prints. Other tests build the same view controllers straight from the Main
 * storyboard to cover presenting, dismissing and reopening, and a last group checks video
 * decryption and the tutorial badge with no script. The scripted tests split a run's output at
 * lines that begin with "> ", so a chunk's index equals the command's position counted from one.
 * The tests that change shared state, such as the trainer's image URL or the main loop, put it
 * back in a finally block.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Foundation;
using IXTADOR.IxneLio;
using IXTADOR.IxneLio.iOS;
using IXTADOR.IxneLio.Shared.UI;
using IXTADOR.IxneLio.VideoEncryption;
using UIKit;
using Xunit;

namespace Tests
{
	/// <summary>
	/// xUnit runs the tests in one collection one after another, not in parallel with each other.
	/// </summary>
	[Collection ("Server")]
	public class TrainingScreenTests
	{
		/// <summary>
		/// Opens the menu, picks the Strength goal (row 1 0) and then its first video (row 0 0), so
		/// the screen after the third command is the video screen.
		/// </summary>
		static readonly string[] ToTheVideo = { "tap onClickTrainWithMe:", "row 1 0", "row 0 0" };

		/// <summary>
		/// Chunk 0 is whatever the run prints before the first prompt, so the screen printed by
		/// command n is at index n.
		/// </summary>
		static string[] Screens (params string[] commands) => Regex.Split (new AppDriver ().Run (commands), "(?m)^> ");

		[Fact]
		public void TrainingShowsTheGoalsAfterTheHopInRowWithoutTrainerButtonForAGuest ()
		{
			var menu = Screens ("tap onClickTrainWithMe:")[1];

			Assert.StartsWith ("tap onClickTrainWithMe:\n== TrainWithMeVC: Train with me", menu);
			Assert.Contains ("row tableView 0 0: Hop in and squat\nrow tableView 1 0: Strength\nrow tableView 2 0: Endurance\n", menu);
			Assert.DoesNotContain ("btnTrainerChange", menu);
		}

		[Fact]
		public void AGoalsRowListsTheVideosOfItsStageAndTheHopInRowTheSquatOnes ()
		{
			var screens = Screens ("tap onClickTrainWithMe:", "row 1 0", "back", "row 2 0", "back", "row 0 0");

			Assert.Contains ("== TrainingDifficultiesVC: Difficulty 1\nrow tableView 0 0: Squats for beginners | $1.99\n", screens[2]);
			Assert.Contains ("== TrainingDifficultiesVC: Difficulty 2\nrow tableView 0 0: Lunges | $2.99\n", screens[4]);
			Assert.Contains ("== TrainingDifficultiesVC: Difficulty 0\n", screens[6]);
			// Searching only after the first newline skips the echoed command line, which itself
			// contains "row".
			Assert.DoesNotContain ("row", screens[6].Substring (screens[6].IndexOf ('\n')));
		}

		[Fact]
		public void AVideoShowsItsTitleTimeExerciseAndThumbnailAndWaitsForTheRefusedLicence ()
		{
			var video = Screens (ToTheVideo).Last ();

			Assert.Contains ("== PurchasedTrainingVC", video);
			foreach (var line in new[] { "label lblTitle: SQUATS FOR BEGINNERS", "label lblTime: 125s", "label lblDescription: Ten squats, slowly, back straight.", "image imgIcon: squats.png", "image imgPreview: IXTADOR.IxneLio.Training.Squats-thumb.png", "label lblMessageTitle: MENSAGEM", "label lblMessageText: AGUARDE UM MOMENTO..." })
				Assert.Contains (line, video);
		}

		[Fact]
		public void PlayAndPauseSwitchThePlayButton ()
		{
			// The three ToTheVideo screens come first, so index 3 is the video before any tap, and
			// indexes 4 and 5 follow the first and second tap.
			var screens = Screens (ToTheVideo.Concat (new[] { "tap _playButton", "tap _playButton" }).ToArray ());

			Assert.Contains ("button _playButton: [player_play.png]", screens[3]);
			Assert.Contains ("button _bigPlayButton", screens[3]);
			Assert.Contains ("button _playButton: [player_pause.png]", screens[4]);
			Assert.DoesNotContain ("_bigPlayButton", screens[4]);
			Assert.Contains ("button _playButton: [player_play.png]", screens[5]);
		}

		[Fact]
		public void UnlockStaysLockedUnpaidAndIsBoughtAndKeptOncePaid ()
		{
			var app = new AppDriver ();
			// Of the ten commands, index 5 is the first wait after the unpaid unlock, 6 is the
			// list after going back, and 10 is the wait after the paid unlock.
			var screens = Regex.Split (app.Run (ToTheVideo.Concat (new[] { "tap onClickUnlock:", "wait 1500", "back", "row 0 0", "pay IXTADOR.IxneLio.Training.Squats", "tap onClickUnlock:", "wait 1500" }).ToArray ()), "(?m)^> ");
			// The same driver runs a second script, so the test can check that the purchase is
			// still there on a fresh visit to the list.
			var restarted = Regex.Split (app.Run ("tap onClickTrainWithMe:", "row 1 0"), "(?m)^> ");

			Assert.DoesNotContain ("alert", screens[5]);
			Assert.Contains ("row tableView 0 0: Squats for beginners | $1.99", screens[6]);
			Assert.Contains ("alert: COMPRA EFETUADA - PARABÉNS! O treino foi comprado e liberado", screens[10]);
			Assert.Contains ("row tableView 0 0: Squats for beginners\n", restarted[2]);
		}

		[Fact]
		public void TheUnlockOfferStaysUnpaidUnwindsOncePaidAndWhenUnlockedAlertsAndGoesBack ()
		{
			var screens = Screens ("tap onClickTrainWithMe:", "tap btnUnlock", "tap onClickBuy:", "wait 300", "pay IXTADOR.IxneLio.iAP.UnlockMonth", "tap onClickBuy:", "wait 300", "tap btnUnlock");

			// Index 3 follows the first onClickBuy tap before payment, and the buy screen is still
			// showing.
			Assert.Contains ("== UnlockMonthSelectorVC: \nbutton btnBuy: Upgrade Test price  now\nlabel lblPrice: Test price", screens[3]);
			Assert.StartsWith ("wait 300\n== UnlockMonthSelectorVC", screens[4]);
			Assert.StartsWith ("wait 300\n== TrainWithMeVC", screens[7]);
			Assert.StartsWith ("tap btnUnlock\n== TrainWithMeVC", screens[8]);
			Assert.Contains ("alert: Fully unlocked - You have unlocked everything already.", screens[8]);
		}

		[Fact]
		public void TutorialShowsTheOverviewStory ()
		{
			var tutorial = Screens ("tap onClickTrainWithMe:", "tap btnTutorial").Last ();

			Assert.Contains ("== VideoVC: TUTORIAL\nrow tableView 0 0: Overview | How the app trains you", tutorial);
		}

		[Fact]
		public void TheMenuComesBackAfterTheJumpToADifficultyAndWithoutTheTrainerImage ()
		{
			var menu = (TrainWithMeVC)UIStoryboard.FromName ("Main", null).InstantiateViewController ("TrainWithMeVC");
			var trainer = Session.CurrentMission.Trainer;
			var url = trainer.ImageURL;
			// The image URL on the shared session is replaced for this test and restored in
			// finally. Other tests read the same mission, so it must be put back.
			trainer.ImageURL = ServerFixture.FreeAddress () + "trainers/femke.png";
			try {
				// No assertion follows, so the test passes as long as presenting, dismissing and
				// presenting again with a pending jump to difficulty 1 throws nothing.
				menu.ScrollToTrainingDifficulty = 1;
				var root = new UIViewController ();
				root.PresentViewController (menu, false, null);
				menu.DismissViewController (false, null);
				root.PresentViewController (menu, false, null);
			} finally {
				trainer.ImageURL = url;
			}
		}

		[Fact]
		public void AGoalsRowOpensItsDifficultiesFromTheMenuShownOnly ()
		{
			var earlier = (TrainWithMeVC)UIStoryboard.FromName ("Main", null).InstantiateViewController ("TrainWithMeVC");
			var menu = (TrainWithMeVC)UIStoryboard.FromName ("Main", null).InstantiateViewController ("TrainWithMeVC");
			new UIViewController ().PresentViewController (earlier, false, null);
			earlier.DismissViewController (false, null);
			new UIViewController ().PresentViewController (menu, false, null);

			var table = menu.View.Subviews.OfType<UITableView> ().First ();
			// Selecting row 0 of section 1 on the menu that is shown must present the difficulties
			// from that menu and leave the dismissed one untouched.
			table.Source.RowSelected (table, NSIndexPath.FromRowSection (0, 1));

			Assert.IsType<TrainingDifficultiesVC> (menu.PresentedViewController);
			Assert.Null (earlier.PresentedViewController);
		}

		/// <summary>
		/// Runs on the app's main loop, here the test's own thread; the player stand-in plays nothing, so it stays stopped.
		/// </summary>
		[Fact]
		public void TheVideoShowsTheBufferingSpinnerWhenLoadedAndFollowsThePlayerAfterAScreenOverIt ()
		{
			// The main loop type is reached by reflection in the assembly that holds UIView. The
			// current synchronization context is saved first because starting the loop may replace
			// it.
			var loop = typeof (UIView).Assembly.GetType ("IOSHost.MainLoop");
			var context = System.Threading.SynchronizationContext.Current;
			loop.GetMethod ("Start").Invoke (null, null);
			try {
				var video = (PurchasedTrainingVC)UIStoryboard.FromName ("Main", null).InstantiateViewController ("PurchasedTrainingVC");
				video.TrainingItem = Session.CurrentMission.Items.First ();
				new UIViewController ().PresentViewController (video, false, null);
				NSNotificationCenter.DefaultCenter.PostNotificationName (MediaPlayer.MPMoviePlayerController.LoadStateDidChangeNotification, null);
				// Gives the loop 2500 milliseconds to handle the load-state notification posted
				// above before the spinner is checked.
				loop.GetMethod ("RunFor").Invoke (null, new object[] { 2500 });
				Assert.Contains (video.View.Subviews.OfType<UIImageView> (), i => !i.Hidden && i.Image.ToString () == "spinner-width-background.png");

				video.PresentViewController (new UIViewController (), false, null);
				video.DismissViewController (false, null);
				// The play button is found by its normal-state image, and Single fails if none or
				// more than one button matches.
				var play = video.View.Subviews.OfType<UIButton> ().Single (b => b.GetImageForState (UIControlState.Normal)?.ToString () == "player_play.png");
				play.SendActionForControlEvents (UIControlEvent.TouchUpInside);
				Assert.True (play.Selected);
			} finally {
				// Clearing the private static mainThread field and restoring the saved context
				// keeps later tests from running against this test's loop.
				loop.GetField ("mainThread", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue (null, null);
				System.Threading.SynchronizationContext.SetSynchronizationContext (context);
			}
		}
	}

	public class TrainingTests
	{
		/// <summary>
		/// Each call makes its own temporary directory from a new Guid, so files never collide. The
		/// file holds the ASCII marker and then 300 bytes counting 0..255 and wrapping to 0..43.
		/// </summary>
		static string Downloaded (string content)
		{
			var dir = Directory.CreateDirectory (Path.Combine (Path.GetTempPath (), "ixnelio-video-" + System.Guid.NewGuid ().ToString ("N"))).FullName;
			var file = Path.Combine (dir, "42-750.mp4");
			File.WriteAllBytes (file, System.Text.Encoding.ASCII.GetBytes (content).Concat (Enumerable.Range (0, 300).Select (i => (byte)i)).ToArray ());
			return file;
		}

		[Fact]
		public void AMarkedVideoDecryptsToDecWithTheKeyOfItsNamePasswordAndSalt ()
		{
			foreach (var marker in new[] { ".mp4", "X.mp4", "M.mp4", "c.mp4" }) {
				var file = Downloaded (marker);
				var decrypted = Path.Combine (Path.GetDirectoryName (file), "dec_42-750.mp4");

				// The decrypted copy is expected next to the input, named with a "dec_" prefix.
				DecryptionHandler.DecryptVideoFile (file, "pass", "salt");

				Assert.NotEqual (File.ReadAllBytes (file), File.ReadAllBytes (decrypted));
				// The test expects that running RC4Alt with the file name, password and salt
				// joined as the key over the decrypted file gives back the downloaded bytes
				// exactly.
				new RC4Alt ("42-750.mp4" + "pass" + "salt", decrypted).StartEncryptByChunks ();
				Assert.Equal (File.ReadAllBytes (file), File.ReadAllBytes (decrypted));
			}
		}

		[Fact]
		public void TheTutorialTakesItsBadgeOutOfTheBarWhenLeft ()
		{
			var bar = new UINavigationController (new UIViewController ());
			// The second pass catches a badge left behind by the first, because Single would then
			// see two.
			for (int i = 0; i < 2; i++) {
				bar.PushViewController (UIStoryboard.FromName ("Main", null).InstantiateViewController ("VideoVC"), false);
				Assert.Single (bar.NavigationBar.Subviews.OfType<ButtonBadge> ());
				bar.PopViewController (false);
			}
		}

		[Fact]
		public void AnUnmarkedVideoBecomesSilence ()
		{
			// An "<html>" prefix carries none of the markers tried above, so the output is
			// expected to equal the silence.mp4 file in the AppDriver output folder.
			var file = Downloaded ("<html>");

			DecryptionHandler.DecryptVideoFile (file, "pass", "salt");

			Assert.Equal (File.ReadAllBytes (Path.Combine (AppDriver.Output ("002_IXTADORIxneLioiOS"), "silence.mp4")), File.ReadAllBytes (Path.Combine (Path.GetDirectoryName (file), "dec_42-750.mp4")));
		}
	}
}
