using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using Chess;
using Xunit;

namespace Tests
{
	static class Board
	{
		public static int Square(string name)
		{
			return (name[1] - '1') * 8 + name[0] - 'a';
		}

		public static int Move(string from, string to, int promotion = Pieces.None)
		{
			return Chess.Move.Make(Square(from), Square(to), promotion);
		}

		public static bool CanPlay(string fen, string from, string to)
		{
			return new ChessPosition(fen).IsLegal(Move(from, to)) != 0;
		}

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

		[Theory]
		[InlineData(ChessPosition.StartFen, 3, 8902)]
		[InlineData("r3k2r/p1ppqpb1/bn2pnp1/3PN3/1p2P3/2N2Q1p/PPPBBPPP/R3K2R w KQkq - 0 1", 2, 2039)]
		[InlineData("8/2p5/3p4/KP5r/1R3p1k/8/4P1P1/8 w - - 0 1", 3, 2812)]
		[InlineData("rnbq1k1r/pp1Pbppp/2p5/8/2B5/8/PPP1NnPP/RNBQK2R w KQ - 1 8", 2, 1486)]
		public void CountsOfLegalMoveSequencesMatchKnownValues(string fen, int depth, long expected)
		{
			Assert.Equal(expected, Perft(new ChessPosition(fen), depth));
		}
	}

	public class CastlingTests
	{
		const string Open = "r3k2r/8/8/8/8/8/8/R3K2R w KQkq - 0 1";

		[Fact]
		public void CastlingMovesKingAndRookAndDropsRights()
		{
			var position = new ChessPosition(Open);
			Assert.True(position.MakeMove(Board.Move("e1", "g1")));
			Assert.Equal("r3k2r/8/8/8/8/8/8/R4RK1 b kq - 1 1", position.Fen);
			Assert.True(position.MakeMove(Board.Move("e8", "c8")));
			Assert.Equal("2kr3r/8/8/8/8/8/8/R4RK1 w - - 2 2", position.Fen);
		}

		[Theory]
		[InlineData("r3k2r/8/8/8/8/8/8/R3K2R w - - 0 1", "g1")]
		[InlineData("r3k2r/8/8/8/8/8/8/RN2K1NR w KQkq - 0 1", "g1")]
		[InlineData("r3k2r/8/8/8/8/8/8/RN2K1NR w KQkq - 0 1", "c1")]
		[InlineData("r3k2r/8/8/8/8/8/8/R3K2R w Qkq - 0 1", "g1")]
		public void CastlingNeedsRightsAndEmptySquares(string fen, string to)
		{
			Assert.False(Board.CanPlay(fen, "e1", to));
		}

		[Theory]
		[InlineData("r3k2r/8/8/8/8/8/4r3/R3K2R w KQkq - 0 1", "g1")]
		[InlineData("r3k2r/8/8/8/8/8/5r2/R3K2R w KQkq - 0 1", "g1")]
		[InlineData("r3k2r/8/8/8/8/8/6r1/R3K2R w KQkq - 0 1", "g1")]
		[InlineData("r3k2r/8/8/8/8/8/3r4/R3K2R w KQkq - 0 1", "c1")]
		public void CastlingIsRefusedOutOfThroughOrIntoCheck(string fen, string to)
		{
			Assert.False(Board.CanPlay(fen, "e1", to));
		}

		[Fact]
		public void QueensideCastlingAllowsAttackedKnightSquare()
		{
			Assert.True(Board.CanPlay("r3k2r/8/8/8/8/8/1r6/R3K2R w KQkq - 0 1", "e1", "c1"));
		}

		[Fact]
		public void MovingOrLosingARookDropsOnlyItsRight()
		{
			var position = new ChessPosition(Open);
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
			position.MakeMove(Board.Move("d7", "d5"));
			Assert.Equal("4k3/8/8/3pP3/8/8/8/4K3 w - d6 0 2", position.Fen);
			int capture = position.IsLegal(Board.Move("e5", "d6"));
			Assert.NotEqual(0, capture & Move.Captures);
			position.MakeMove(capture);
			Assert.Equal(Pieces.None, position.SquarePiece(Board.Square("d5")));
			Assert.Equal(new List<int> { Pieces.Pawn | Pieces.Black }, position.CapturedPieces);

			var later = new ChessPosition("4k3/3p3p/8/4P3/8/8/8/4K2R b - - 0 1");
			later.MakeMove(Board.Move("d7", "d5"));
			later.MakeMove(Board.Move("h1", "h2"));
			later.MakeMove(Board.Move("h7", "h6"));
			Assert.Equal(0, later.IsLegal(Board.Move("e5", "d6")));
		}

		[Fact]
		public void CaptureThatExposesTheKingIsRefused()
		{
			Assert.False(Board.CanPlay("8/8/8/K2pP2r/8/8/8/4k3 w - d6 0 1", "e5", "d6"));
		}
	}

	public class PromotionTests
	{
		[Fact]
		public void PawnOnLastRankBecomesTheChosenPieceOrAQueen()
		{
			var position = new ChessPosition("8/4P3/8/8/8/8/k7/4K3 w - - 0 1");
			Assert.Equal(4, position.LegalMoves().FindAll(m => Move.GetFrom(m) == Board.Square("e7")).Count);
			position.MakeMove(Board.Move("e7", "e8", Pieces.Knight));
			Assert.Equal(Pieces.Knight | Pieces.White, position.SquarePiece(Board.Square("e8")));
			position.UndoMove();
			Assert.Equal(Pieces.Pawn | Pieces.White, position.SquarePiece(Board.Square("e7")));
			position.MakeMove(Board.Move("e7", "e8"));
			Assert.Equal(Pieces.Queen | Pieces.White, position.SquarePiece(Board.Square("e8")));
		}

		[Fact]
		public void PromotionIsOnlyForPawnsReachingTheLastRank()
		{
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
			Assert.Equal(check, new ChessPosition(fen).InCheck);
		}

		[Fact]
		public void InCheckOnlyMovesThatEndTheCheckAreLegal()
		{
			var moves = new ChessPosition("4k3/8/8/8/8/8/3P4/r3K1N1 w - - 0 1").LegalMoves();
			moves.Sort();
			Assert.Equal(new List<int> { Board.Move("e1", "e2"), Board.Move("e1", "f2") }, moves);
		}

		[Fact]
		public void PinnedPieceCannotLeaveTheLine()
		{
			Assert.False(Board.CanPlay("4r1k1/8/8/8/8/8/4N3/4K3 w - - 0 1", "e2", "c3"));
		}
	}

	public class GameEndTests
	{
		[Fact]
		public void MateEndsTheGameWithTheMatedSide()
		{
			var game = Board.Play("f2f3", "e7e5", "g2g4", "d8h4");
			Assert.True(game.GameOver);
			Assert.Equal(ChessGameResults.WhiteMate, game.TestGameResult);
			Assert.Equal("1. f3 e5 2. g4 Qh4# 0-1", game.NotationText);
			game.DoMoveAnimated(Board.Move("a2", "a3"), 0);
			Assert.Equal(Board.Square("h4"), Move.GetTo(game.LastMove));
		}

		[Fact]
		public void StalemateEndsTheGameAsDraw()
		{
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
			var game = Board.Play("g1f3", "g8f6", "f3g1", "f6g8", "g1f3", "g8f6", "f3g1");
			Assert.False(game.GameOver);
			game.DoMoveAnimated(Board.Move("f6", "g8"), 0);
			Assert.Equal(ChessGameResults.ThreefoldRepetition, game.TestGameResult);
		}
	}

	public class FenTests
	{
		[Theory]
		[InlineData(ChessPosition.StartFen)]
		[InlineData("r3k2r/p1ppqpb1/bn2pnp1/3PN3/1p2P3/2N2Q1p/PPPBBPPP/R3K2R w KQkq - 0 1")]
		[InlineData("rnbqkbnr/ppp1p1pp/8/3pPp2/8/8/PPPP1PPP/RNBQKBNR w KQkq f6 0 3")]
		[InlineData("8/8/8/8/8/8/8/K6k b - - 37 90")]
		public void FenComesBackUnchanged(string fen)
		{
			Assert.Equal(fen, new ChessPosition(fen).Fen);
		}

		[Theory]
		[InlineData("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP w KQkq - 0 1")]
		[InlineData("rnbqkbnr/pppppppp/9/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1")]
		[InlineData("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQ1BNR w kq - 0 1")]
		[InlineData("rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR x KQkq - 0 1")]
		public void BrokenFenIsRefused(string fen)
		{
			Assert.Throws<ArgumentException>(() => new ChessPosition(fen));
		}
	}

	public class UndoTests
	{
		[Fact]
		public void UndoTakesBackTheUsersMoveAndTheReplyAndKeepsThemAsVariation()
		{
			var game = Board.Play("e2e4", "d7d5", "e4d5");
			Assert.Single(game.ChessPosition.CapturedPieces);
			game.DoMoveAnimated(Board.Move("d8", "d5"), 0);
			game.UndoMove();
			Assert.Equal("rnbqkbnr/ppp1pppp/8/3p4/4P3/8/PPPP1PPP/RNBQKBNR w KQkq d6 0 2", game.Fen);
			Assert.Empty(game.ChessPosition.CapturedPieces);
			Assert.Equal(Board.Square("d5"), Move.GetTo(game.LastMove));
			Assert.False(game.Animating);
			Assert.Single(game.MainLine.ChildrenOf(game.ChessPosition.LastMoveMade));
			Assert.Null(game.MainLine.ChildrenOf(new ChessPosition().LastMoveMade));
		}

		[Fact]
		public void NothingToUndoBeforeTheUserHasMoved()
		{
			var game = new TimedGame(Pieces.Black);
			game.DoMoveAnimated(Board.Move("e2", "e4"), 0);
			Assert.False(game.CanUndoMove);
			game.UndoMove();
			Assert.Equal(Board.Square("e4"), Move.GetTo(game.LastMove));
		}

		[Fact]
		public void UndoAfterCastlingAndPromotionRestoresThePosition()
		{
			const string fen = "r3k2r/1P6/8/8/8/8/8/R3K2R w KQkq - 0 1";
			var position = new ChessPosition(fen);
			position.MakeMove(Board.Move("e1", "c1"));
			position.MakeMove(Board.Move("e8", "g8"));
			position.MakeMove(Board.Move("b7", "a8", Pieces.Rook));
			position.UndoMove();
			position.UndoMove();
			position.UndoMove();
			Assert.Equal(fen, position.Fen);
		}
	}

	public class NativeEngineTests
	{
		static readonly Queue<string> commands = new Queue<string>();
		static readonly List<int[]> replies = new List<int[]>();
		static readonly List<int[]> hints = new List<int[]>();
		static IntPtr library;

		[UnmanagedCallersOnly]
		static int CommandIsWaiting()
		{
			lock (commands)
				return commands.Count > 0 ? 1 : 0;
		}

		[UnmanagedCallersOnly]
		static IntPtr GetCommand()
		{
			lock (commands)
				return Marshal.StringToCoTaskMemUTF8(commands.Dequeue());
		}

		[UnmanagedCallersOnly]
		static void DoMove(int move, int score, int key)
		{
			lock (replies)
				replies.Add(new[] { move, score, key });
		}

		[UnmanagedCallersOnly]
		static void AddHintMove(int move, int score, int depth, int key)
		{
			lock (hints)
				hints.Add(new[] { move, score, depth, key });
		}

		static string LibraryPath()
		{
			string beside = Path.Combine(AppContext.BaseDirectory, "libEngine.so");
			if (File.Exists(beside))
				return beside;
			string dir = AppContext.BaseDirectory;
			while (dir != null && !File.Exists(Path.Combine(dir, "stubs", "Engine", "engine.c")))
				dir = Path.GetDirectoryName(dir);
			Assert.NotNull(dir);
			string output = Path.Combine(Path.GetTempPath(), "engine-" + Guid.NewGuid().ToString("N") + ".so");
			var gcc = Process.Start(new ProcessStartInfo("gcc", "-shared -fPIC -O2 -o " + output + " stubs/Engine/engine.c -lpthread") { WorkingDirectory = dir });
			gcc.WaitForExit();
			Assert.Equal(0, gcc.ExitCode);
			return output;
		}

		static unsafe void Start()
		{
			if (library != IntPtr.Zero)
				return;
			string path = LibraryPath();
			library = NativeLibrary.Load(path);
			if (path.StartsWith(Path.GetTempPath()))
				File.Delete(path);
			((delegate* unmanaged<void>)NativeLibrary.GetExport(library, "init"))();
			((delegate* unmanaged<IntPtr, IntPtr, IntPtr, IntPtr, void>)NativeLibrary.GetExport(library, "xamarin_init"))(
				(IntPtr)(delegate* unmanaged<int>)&CommandIsWaiting,
				(IntPtr)(delegate* unmanaged<IntPtr>)&GetCommand,
				(IntPtr)(delegate* unmanaged<int, int, int, void>)&DoMove,
				(IntPtr)(delegate* unmanaged<int, int, int, int, void>)&AddHintMove);
		}

		static unsafe void Send(params string[] lines)
		{
			lock (commands)
			{
				foreach (string line in lines)
					commands.Enqueue(line);
			}
			((delegate* unmanaged<void>)NativeLibrary.GetExport(library, "xamarin_thread_wakeup"))();
		}

		static void WaitFor(List<int[]> list, int count)
		{
			var watch = Stopwatch.StartNew();
			while (watch.ElapsedMilliseconds < 10000)
			{
				lock (list)
				{
					if (list.Count >= count)
						return;
				}
				Thread.Sleep(10);
			}
			Assert.Fail("engine did not answer");
		}

		[Fact]
		public void EngineAnswersWithLegalMovesAndEchoesTheRequestKey()
		{
			const string fen = "r1bqkbnr/pppp1ppp/2n5/4p2Q/2B1P3/8/PPPP1PPP/RNB1K1NR w KQkq - 2 4";
			var position = new ChessPosition(fen);
			Start();

			Send("position " + fen, "go");
			WaitFor(hints, 6);
			Send("ponder");
			WaitFor(replies, 1);

			int[] reply = replies[0];
			Assert.Equal(reply[0], position.IsLegal(reply[0]));
			Assert.Equal(Board.Move("h5", "f7") | Move.LowCapture, reply[0]);
			Assert.True(reply[1] > 20000);
			Assert.Equal(hints[0][3] + 1, reply[2]);
			foreach (int[] hint in hints)
				Assert.Equal(hint[0], position.IsLegal(hint[0]));
			Assert.Equal(new[] { 1, 1, 2, 2, 3, 3 }, hints.ConvertAll(h => h[2]).ToArray());
		}
	}
}
