using System.Collections.Generic;
using System.Text;

namespace Chess
{
	/// <summary>
	/// A game between the user, playing Color, and the computer: the current position, the tree
	/// of moves tried, the move being animated, undo and the result.
	/// </summary>
	public class TimedGame
	{
		readonly List<string> positionKeys = new List<string>();
		ChessPosition position;
		MoveTree mainLine;
		MoveAnimation animation;
		ChessGameResults result;

		public TimedGame(int color)
		{
			Color = color;
			Reset();
		}

		/// <summary>The user's side; the computer plays 1 - Color.</summary>
		public int Color { get; }

		public ChessPosition ChessPosition => position;

		public MoveTree MainLine => mainLine;

		public string Fen => position.Fen;

		public int SideToMove => position.SideToMove;

		public int MoveNumber => position.MoveNumber;

		public int LastMove => position.LastMoveMade.Move;

		/// <summary>
		/// Found after every move (mate, stalemate, threefold repetition); set by the app when a
		/// game ends otherwise (resignation, agreed draw).
		/// </summary>
		public ChessGameResults TestGameResult
		{
			get { return result; }
			set { result = value; }
		}

		public bool GameOver => result != ChessGameResults.None;

		public bool Ongoing => !GameOver;

		public MoveAnimation Animation => animation;

		public bool Animating => animation != null;

		/// <summary>The move being animated, or 0.</summary>
		public int PendingMove => animation == null ? 0 : animation.Move;

		/// <summary>The moves from the start to the current position.</summary>
		public IReadOnlyList<int> PlayedGame
		{
			get
			{
				var moves = new List<int>();
				for (var node = position.LastMoveMade; node.Parent != null; node = node.Parent)
					moves.Insert(0, node.Move);
				return moves;
			}
		}

		/// <summary>True when the user has a move on the board to take back.</summary>
		public bool CanUndoMove
		{
			get
			{
				for (var node = position.LastMoveMade; node.Parent != null; node = node.Parent)
				{
					if (node.SideMoved == Color)
						return true;
				}
				return false;
			}
		}

		/// <summary>The game as PGN move text, e.g. "1. e4 e5 2. Nf3 *".</summary>
		public string NotationText
		{
			get
			{
				var replay = new ChessPosition();
				var text = new StringBuilder();
				foreach (int move in PlayedGame)
				{
					if (replay.SideToMove == Pieces.White)
						text.Append(replay.MoveNumber).Append(". ");
					text.Append(replay.San(move)).Append(' ');
					replay.MakeMove(move);
				}
				switch (result)
				{
					case ChessGameResults.BlackMate:
						return text.Append("1-0").ToString();
					case ChessGameResults.WhiteMate:
						return text.Append("0-1").ToString();
					case ChessGameResults.None:
						return text.Append('*').ToString();
					default:
						return text.Append("1/2-1/2").ToString();
				}
			}
		}

		/// <summary>Starts a new game from the initial position.</summary>
		public void Reset()
		{
			position = new ChessPosition();
			mainLine = new MoveTree(position.LastMoveMade);
			positionKeys.Clear();
			positionKeys.Add(position.RepetitionKey);
			animation = null;
			result = ChessGameResults.None;
		}

		/// <summary>
		/// Plays move at once and keeps it as the pending animation until ClearAnimation. Illegal
		/// moves and moves after the end of the game are ignored.
		/// </summary>
		public void DoMoveAnimated(int move, int score)
		{
			if (GameOver || !position.MakeMove(move))
				return;
			animation = new MoveAnimation(LastMove, score);
			string key = position.RepetitionKey;
			positionKeys.Add(key);

			if (position.LegalMoves().Count == 0)
			{
				if (!position.InCheck)
					result = ChessGameResults.Stalemate;
				else
					result = position.SideToMove == Pieces.White ? ChessGameResults.WhiteMate : ChessGameResults.BlackMate;
			}
			else if (positionKeys.FindAll(k => k == key).Count >= 3)
			{
				result = ChessGameResults.ThreefoldRepetition;
			}
		}

		public void ClearAnimation()
		{
			animation = null;
		}

		/// <summary>
		/// Takes back the user's last move together with the computer's reply to it, so the user
		/// is to move again; the moves stay in MainLine as a variation.
		/// </summary>
		public void UndoMove()
		{
			if (!CanUndoMove)
				return;
			int sideMoved;
			do
			{
				sideMoved = position.LastMoveMade.SideMoved;
				position.UndoMove();
				positionKeys.RemoveAt(positionKeys.Count - 1);
			}
			while (sideMoved != Color);
			animation = null;
			result = ChessGameResults.None;
		}
	}
}
