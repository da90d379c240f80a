using Chess;

namespace IXTADOR.IxneLio.Shared.GameLogic.Business
{
	/// <summary>
	/// The game on the board as its options see it: the players' colours and the game-over state.
	/// No tutorial runs on this board.
	/// </summary>
	public class BoardPosition
	{
		readonly TimedGame game;

		public BoardPosition(TimedGame game)
		{
			this.game = game;
		}

		/// <summary>The colour of the player at the bottom; flipped is 1 when the board is turned.</summary>
		public static int GET_PLAYER1_COLOR(int flipped) => flipped == 0 ? Pieces.White : Pieces.Black;

		public static int GET_PLAYER2_COLOR(int flipped) => 1 - GET_PLAYER1_COLOR(flipped);

		public bool tutorialStepActive() => false;

		public void tutorialStepSuccess(string button = null)
		{
		}

		public void toggleGameOver(bool gameOver)
		{
			if (!gameOver)
				game.TestGameResult = ChessGameResults.None;
		}
	}
}
