/*
 * Drives the app from its front page to the game board through AppDriver, then checks the printed
 * screens for the board, the computer's reply, refused moves, undo with a hint and two purchases.
 * Screens always puts ToTheBoard first and splits the output at each line starting with "> ", so
 * screens[0] is what was printed before the first command and screens[n] follows the n-th command;
 * with the four board commands, screens[3] is the fresh board. Moves turns square pairs into drags
 * between square centres, and Board reads one screen's piece images back into square names. Board
 * divides an image position by Square and rounds it, counting ranks down from 8, so an image at
 * (182.5,319.375) gives 4 and 7, square e1.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Chess;
using CoreGraphics;
using IXTADOR.IxneLio.iOS;
using UIKit;
using Xunit;

namespace Tests
{
	[Collection ("Server")]
	public class BoardTests
	{
		/// <summary>
		/// Side of one board square in the coordinates the driver prints and drags; eight of them
		/// make 365, and Centre and Board both scale by it.
		/// </summary>
		const double Square = 365 / 8.0;
		static readonly string[] ToTheBoard = { "tap onClickPlayMe:", "alert 1", "tap onClickPlay:", "wait 500" };

		/// <summary>
		/// Gives the point in the middle of a square with rank 8 at the top: for "e2", file 4 plus
		/// a half times Square is 205.3125, and 7.5 minus rank index 1 times Square is 296.5625.
		/// Invariant culture keeps a dot as the decimal mark in the command text.
		/// </summary>
		static string Centre (string square) => ((square[0] - 'a' + 0.5) * Square).ToString (CultureInfo.InvariantCulture) + " " + ((7.5 - (square[1] - '1')) * Square).ToString (CultureInfo.InvariantCulture);

		/// <summary>Drags a piece on the board and gives the computer time to answer.</summary>
		static IEnumerable<string> Moves (params string[] moves) => moves.SelectMany (m => new[] { "drag boardView " + Centre (m.Substring (0, 2)) + " " + Centre (m.Substring (2, 2)), "wait 1500" });

		/// <summary>
		/// Each argument is a batch of commands; all are flattened behind the ToTheBoard prefix
		/// into one run of a new AppDriver.
		/// </summary>
		static string[] Screens (params IEnumerable<string>[] commands) => Regex.Split (new AppDriver ().Run (ToTheBoard.Concat (commands.SelectMany (c => c)).ToArray ()), "(?m)^> ");

		/// <summary>The piece images of a printed board by square name, e.g. "e1" = "b/wk.png".</summary>
		static Dictionary<string, string> Board (string screen) => Regex.Matches (screen, @"image pieceViews\[\d+\]: (\S+) at \(([\d.]+),([\d.]+)\)").ToDictionary (
			m => "" + (char)('a' + (int)Math.Round (double.Parse (m.Groups[2].Value, CultureInfo.InvariantCulture) / Square)) + (char)('8' - (int)Math.Round (double.Parse (m.Groups[3].Value, CultureInfo.InvariantCulture) / Square)),
			m => m.Groups[1].Value);

		/// <summary>
		/// File plus eight times rank: "e2" is 12 and "e4" is 28, the indices ChessPosition and
		/// Move.Make are given here.
		/// </summary>
		static int Sq (string name) => (name[1] - '1') * 8 + name[0] - 'a';

		[Fact]
		public void PlayOnTheFrontPageLeadsToTheBoard ()
		{
			// No extra commands, so the run stops on the freshly opened board.
			var screens = Screens ();

			// A signed-out user is first asked to sign in, and "alert 1" moves on to the play menu
			// in screens[2].
			Assert.Contains ("alert: You are not logged in. Do you want to sign in?", screens[1]);
			Assert.Contains ("== PlayMeVC", screens[2]);
			Assert.Contains ("button btnPlay: Play", screens[2]);
			var board = Board (screens[3]);
			Assert.Contains ("== BoardVC", screens[3]);
			// The full starting set; since the keys come from Board's rounding, a misplaced image
			// would change a square name.
			Assert.Equal (32, board.Count);
			Assert.Equal ("b/wk.png", board["e1"]);
			Assert.Equal ("b/bq.png", board["d8"]);
			Assert.Contains ("label sideToMoveLabel: White to move", screens[3]);
		}

		[Fact]
		public void ALegalMoveGetsALegalReplyFromTheComputer ()
		{
			// A separate run records the starting board, so the computer's reply can be found by
			// comparing it with the board after the move.
			var before = Board (Screens ()[3]);
			var screens = Screens (Moves ("e2e4"));
			var after = Board (screens.Last ());

			Assert.Equal ("b/wp.png", after["e4"]);
			Assert.False (after.ContainsKey ("e2"));
			// Replays the user's move on a fresh position so the reply can be checked against the
			// rules.
			var position = new ChessPosition ();
			position.MakeMove (Move.Make (Sq ("e2"), Sq ("e4")));
			// The reply started on the one square whose black piece image is gone; Single throws
			// unless exactly one such square exists.
			string from = before.Keys.Single (s => before[s].StartsWith ("b/b") && !after.ContainsKey (s));
			// The reply ended on the one black-image square that was empty before or held another
			// image, which also covers a capture.
			string to = after.Keys.Single (s => after[s].StartsWith ("b/b") && (!before.ContainsKey (s) || before[s] != after[s]));
			// IsLegal gives 0 for a move it refuses, so a non-zero result means the reply was
			// legal after e2e4.
			Assert.NotEqual (0, position.IsLegal (Move.Make (Sq (from), Sq (to))));
			Assert.Contains ("label sideToMoveLabel: White to move", screens.Last ());
		}

		[Fact]
		public void AnIllegalMoveIsRefused ()
		{
			// A pawn cannot go three squares, so the board must stay as screens[3] showed it.
			var screens = Screens (Moves ("e2e5"));
			var board = Board (screens.Last ());

			Assert.Equal ("b/wp.png", board["e2"]);
			Assert.False (board.ContainsKey ("e5"));
			Assert.Equal (Board (screens[3]), board);
			Assert.Contains ("label sideToMoveLabel: White to move", screens.Last ());
		}

		[Fact]
		public void UndoAsksFirstThenTakesTheMovesBackAndShowsAHint ()
		{
			// The move fills screens[5] and [6]; the first undo tap opens the question in
			// screens[7], Cancel gives screens[8], and the second tap with its confirmation and
			// wait end the run.
			var screens = Screens (Moves ("e2e4"), new[] { "tap undoButton", "tap Cancel", "tap undoButton", "tap OK, let's do it", "wait 1500" });

			Assert.Contains ("label questionLabel: Do you really want To spend • 50 and an undo to get a hint about your move?", screens[7]);
			Assert.Contains ("button answerButtons[1]: Cancel", screens[7]);
			// Cancel leaves the position of screens[6] untouched.
			Assert.Equal (Board (screens[6]), Board (screens[8]));
			Assert.DoesNotContain ("questionLabel", screens[8]);
			// Confirming takes back both the user's move and the reply, giving the starting board,
			// and the hint bubble names a piece letter or a pawn's file.
			Assert.Equal (Board (screens[3]), Board (screens.Last ()));
			Assert.Matches ("label bubbleText: Try [a-hNBRQK]", screens.Last ());
		}

		[Fact]
		public void TheLockedMeterOpensOnceTheYearlyUnlockIsPaid ()
		{
			// From screens[5] on: the meter alert, the unlock screen, a buy before payment, the
			// test's payment, then a buy that goes through.
			var screens = Screens (new[] { "tap btnMeter", "alert 1", "tap onClickBuy:", "pay IXTADOR.IxneLio.iAP.UnlockYear", "tap onClickBuy:", "wait 300" });

			Assert.Contains ("alert: Magnometer - Magnometer is part of the full version.", screens[5]);
			Assert.Contains ("== UnlockMeterVC", screens[6]);
			Assert.Contains ("button btnBuy: Unlock for a year now", screens[6]);
			// The first buy comes before the pay command, so it fails and the unlock screen stays
			// in screens[8].
			Assert.Contains ("alert: The purchase did not go through.", screens[7]);
			Assert.Contains ("== UnlockMeterVC", screens[8]);
			// After the paid buy the app is back on the board, where the meter button has gone and
			// a hint button shows.
			Assert.StartsWith ("== BoardVC", AppDriver.Last (screens.Last ()));
			Assert.DoesNotContain ("btnMeter", screens.Last ());
			Assert.Contains ("button hintButton: Hint", screens.Last ());
		}

		[Fact]
		public void TheBannersUpgradeIsBoughtOnlyOncePaid ()
		{
			// The first buy, in screens[7] and [8], has no payment yet, so the upgrade is still
			// offered at its price; only the buy after "pay" upgrades and disables the button.
			var screens = Screens (new[] { "tap bannerButton", "alert 1", "tap onClickBuy:", "wait 300", "pay IXTADOR.IxneLio.iAP.Upgrade", "tap onClickBuy:", "wait 300" });

			Assert.Contains ("== UpgradeVC", screens[6]);
			Assert.Contains ("label lblPrice: $4.99", screens[8]);
			Assert.Contains ("label lblTitle: Upgrade to the full version", screens[8]);
			Assert.Contains ("button btnBuy:\n", screens[8]);
			Assert.Contains ("label lblTitle: Upgraded: you have the full version", screens.Last ());
			Assert.Contains ("button btnBuy: (disabled)", screens.Last ());
		}

		/// <summary>
		/// The board selector and its preview, which no screen opens yet: the selector, signed out, loads with its Wear button and a
		/// redraw of a selection replaces its labels; a piece put on the preview shows in the chosen set.
		/// </summary>
		[Fact]
		public void TheBoardSelectorKeepsOneSetOfLabelsAndItsPreviewShowsThePiecesPut ()
		{
			// A new LocalUser in memory puts the selector in its signed-out state.
			LocalDataManager.UserInMemory = new LocalUser ();
			var selector = new BoardSelectorVC ();
			var selection = selector.View.Subviews.OfType<BoardSelectorVC.SelectionView> ().First ();
			selector.ViewWillAppear (false);
			// Drawn twice so the check below shows a redraw replaces the labels rather than adding
			// to them.
			selection.Draw (selection.Bounds);
			selection.Draw (selection.Bounds);
			// The prefix "x" becomes the folder of the piece image, as the "x/wp.png" check shows.
			var preview = new BoardPreviewView (new CGRect (0, 0, 100, 100), true) { PieceSetPrefix = "x" };
			preview.PutPiece (1, 3);

			Assert.Contains (selector.View.Subviews.OfType<UIButton> (), b => b.TitleLabel.Text == "Wear");
			Assert.Equal (2, selection.Subviews.Length);
			Assert.Equal ("x/wp.png", preview.Subviews.OfType<UIImageView> ().Single ().Image.ToString ());
		}
	}
}
