/*
 * Keeps the board screen's fixed English texts as constants. Two of them hold {0} placeholders,
 * and three titles start with a space so they can follow a number.
 */
namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Texts of the board screen.
	/// </summary>
	public static class Strings
	{
		public const string WhiteToMove = "White to move";
		public const string BlackToMove = "Black to move";
		public const string Undo = "Undo";
		public const string Hint = "Hint";
		/// <summary>
		/// With string.Format and "e4" this reads "Try e4"; NeedPurchase works the same way with an
		/// item name.
		/// </summary>
		public const string HintMove = "Try {0}";
		public const string OKayLetsDoIt = "OK, let's do it";
		public const string LetsGoPickGame = "Let's go pick a game";
		public const string LearnAboutUndo = "Learn about undo";
		public const string Cancel = "Cancel";
		public const string Okay = "Okay";
		public const string Saved = "Saved";
		public const string Unlock = "Unlock";
		public const string NeedPurchase = "{0} is part of the full version.";
		public const string TutorialHistory = "Hi, I am Rallara. Let's play a game of chess!";
		public const string TutorialMana = "Undo and hints cost mana.";
		public const string TutorialUndo = "An undo takes back your move and the computer's reply, and shows you a better move.";
		public const string WhiteMate = "Checkmate. Black wins.";
		public const string BlackMate = "Checkmate. White wins.";
		public const string Stalemate = "Stalemate. The game is drawn.";
		public const string ThreefoldRepetition = "Threefold repetition. The game is drawn.";
		/// <summary>
		/// The leading space matters: "5" + this reads "5 more time". The budget and hint titles
		/// follow the same pattern.
		/// </summary>
		public const string BUPageTitleAddTime = " more time";
		public const string BUPageContentAddTime = "Get extra time to think in every game.";
		public const string BUPageTitleAddBudget = " more mana";
		public const string BUPageContentAddBudget = "Get more mana for undos and hints.";
		public const string BUPageTitleAddHint = " more hints";
		public const string BUPageContentAddHint = "Get hint savers for your next games.";
		/// <summary>
		/// Unlike the three titles above, this one has no leading space and stands alone.
		/// </summary>
		public const string BUPageTitleAddControl = "Play better";
		public const string BUPageContentAddControl = "Unlock the Magnometer and see who is ahead.";

		/// <summary>
		/// The rest are short labels: the mana title, item names, and the Yours and Wear captions.
		/// </summary>
		public const string ManaTitle = "Your mana";
		public const string BrilliantGreenBoard = "Brilliant green";
		public const string DarkVigilantPurpleBoard = "Dark vigilant purple";
		public const string CmSimpleBlack = "Simple black";
		public const string XArrow = "X arrow";
		public const string Own = "Yours";
		public const string Wear = "Wear";
	}
}
