/*
 * Runs the app through AppDriver from sign-in to the live-play menu and the level chooser, with
 * premium bought in the shop, and checks the printed screens and the preferences stored in
 * defaults.json. SignedIn, Premium and ToTheChooser build command lists that later ones extend.
 * Screens splits a run's output at lines starting with "> ", so each piece begins with its
 * command, and tests count screens from the end because their prefixes differ in length. Stored
 * reads the preferences file under the driver's Home. The last tests build the chooser, quick
 * chooser and trophy pages in process after setting Model.Instance state.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using IXTADOR.IxneLio.iOS;
using UIKit;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class ChooseLevelTests
	{
		static string[] SignedIn (string username, string password) => new[] { "tap onClickSignIn:", "type txtUsername " + username, "type txtPassword " + password, "tap onClickLogin:" };

		/// <summary>Signs in, buys premium in the shop, the test paying for it, and opens the play menu.</summary>
		static string[] Premium (string username, string password) => SignedIn (username, password).Concat (new[] { "tap onClickShop:", "tap Get", "pay IXTADOR.IxneLio.iAP.Upgrade", "tap Buy", "wait 300", "back", "back", "tap onClickPlayMe:" }).ToArray ();

		/// <summary>
		/// "alert 3" picks the fourth entry of the live-play alert, Choose Level.
		/// </summary>
		static readonly string[] ToTheChooser = Premium ("alice", "wonderland").Concat (new[] { "tap onClickPlayLive:", "wait 500", "alert 3" }).ToArray ();

		static string[] Screens (AppDriver app, IEnumerable<string> commands) => Regex.Split (app.Run (commands.ToArray ()), "(?m)^> ");

		static JsonElement Stored (AppDriver app) => JsonDocument.Parse (File.ReadAllText (Path.Combine (app.Home, "Library", "Preferences", "defaults.json"))).RootElement;

		[Fact]
		public void PlayLiveWithoutPremiumDoesNothing ()
		{
			// Without premium, play live leaves the play menu showing with no alert.
			var screen = Screens (new AppDriver (), SignedIn ("alice", "wonderland").Concat (new[] { "tap onClickPlayMe:", "tap onClickPlayLive:", "wait 500" })).Last ();

			Assert.Contains ("== PlayMeVC", screen);
			Assert.DoesNotContain ("alert:", screen);
		}

		[Fact]
		public void PlayLiveOffersTheLevelsWhenTheBlurCheckSucceedsAndStartsTheOneChosen ()
		{
			var app = new AppDriver ();
			// The premium account gets the four-entry alert; "alert 1" starts Level 2, and the
			// share text after resigning names it.
			var screens = Screens (app, Premium ("alice", "wonderland").Concat (new[] { "tap onClickPlayLive:", "wait 500", "alert 1", "tap Options", "tap onClickResign:", "alert 0", "tap onClickShare:" }));

			// Length - 6 is the screen after "wait 500", where the alert shows.
			Assert.Contains ("alert: \n  0: Level 1\n  1: Level 2\n  2: Level 3\n  3: Choose Level", screens[screens.Length - 6]);
			Assert.StartsWith ("alert 1\n== BoardVC", screens[screens.Length - 5]);
			Assert.EndsWith ("because I played against Level 2.", screens.Last ().Split ('\n')[1]);
		}

		[Fact]
		public void PlayLiveStartsLevelOneWhenTheAccountDoesNotDeserveTheBlurCheck ()
		{
			var app = new AppDriver ();
			// Same purchase path for the second account, which gets no level choice and goes
			// straight to the board.
			var screen = Screens (app, Premium ("bob", "builder").Concat (new[] { "tap onClickPlayLive:", "wait 500" })).Last ();

			Assert.Contains ("== BoardVC", screen);
			Assert.DoesNotContain ("Choose Level", screen);
		}

		[Fact]
		public void ChooseLevelShowsTheAgePagesWithTheSwipeHintNotAGame ()
		{
			var app = new AppDriver ();
			// Even after a long wait the chooser still lists age pages rather than starting a
			// game, and no LEVEL key has been written.
			var screen = Screens (app, ToTheChooser.Append ("wait 8000")).Last ();

			Assert.Contains ("== ChooseLevelVC", screen);
			Assert.Contains ("label UILabel: Age 5\nimage UIImageView: trophy-ready", screen);
			Assert.Contains ("label lblUpgradeText: Upgrade to play Rallara at this age", screen);
			Assert.Contains ("button btnUpgradeBig:", screen);
			Assert.False (Stored (app).TryGetProperty ("LEVEL", out _));
		}

		[Fact]
		public void PlayStartsAGameAtTheSavedLevel ()
		{
			var app = new AppDriver ();
			var screen = Screens (app, ToTheChooser.Append ("tap btnPlay")).Last ();

			Assert.Contains ("== BoardVC", screen);
			// Playing from the chooser saves CurrentMemoryLevel 1.
			Assert.Equal (1, Stored (app).GetProperty ("CurrentMemoryLevel").GetInt32 ());
		}

		[Fact]
		public void UpgradeUnlocksOnlyOnceTheTestPaid ()
		{
			var screens = Screens (new AppDriver (), ToTheChooser.Concat (new[] { "tap btnUpgradeBig", "wait 300", "pay IXTADOR.IxneLio.iAP.UnlockYear", "tap btnUpgradeBig", "wait 300" }));

			// Length - 3 is the screen after the pay command, still showing the first, unpaid tap:
			// the button stays and no alert came.
			Assert.Contains ("button btnUpgradeBig:", screens[screens.Length - 3]);
			Assert.DoesNotContain ("alert:", screens[screens.Length - 3]);
			Assert.Contains ("alert: Purchase successful - Every age of Rallara is yours to play for a year.", screens.Last ());
			Assert.DoesNotContain ("btnUpgradeBig", screens.Last ());
		}

		[Fact]
		public void SelectMonthOpensTheQuickChooserWhoseButtonSavesTheAgeGroupAndGoesBack ()
		{
			var app = new AppDriver ();
			var screens = Screens (app, ToTheChooser.Concat (new[] { "tap btnSelectMonth", "tap btn7" }));

			// Second from last: the screen after tapping btnSelectMonth.
			var chooser = screens[screens.Length - 2];
			Assert.Contains ("== QuickChooserVC: Quick Chooser", chooser);
			Assert.Contains ("button btn75:", chooser);
			Assert.Contains ("image trophy11: trophy", chooser);
			Assert.DoesNotContain ("trophy12", chooser);
			Assert.DoesNotContain ("trophy15", chooser);
			Assert.Contains ("== ChooseLevelVC", screens.Last ());
			Assert.Contains ("label UILabel: Age 5\nimage UIImageView: trophy-ready", screens.Last ());
			Assert.DoesNotContain ("Age 6", screens.Last ());
			// Tapping btn7 stores 7 as AgeGroup and returns to the chooser.
			Assert.Equal (7, Stored (app).GetProperty ("AgeGroup").GetInt32 ());
		}

		/// <summary>
		/// Every descendant of a view, each one listed before its own descendants.
		/// </summary>
		static IEnumerable<UIView> All (UIView view) => view.Subviews.SelectMany (v => All (v).Prepend (v));

		[Theory]
		[InlineData (0, false, 1, 1)]
		[InlineData (72, false, 3, 1)]
		[InlineData (84, false, 3, 0)]
		[InlineData (0, true, 3, 0)]
		public void PagesAboveTheHighestGameYearAreLockedUnlessWizardUnlocked (int highestGameYear, bool wizardUnlocked, int pages, int locked)
		{
			// Rows: year 0 gives one locked page, 72 gives three pages with one locked, and 84 or
			// the wizard unlock gives three with none locked.
			Model.Instance.Person.HighestGameYear = highestGameYear;
			Model.Instance.Person.CurrentProfile = new Profile { IsWizardUnlocked = wizardUnlocked };
			var chooser = UIStoryboard.FromName ("Main", null).InstantiateViewController ("ChooseLevelVC");
			// Images directly under the root view are left out, so only page trophies are counted.
			var trophies = All (chooser.View).OfType<UIImageView> ().Where (i => i.Superview != chooser.View).Select (i => i.Image.ToString ()).ToList ();

			Assert.Equal (pages, trophies.Count);
			Assert.Equal (locked, trophies.Count (t => t == "trophy-ready"));
		}

		[Fact]
		public void WithoutAProfileThePagesLoad ()
		{
			Model.Instance.Person.CurrentProfile = null;

			// With a null profile the view still loads without throwing.
			Assert.NotNull (ResultScreenTests.Scene<ChooseLevelVC> ().View);
		}

		[Fact]
		public void TheQuickChooserStopsObservingOncePopped ()
		{
			// ??= keeps a tracker an earlier test set and creates one only when none exists.
			GATracker.Tracker ??= Google.Analytics.Gai.SharedInstance.GetTracker (GATracker.TrackingId);
			var navigation = new UINavigationController (new UIViewController ());
			var chooser = ResultScreenTests.Scene<QuickChooserVC> ();
			// Push then pop without animation, so the chooser has left the stack before the check.
			navigation.PushViewController (chooser, false);
			navigation.PopViewController (false);

			Assert.False (ResultScreenTests.Observes (chooser));
		}
	}
}
