/*
 * Checks the chess rules engine directly: move generation, castling, en passant, promotion, check,
 * game endings, FEN parsing and undo. The static Board helper turns square names into the engine's
 * 0 to 63 indices and packed moves, and can play a list of moves through a TimedGame. The test
 * classes build ChessPosition objects from FEN strings, make or test moves, and compare the
 * resulting FEN, the piece on a square or the legal-move list. IsLegal returns 0 for a move it
 * refuses and otherwise a move value that may carry flags such as Move.Captures, which is why
 * tests compare it with 0 and sometimes make the value it returned.
 */
using System;
using System.Collections.Generic;
using Chess;
using Xunit;

namespace Tests
{
	static class Board
	{
		/// <summary>
		/// a1 is 0, h1 is 7, a2 is 8 and h8 is 63; for "e4", rank index 3 times 8 plus file 4 gives
		/// 28.
		/// </summary>
		public static int Square(string name)
		{
			return (name[1] - '1') * 8 + name[0] - 'a';
		}

		/// <summary>
		/// Promotion defaults to Pieces.None, so only promotion tests pass a piece.
		/// </summary>
		public static int Move(string from, string to, int promotion = Pieces.None)
		{
			return Chess.Move.Make(Square(from), Square(to), promotion);
		}

		/// <summary>
		/// A new position is built for each call, so nothing carries over between checks.
		/// </summary>
		public static bool CanPlay(string fen, string from, string to)
		{
			return new ChessPosition(fen).IsLegal(Move(from, to)) != 0;
		}

		/// <summary>
		/// The user plays White; each move string holds two square names such as "e2e4", is made
		/// with 0 as the second argument, and has its animation cleared before the next one.
		/// </summary>
		public static TimedGame Play(params string[] moves)
		{
			var game = new TimedGame(Pieces.White);
			foreach (string move in moves)
			{
				game.DoMoveAnimated(Move(move.Substring(0, 2), move.Substring(2, 2)), 0);
				game.ClearAnimation();
			}
			return game;
		}
	}

	public class MoveGenerationTests
	{
		/// <summary>
		/// Counts move sequences of the given length: at depth 1 it returns the number of legal
		/// moves without making them, deeper it makes each move, counts below it and undoes it so
		/// the loop sees the same position each time. Only depth 1 ends the recursion, so callers
		/// pass 1 or more.
		/// </summary>
		static long Perft(ChessPosition position, int depth)
		{
			var moves = position.LegalMoves();
			if (depth == 1)
				return moves.Count;
			long count = 0;
			foreach (int move in moves)
			{
				position.MakeMove(move);
				count += Perft(position, depth - 1);
				position.UndoMove();
			}
			return count;
		}

		[Fact]
		public void CountOfLegalMoveSequencesMatchesTheKnownValue()
		{
			// Depth 2 counts every white move followed by every black reply, 2039 in all.
			Assert.Equal(2039, Perft(new ChessPosition("r3k2r/p1ppqpb1/bn2pnp1/3PN3/1p2P3/2N2Q1p/PPPBBPPP/R3K2R w KQkq - 0 1"), 2));
		}
	}

	public class CastlingTests
	{
		/// <summary>
		/// Kings and rooks on their home squares, nothing between them, and all four castling
		/// rights.
		/// </summary>
		const string Open = "r3k2r/8/8/8/8/8/8/R3K2R w KQkq - 0 1";

		[Fact]
		public void CastlingMovesKingAndRookAndDropsRights()
		{
			var position = new ChessPosition(Open);
			Assert.True(position.MakeMove(Board.Move("e1", "g1")));
			// White's rights are gone, the rook stands on f1, and the halfmove clock becomes 1
			// since no pawn moved and nothing was taken.
			Assert.Equal("r3k2r/8/8/8/8/8/8/R4RK1 b kq - 1 1", position.Fen);
			Assert.True(position.MakeMove(Board.Move("e8", "c8")));
			// Black castles queenside with the rook to d8; with no rights left the field is "-",
			// and the full-move number rises after Black's move.
			Assert.Equal("2kr3r/8/8/8/8/8/8/R4RK1 w - - 2 2", position.Fen);
		}

		[Theory]
		[InlineData("r3k2r/8/8/8/8/8/8/R3K2R w - - 0 1", "g1")]
		[InlineData("r3k2r/8/8/8/8/8/8/RN2K1NR w KQkq - 0 1", "g1")]
		public void CastlingNeedsRightsAndEmptySquares(string fen, string to)
		{
			// The first row has no rights; the second has a knight standing on g1.
			Assert.False(Board.CanPlay(fen, "e1", to));
		}

		[Theory]
		[InlineData("r3k2r/8/8/8/8/8/4r3/R3K2R w KQkq - 0 1", "g1")]
		[InlineData("r3k2r/8/8/8/8/8/5r2/R3K2R w KQkq - 0 1", "g1")]
		[InlineData("r3k2r/8/8/8/8/8/6r1/R3K2R w KQkq - 0 1", "g1")]
		public void CastlingIsRefusedOutOfThroughOrIntoCheck(string fen, string to)
		{
			// Black rooks on e2, f2 and g2 attack, in turn, the king's start square, the square it
			// crosses and its target.
			Assert.False(Board.CanPlay(fen, "e1", to));
		}

		[Fact]
		public void QueensideCastlingAllowsAttackedKnightSquare()
		{
			// The rook on b2 attacks b1, which only the rook crosses when castling queenside, so
			// the move stays legal.
			Assert.True(Board.CanPlay("r3k2r/8/8/8/8/8/1r6/R3K2R w KQkq - 0 1", "e1", "c1"));
		}

		[Fact]
		public void MovingOrLosingARookDropsOnlyItsRight()
		{
			var position = new ChessPosition(Open);
			// The rook takes the rook on a8, so White loses its queenside right and Black its
			// queenside right, leaving "Kk"; the capture sets the halfmove clock to 0.
			position.MakeMove(Board.Move("a1", "a8"));
			Assert.Equal("R3k2r/8/8/8/8/8/8/4K2R b Kk - 0 1", position.Fen);
		}
	}

	public class EnPassantTests
	{
		[Fact]
		public void DoublePushAllowsCaptureOnTheNextMoveOnly()
		{
			var position = new ChessPosition("4k3/3p4/8/4P3/8/8/8/4K3 b - - 0 1");
			// The double push records d6 as the en passant target.
			position.MakeMove(Board.Move("d7", "d5"));
			Assert.Equal("4k3/8/8/3pP3/8/8/8/4K3 w - d6 0 2", position.Fen);
			int capture = position.IsLegal(Board.Move("e5", "d6"));
			// The move IsLegal returns carries the Captures flag though d6 is empty; making it
			// removes the pawn on d5 and records it as captured.
			Assert.NotEqual(0, capture & Move.Captures);
			position.MakeMove(capture);
			Assert.Equal(Pieces.None, position.SquarePiece(Board.Square("d5")));
			Assert.Equal(new List<int> { Pieces.Pawn | Pieces.Black }, position.CapturedPieces);

			// The extra white rook and black pawn let each side make a move between the double
			// push and the capture try.
			var later = new ChessPosition("4k3/3p3p/8/4P3/8/8/8/4K2R b - - 0 1");
			later.MakeMove(Board.Move("d7", "d5"));
			later.MakeMove(Board.Move("h1", "h2"));
			later.MakeMove(Board.Move("h7", "h6"));
			// After one move by each side the capture on d6 is no longer legal.
			Assert.Equal(0, later.IsLegal(Board.Move("e5", "d6")));
		}

		[Fact]
		public void CaptureThatExposesTheKingIsRefused()
		{
			// King on a5 and rook on h5 share rank 5 with both pawns; en passant removes both
			// pawns from that rank and opens the line to the king.
			Assert.False(Board.CanPlay("8/8/8/K2pP2r/8/8/8/4k3 w - d6 0 1", "e5", "d6"));
		}
	}

	public class PromotionTests
	{
		[Fact]
		public void PawnOnLastRankBecomesTheChosenPieceOrAQueen()
		{
			var position = new ChessPosition("8/4P3/8/8/8/8/k7/4K3 w - - 0 1");
			// One move from e7 for each promotion piece, four in all.
			Assert.Equal(4, position.LegalMoves().FindAll(m => Move.GetFrom(m) == Board.Square("e7")).Count);
			position.MakeMove(Board.Move("e7", "e8", Pieces.Knight));
			Assert.Equal(Pieces.Knight | Pieces.White, position.SquarePiece(Board.Square("e8")));
			// UndoMove puts the pawn back on e7 rather than leaving the knight.
			position.UndoMove();
			Assert.Equal(Pieces.Pawn | Pieces.White, position.SquarePiece(Board.Square("e7")));
			// A move given without a promotion piece promotes to a queen.
			position.MakeMove(Board.Move("e7", "e8"));
			Assert.Equal(Pieces.Queen | Pieces.White, position.SquarePiece(Board.Square("e8")));
		}

		[Fact]
		public void PromotionIsOnlyForPawnsReachingTheLastRank()
		{
			// Naming a promotion piece on a move to the third rank makes the move illegal instead
			// of a plain push.
			Assert.Equal(0, new ChessPosition("4k3/8/8/8/8/8/4P3/4K3 w - - 0 1").IsLegal(Board.Move("e2", "e3", Pieces.Queen)));
		}
	}

	public class CheckTests
	{
		[Theory]
		[InlineData("4k3/8/8/8/8/8/8/4K2r w - - 0 1", true)]
		[InlineData("4k3/8/8/8/8/8/8/4KB1r w - - 0 1", false)]
		[InlineData("4k3/8/8/8/8/5n2/8/4K3 w - - 0 1", true)]
		[InlineData("4k3/8/8/8/8/8/3p4/4K3 w - - 0 1", true)]
		[InlineData("4k3/8/8/8/8/8/4p3/4K3 w - - 0 1", false)]
		[InlineData("4k3/8/8/b7/8/8/8/4K3 w - - 0 1", true)]
		public void KingAttackedByAnyPieceIsInCheck(string fen, bool check)
		{
			// Rows: a rook along the rank, the same rook blocked by a bishop, a knight, a black
			// pawn capturing diagonally, a black pawn straight ahead, and a bishop on the a5 to e1
			// diagonal.
			Assert.Equal(check, new ChessPosition(fen).InCheck);
		}

		[Fact]
		public void InCheckOnlyMovesThatEndTheCheckAreLegal()
		{
			// The rook on a1 checks along rank 1; the knight and pawn cannot block, and d1 and f1
			// lie on the rook's line, so only e2 and f2 remain.
			var moves = new ChessPosition("4k3/8/8/8/8/8/3P4/r3K1N1 w - - 0 1").LegalMoves();
			// Sorting makes the comparison independent of generation order; the expected list is
			// written in ascending order.
			moves.Sort();
			Assert.Equal(new List<int> { Board.Move("e1", "e2"), Board.Move("e1", "f2") }, moves);
		}

		[Fact]
		public void PinnedPieceCannotLeaveTheLine()
		{
			// The knight on e2 stands between the rook on e8 and the king on e1.
			Assert.False(Board.CanPlay("4r1k1/8/8/8/8/8/4N3/4K3 w - - 0 1", "e2", "c3"));
		}
	}

	public class GameEndTests
	{
		[Fact]
		public void MateEndsTheGameWithTheMatedSide()
		{
			// Black mates on its second move.
			var game = Board.Play("f2f3", "e7e5", "g2g4", "d8h4");
			Assert.True(game.GameOver);
			// The result names the side that was mated, here White.
			Assert.Equal(ChessGameResults.WhiteMate, game.TestGameResult);
			Assert.Equal("1. f3 e5 2. g4 Qh4# 0-1", game.NotationText);
			// A move after mate changes nothing: the last move still ends on h4.
			game.DoMoveAnimated(Board.Move("a2", "a3"), 0);
			Assert.Equal(Board.Square("h4"), Move.GetTo(game.LastMove));
		}

		[Fact]
		public void StalemateEndsTheGameAsDraw()
		{
			// The sequence ends with White's queen on e6 leaving Black no legal move while not in
			// check.
			var game = Board.Play("e2e3", "a7a5", "d1h5", "a8a6", "h5a5", "h7h5", "h2h4", "a6h6", "a5c7", "f7f6",
				"c7d7", "e8f7", "d7b7", "d8d3", "b7b8", "d3h7", "b8c8", "f7g6", "c8e6");
			Assert.False(game.ChessPosition.InCheck);
			Assert.Equal(ChessGameResults.Stalemate, game.TestGameResult);
			Assert.Equal("1. e3 a5 2. Qh5 Ra6 3. Qxa5 h5 4. h4 Rah6 5. Qxc7 f6 6. Qxd7+ Kf7 7. Qxb7 Qd3 "
				+ "8. Qxb8 Qh7 9. Qxc8 Kg6 10. Qe6 1/2-1/2", game.NotationText);
		}

		[Fact]
		public void ThirdRepetitionDrawsTheGame()
		{
			// The knights go out and back; the starting position has occurred twice, so the game
			// goes on until f6g8 brings it a third time.
			var game = Board.Play("g1f3", "g8f6", "f3g1", "f6g8", "g1f3", "g8f6", "f3g1");
			Assert.False(game.GameOver);
			game.DoMoveAnimated(Board.Move("f6", "g8"), 0);
			Assert.Equal(ChessGameResults.ThreefoldRepetition, game.TestGameResult);
		}
	}

	public class FenTests
	{
		[Theory]
		[InlineData("rnbqkbnr/ppp1p1pp/8/3pPp2/8/8/PPPP1PPP/RNBQKBNR w KQkq f6 0 3")]
		[InlineData("8/8/8/8/8/8/8/K6k b - - 37 90")]
		public void FenComesBackUnchanged(string fen)
		{
			// Pieces, side to move, rights, en passant target and both clocks all survive parsing
			// and printing.
			Assert.Equal(fen, new ChessPosition(fen).Fen);
		}

		[Theory]
		[InlineData("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP w KQkq - 0 1")]
		[InlineData("rnbqkbnr/pppppppp/9/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1")]
		[InlineData("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQ1BNR w kq - 0 1")]
		[InlineData("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR x KQkq - 0 1")]
		public void BrokenFenIsRefused(string fen)
		{
			// Rows: only seven ranks, a rank of nine squares, no white king, and side "x".
			Assert.Throws<ArgumentException>(() => new ChessPosition(fen));
		}
	}

	public class UndoTests
	{
		[Fact]
		public void UndoTakesBackTheUsersMoveAndTheReplyAndKeepsThemAsVariation()
		{
			// The user, playing White, takes on d5, so one piece is captured.
			var game = Board.Play("e2e4", "d7d5", "e4d5");
			Assert.Single(game.ChessPosition.CapturedPieces);
			game.DoMoveAnimated(Board.Move("d8", "d5"), 0);
			// Undo takes back both the reply and the user's capture, returning to the position
			// after 1. e4 d5 with d6 as en passant target.
			game.UndoMove();
			Assert.Equal("rnbqkbnr/ppp1pppp/8/3p4/4P3/8/PPPP1PPP/RNBQKBNR w KQkq d6 0 2", game.Fen);
			Assert.Empty(game.ChessPosition.CapturedPieces);
			// The last move is now d7d5.
			Assert.Equal(Board.Square("d5"), Move.GetTo(game.LastMove));
			Assert.False(game.Animating);
			// The undone capture is kept as the single child of that position's last move in the
			// main line, while a fresh position's last move gives null.
			Assert.Single(game.MainLine.ChildrenOf(game.ChessPosition.LastMoveMade));
			Assert.Null(game.MainLine.ChildrenOf(new ChessPosition().LastMoveMade));
		}

		[Fact]
		public void NothingToUndoBeforeTheUserHasMoved()
		{
			// The user is Black, so White's opening move is not the user's and cannot be undone.
			var game = new TimedGame(Pieces.Black);
			game.DoMoveAnimated(Board.Move("e2", "e4"), 0);
			Assert.False(game.CanUndoMove);
			game.UndoMove();
			Assert.Equal(Board.Square("e4"), Move.GetTo(game.LastMove));
		}

		[Fact]
		public void UndoAfterCastlingAndPromotionRestoresThePosition()
		{
			// White can castle queenside, Black kingside, and the b7 pawn can take on a8.
			const string fen = "r3k2r/1P6/8/8/8/8/8/R3K2R w KQkq - 0 1";
			var position = new ChessPosition(fen);
			position.MakeMove(Board.Move("e1", "c1"));
			position.MakeMove(Board.Move("e8", "g8"));
			// Takes the rook on a8 and promotes to a rook, so undo must bring back both the
			// captured piece and the pawn.
			position.MakeMove(Board.Move("b7", "a8", Pieces.Rook));
			position.UndoMove();
			position.UndoMove();
			position.UndoMove();
			// Three undos restore the whole FEN, castling rights and clocks included.
			Assert.Equal(fen, position.Fen);
		}
	}
}
