/*
 * Holds a chess position as two per-side arrays of piece codes, and plays, checks and takes back
 * moves on it. SetFen fills the state once from the constructor's FEN. Generate produces
 * pseudo-legal moves, and LegalMoves keeps only those that leave the mover's king unattacked,
 * trying each one with Apply and Unapply. Apply and Unapply share the history stack and must run
 * in strict last-in-first-out pairs. MakeMove and UndoMove wrap that pair and also move
 * LastMoveMade through its MoveNode tree, while Fen, RepetitionKey and San read the state back as
 * text.
 */
using System;
using System.Collections.Generic;
using System.Text;
using static Chess.Pieces;

namespace Chess
{
	/// <summary>
	/// A chess position on squares 0 (a1) to 63 (h8), square = 8 * rank + file, with the moves
	/// that led to it so they can be taken back.
	/// </summary>
	public class ChessPosition
	{
		public const string StartFen = "rnbqkbnr/pppppppp/8/8/8/8/PPPPPPPP/RNBQKBNR w KQkq - 0 1";

		/// <summary>
		/// Bit flags combined in castling; a set bit means that right is still held.
		/// </summary>
		const int WhiteKingside = 1;
		const int WhiteQueenside = 2;
		const int BlackKingside = 4;
		const int BlackQueenside = 8;
		/// <summary>
		/// A piece code is the index of its letter here: Fen writes PieceLetters[piece] and SetFen
		/// reads IndexOf(c), rejecting indices below Pawn.
		/// </summary>
		const string PieceLetters = "..PpNnBbRrQqKk";

		/// <summary>
		/// Eight L-shaped knight jumps, paired by index with knightRanks.
		/// </summary>
		static readonly int[] knightFiles = { 1, 2, 2, 1, -1, -2, -2, -1 };
		static readonly int[] knightRanks = { 2, 1, -1, -2, -2, -1, 1, 2 };
		// Even indices are straight (rook) directions, odd ones diagonal (bishop) directions.
		static readonly int[] directionFiles = { 1, 1, 0, -1, -1, -1, 0, 1 };
		static readonly int[] directionRanks = { 0, 1, 1, 1, 0, -1, -1, -1 };

		/// <summary>
		/// What Apply saves so Unapply can restore exactly: the move, the piece taken and its
		/// square (which differs from the target on en passant), and the previous castling, en
		/// passant and halfmove values.
		/// </summary>
		struct Undo
		{
			public int Move;
			public int Captured;
			public int CaptureSquare;
			public int Castling;
			public int EnPassant;
			public int HalfmoveClock;
		}

		/// <summary>
		/// Indexed by side. A square is set in at most one of the two arrays, which SquarePiece
		/// relies on when it ORs them.
		/// </summary>
		readonly int[][] pieces = { new int[64], new int[64] };
		readonly List<int> capturedPieces = new List<int>();
		/// <summary>
		/// Apply pushes one entry per move and Unapply pops it, so the stack also backs the
		/// temporary tries in LegalMoves and San.
		/// </summary>
		readonly Stack<Undo> history = new Stack<Undo>();
		int sideToMove;
		int castling;
		/// <summary>
		/// Square a pawn may capture onto en passant, or -1. It is set only after a double push, or
		/// from the FEN when the pushed pawn is really there.
		/// </summary>
		int enPassant = -1;
		/// <summary>
		/// These keep their defaults of 0 and 1 when the FEN has no fifth or sixth field.
		/// </summary>
		int halfmoveClock;
		int moveNumber = 1;

		public ChessPosition() : this(StartFen)
		{
		}

		public ChessPosition(string fen)
		{
			SetFen(fen);
			// Starts LastMoveMade as a parentless MoveNode built from move 0 and the side not to
			// move; MakeMove and UndoMove walk on from here.
			LastMoveMade = new MoveNode(0, 1 - sideToMove, null);
		}

		/// <summary>Pieces[side][square]: the piece of that side on the square, or Pieces.None.</summary>
		public int[][] Pieces => pieces;

		public int SideToMove => sideToMove;

		/// <summary>The colour of the pieces to move, which is the side to move.</summary>
		public int PieceToMove => sideToMove;

		/// <summary>Full move number as in FEN: 1 at the start, counted up after each Black move.</summary>
		public int MoveNumber => moveNumber;

		/// <summary>Pieces taken so far, in the order they were taken.</summary>
		public List<int> CapturedPieces => capturedPieces;

		public MoveNode LastMoveMade { get; private set; }

		public bool InCheck => Attacked(KingSquare(sideToMove), 1 - sideToMove);

		public int SquarePiece(int square)
		{
			return pieces[White][square] | pieces[Black][square];
		}

		/// <summary>
		/// The full legal move (with its flags) that goes from and to the squares of move with the
		/// same promotion, or 0 when there is none. A promotion without a piece becomes a queen.
		/// </summary>
		public int IsLegal(int move)
		{
			// Zero and negative codes are rejected before any moves are generated.
			if (move <= 0)
				return 0;
			int from = Move.GetFrom(move);
			int to = Move.GetTo(move);
			int promotion = Move.GetPromotion(move);
			foreach (int legal in LegalMoves())
			{
				if (Move.GetFrom(legal) != from || Move.GetTo(legal) != to)
					continue;
				int legalPromotion = Move.GetPromotion(legal);
				// Matching squares and promotion lets a caller pass a bare from-to move and get
				// the flagged code back; with no promotion given, only the queen promotion
				// matches.
				if (legalPromotion == promotion || (promotion == None && legalPromotion == Queen))
					return legal;
			}
			return 0;
		}

		public List<int> LegalMoves()
		{
			var pseudoLegal = new List<int>();
			Generate(pseudoLegal);
			var legal = new List<int>(pseudoLegal.Count);
			// Saved before the loop because Apply flips sideToMove; the king tested is the
			// mover's.
			int side = sideToMove;
			foreach (int move in pseudoLegal)
			{
				// Each try is undone at once, so position and history are unchanged after the
				// loop.
				Apply(move);
				if (!Attacked(KingSquare(side), 1 - side))
					legal.Add(move);
				Unapply();
			}
			return legal;
		}

		/// <summary>Plays move if it is legal; returns false and changes nothing otherwise.</summary>
		public bool MakeMove(int move)
		{
			int legal = IsLegal(move);
			if (legal == 0)
				return false;
			Apply(legal);
			// The tree node advances only with a legal move, so UndoMove can step back to Parent.
			LastMoveMade = LastMoveMade.ChildFor(legal);
			return true;
		}

		/// <summary>Takes back the last move played with MakeMove, if any.</summary>
		public void UndoMove()
		{
			// With nothing to take back, nothing changes, LastMoveMade included.
			if (history.Count == 0)
				return;
			Unapply();
			LastMoveMade = LastMoveMade.Parent;
		}

		public string Fen
		{
			get
			{
				var fen = new StringBuilder();
				// Ranks run 8 down to 1 and files a to h, as FEN lists them. Each run of empty
				// squares becomes one digit, so an empty rank writes 8.
				for (int rank = 7; rank >= 0; rank--)
				{
					int empty = 0;
					for (int file = 0; file < 8; file++)
					{
						int piece = SquarePiece(rank * 8 + file);
						if (piece == None)
						{
							empty++;
							continue;
						}
						if (empty > 0)
							fen.Append(empty);
						empty = 0;
						fen.Append(PieceLetters[piece]);
					}
					if (empty > 0)
						fen.Append(empty);
					if (rank > 0)
						fen.Append('/');
				}
				fen.Append(sideToMove == White ? " w " : " b ");
				fen.Append(CastlingText);
				fen.Append(' ').Append(enPassant < 0 ? "-" : SquareName(enPassant));
				fen.Append(' ').Append(halfmoveClock).Append(' ').Append(moveNumber);
				return fen.ToString();
			}
		}

		/// <summary>
		/// What makes two positions the same for repetition: placement, side to move, castling
		/// rights, and the en passant square only when an en passant capture is legal.
		/// </summary>
		internal string RepetitionKey
		{
			get
			{
				string fen = Fen;
				// The first space ends the placement, +3 skips " w ", and the next space ends the
				// castling field. For StartFen the key ends at "KQkq".
				string key = fen.Substring(0, fen.IndexOf(' ', fen.IndexOf(' ') + 3));
				// The en passant square counts only when a legal move actually captures there, so
				// an unanswerable double push leaves the key unchanged.
				if (enPassant >= 0 && LegalMoves().Exists(IsEnPassant))
					key += " " + SquareName(enPassant);
				return key;
			}
		}

		/// <summary>Standard algebraic notation of a legal move in this position.</summary>
		internal string San(int move)
		{
			int from = Move.GetFrom(move);
			int to = Move.GetTo(move);
			int type = SquarePiece(from) & TypeMask;
			var san = new StringBuilder();
			// A king moving two files is a castle; moving toward higher squares is kingside.
			if (type == King && Math.Abs(to - from) == 2)
			{
				san.Append(to > from ? "O-O" : "O-O-O");
			}
			else
			{
				bool capture = SquarePiece(to) != None || IsEnPassant(move);
				if (type == Pawn)
				{
					// Pawn captures start with the origin file, as in exd5.
					if (capture)
						san.Append((char)('a' + (from & 7)));
				}
				else
				{
					san.Append(PieceLetters[type]);
					bool ambiguous = false, sameFile = false, sameRank = false;
					// Rival legal moves by the same piece type to the same square decide how much
					// of the origin to write.
					foreach (int other in LegalMoves())
					{
						int otherFrom = Move.GetFrom(other);
						if (Move.GetTo(other) != to || otherFrom == from || (SquarePiece(otherFrom) & TypeMask) != type)
							continue;
						ambiguous = true;
						sameFile |= (otherFrom & 7) == (from & 7);
						sameRank |= (otherFrom >> 3) == (from >> 3);
					}
					// The file is added unless every rival shares it and none shares the rank; the
					// rank is added when a rival shares the file. Knights on b1 and d1 to c3 give
					// Nbc3, and rooks on a1 and a5 to a3 give R1a3.
					if (ambiguous && (!sameFile || sameRank))
						san.Append((char)('a' + (from & 7)));
					if (sameFile)
						san.Append((char)('1' + (from >> 3)));
				}
				if (capture)
					san.Append('x');
				san.Append(SquareName(to));
				if (Move.GetPromotion(move) != None)
					san.Append('=').Append(PieceLetters[Move.GetPromotion(move)]);
			}
			// Plays the move briefly to add + for check, or # when the opponent then has no legal
			// move, and then takes it back.
			Apply(move);
			if (InCheck)
				san.Append(LegalMoves().Count == 0 ? '#' : '+');
			Unapply();
			return san.ToString();
		}

		string CastlingText
		{
			get
			{
				var text = new StringBuilder();
				if ((castling & WhiteKingside) != 0)
					text.Append('K');
				if ((castling & WhiteQueenside) != 0)
					text.Append('Q');
				if ((castling & BlackKingside) != 0)
					text.Append('k');
				if ((castling & BlackQueenside) != 0)
					text.Append('q');
				// With no rights left, the field is written as "-".
				return text.Length == 0 ? "-" : text.ToString();
			}
		}

		static string SquareName(int square)
		{
			// square & 7 is the file and square >> 3 the rank, so 28 gives e4.
			return ((char)('a' + (square & 7))).ToString() + (char)('1' + (square >> 3));
		}

		static int Step(int square, int files, int ranks)
		{
			// Returns -1 off the board, which also stops wrapping: Step(7, 1, 0) from h1 gives
			// file 8 and so -1, not a2.
			int file = (square & 7) + files;
			int rank = (square >> 3) + ranks;
			if (file < 0 || file > 7 || rank < 0 || rank > 7)
				return -1;
			return rank * 8 + file;
		}

		void SetFen(string fen)
		{
			// A null FEN counts as empty and fails the field count. Only placement, side, castling
			// and en passant are required.
			string[] fields = (fen ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (fields.Length < 4)
				throw new ArgumentException("FEN needs at least four fields: " + fen);

			int rank = 7, file = 0;
			foreach (char c in fields[0])
			{
				if (c == '/')
				{
					// A slash is allowed only after exactly eight files, and never after rank 1.
					if (file != 8 || rank == 0)
						throw new ArgumentException("Bad FEN rank: " + fen);
					rank--;
					file = 0;
				}
				else if (c >= '1' && c <= '8')
				{
					file += c - '0';
				}
				else
				{
					int piece = PieceLetters.IndexOf(c);
					// Rejects unknown letters, a ninth square on a rank, and pawns on the first or
					// last rank.
					if (piece < Pawn || file > 7 || ((piece & TypeMask) == Pawn && (rank == 0 || rank == 7)))
						throw new ArgumentException("Bad FEN piece: " + fen);
					pieces[piece & ColorMask][rank * 8 + file] = piece;
					file++;
				}
				// Catches digits that overrun the rank; a piece followed by 8 gives file 9.
				if (file > 8)
					throw new ArgumentException("Bad FEN rank: " + fen);
			}
			if (rank != 0 || file != 8)
				throw new ArgumentException("Bad FEN placement: " + fen);
			for (int side = 0; side < 2; side++)
			{
				// Exactly one king per side is required; KingSquare finds it by searching.
				if (Array.FindAll(pieces[side], p => p == (King | side)).Length != 1)
					throw new ArgumentException("FEN needs one king per side: " + fen);
			}

			if (fields[1] != "w" && fields[1] != "b")
				throw new ArgumentException("Bad FEN side to move: " + fen);
			sideToMove = fields[1] == "w" ? White : Black;

			castling = 0;
			// A FEN right is kept only if the king and that rook stand on their home squares. K
			// with no rook on h1 is dropped.
			if (fields[2].Contains("K") && SquarePiece(4) == King && SquarePiece(7) == Rook)
				castling |= WhiteKingside;
			if (fields[2].Contains("Q") && SquarePiece(4) == King && SquarePiece(0) == Rook)
				castling |= WhiteQueenside;
			if (fields[2].Contains("k") && SquarePiece(60) == (King | Black) && SquarePiece(63) == (Rook | Black))
				castling |= BlackKingside;
			if (fields[2].Contains("q") && SquarePiece(60) == (King | Black) && SquarePiece(56) == (Rook | Black))
				castling |= BlackQueenside;

			enPassant = -1;
			if (fields[3] != "-")
			{
				if (fields[3].Length != 2 || fields[3][0] < 'a' || fields[3][0] > 'h' || (fields[3][1] != '3' && fields[3][1] != '6'))
					throw new ArgumentException("Bad FEN en passant square: " + fen);
				// Takes the target square, then the square of the pawn that passed it: e3 with
				// Black to move gives 20 and pawn square 28 (e4). If that pawn is absent, the
				// field is ignored.
				int square = (fields[3][1] - '1') * 8 + fields[3][0] - 'a';
				int pawnSquare = square + (sideToMove == White ? -8 : 8);
				if (SquarePiece(pawnSquare) == (Pawn | (1 - sideToMove)))
					enPassant = square;
			}

			// Clocks that are present must be whole numbers: the halfmove clock at least 0 and the
			// move number at least 1.
			if (fields.Length > 4 && (!int.TryParse(fields[4], out halfmoveClock) || halfmoveClock < 0))
				throw new ArgumentException("Bad FEN halfmove clock: " + fen);
			if (fields.Length > 5 && (!int.TryParse(fields[5], out moveNumber) || moveNumber < 1))
				throw new ArgumentException("Bad FEN move number: " + fen);
		}

		int KingSquare(int side)
		{
			return Array.IndexOf(pieces[side], King | side);
		}

		bool IsEnPassant(int move)
		{
			return Move.GetTo(move) == enPassant && (SquarePiece(Move.GetFrom(move)) & TypeMask) == Pawn;
		}

		/// <summary>
		/// Looks outward from the square. It checks for a pawn of by one rank back diagonally (-1
		/// for White) and a knight or king one step away. Along each ray, the first piece met
		/// attacks only if it is by's rook or queen on straight rays, or bishop or queen on
		/// diagonals.
		/// </summary>
		bool Attacked(int square, int by)
		{
			int[] own = pieces[by];
			int pawnRanks = by == White ? -1 : 1;
			for (int files = -1; files <= 1; files += 2)
			{
				int s = Step(square, files, pawnRanks);
				if (s >= 0 && own[s] == (Pawn | by))
					return true;
			}
			for (int i = 0; i < 8; i++)
			{
				int s = Step(square, knightFiles[i], knightRanks[i]);
				if (s >= 0 && own[s] == (Knight | by))
					return true;
				s = Step(square, directionFiles[i], directionRanks[i]);
				if (s >= 0 && own[s] == (King | by))
					return true;
			}
			for (int i = 0; i < 8; i++)
			{
				int slider = (i & 1) == 0 ? Rook : Bishop;
				for (int s = Step(square, directionFiles[i], directionRanks[i]); s >= 0; s = Step(s, directionFiles[i], directionRanks[i]))
				{
					int piece = SquarePiece(s);
					if (piece == None)
						continue;
					int type = own[s] & TypeMask;
					if (own[s] != None && (type == slider || type == Queen))
						return true;
					// Any other piece, of either side, blocks the ray.
					break;
				}
			}
			return false;
		}

		/// <summary>
		/// These moves may leave the mover's own king attacked; LegalMoves filters those out.
		/// </summary>
		void Generate(List<int> moves)
		{
			int side = sideToMove;
			int[] own = pieces[side];
			for (int from = 0; from < 64; from++)
			{
				int type = own[from] & TypeMask;
				switch (type)
				{
					case None:
						break;
					case Pawn:
						GeneratePawn(moves, from);
						break;
					case Knight:
						for (int i = 0; i < 8; i++)
							AddIfOpen(moves, from, Step(from, knightFiles[i], knightRanks[i]));
						break;
					case King:
						for (int i = 0; i < 8; i++)
							AddIfOpen(moves, from, Step(from, directionFiles[i], directionRanks[i]));
						GenerateCastling(moves, from);
						break;
					default:
						for (int i = 0; i < 8; i++)
						{
							// Rooks use only the even directions and bishops only the odd ones;
							// queens use all eight.
							if ((type == Rook && (i & 1) != 0) || (type == Bishop && (i & 1) == 0))
								continue;
							for (int to = Step(from, directionFiles[i], directionRanks[i]); to >= 0; to = Step(to, directionFiles[i], directionRanks[i]))
							{
								AddIfOpen(moves, from, to);
								// The ray stops at the first occupied square, after adding it if
								// it holds an enemy piece.
								if (SquarePiece(to) != None)
									break;
							}
						}
						break;
				}
			}
		}

		void GeneratePawn(List<int> moves, int from)
		{
			int side = sideToMove;
			int forward = side == White ? 1 : -1;
			int one = Step(from, 0, forward);
			if (SquarePiece(one) == None)
			{
				AddPawn(moves, from, one);
				int two = Step(one, 0, forward);
				// The double push needs the start rank (1 for White, 6 for Black) and the second
				// square empty; the first is checked by the enclosing if.
				if ((from >> 3) == (side == White ? 1 : 6) && SquarePiece(two) == None)
					Add(moves, from, two, None);
			}
			for (int files = -1; files <= 1; files += 2)
			{
				int to = Step(from, files, forward);
				// A diagonal step needs an enemy piece or the en passant square.
				if (to >= 0 && (pieces[1 - side][to] != None || to == enPassant))
					AddPawn(moves, from, to);
			}
		}

		void AddPawn(List<int> moves, int from, int to)
		{
			// Reaching rank 1 or 8 yields four moves, one per promotion piece.
			if ((to >> 3) == 0 || (to >> 3) == 7)
			{
				Add(moves, from, to, Queen);
				Add(moves, from, to, Rook);
				Add(moves, from, to, Bishop);
				Add(moves, from, to, Knight);
			}
			else
			{
				Add(moves, from, to, None);
			}
		}

		void GenerateCastling(List<int> moves, int from)
		{
			int side = sideToMove;
			int home = side == White ? 4 : 60;
			// The king must stand on its home square and not be in check.
			if (from != home || Attacked(from, 1 - side))
				return;
			int kingside = side == White ? WhiteKingside : BlackKingside;
			int queenside = side == White ? WhiteQueenside : BlackQueenside;
			// Needs the right, two empty squares and an unattacked transit square. Safety of the
			// landing square is left to LegalMoves.
			if ((castling & kingside) != 0 && SquarePiece(home + 1) == None && SquarePiece(home + 2) == None
				&& !Attacked(home + 1, 1 - side))
				Add(moves, from, home + 2, None);
			// Queenside needs three empty squares, but only the one next to the king must be
			// unattacked.
			if ((castling & queenside) != 0 && SquarePiece(home - 1) == None && SquarePiece(home - 2) == None
				&& SquarePiece(home - 3) == None && !Attacked(home - 1, 1 - side))
				Add(moves, from, home - 2, None);
		}

		void AddIfOpen(List<int> moves, int from, int to)
		{
			// Skips off-board (-1) and own-occupied targets; enemy squares become captures.
			if (to >= 0 && pieces[sideToMove][to] == None)
				Add(moves, from, to, None);
		}

		void Add(List<int> moves, int from, int to, int promotion)
		{
			int mover = pieces[sideToMove][from];
			int captured = pieces[1 - sideToMove][to];
			// An en passant target is empty, so the taken pawn is supplied here for the flags.
			if (captured == None && to == enPassant && (mover & TypeMask) == Pawn)
				captured = Pawn;
			moves.Add(Move.Make(from, to, promotion) | Move.CaptureFlags(mover, captured));
		}

		/// <summary>
		/// Gives the mask of castling rights that survive a move from or to this square. A move
		/// from or onto a king or rook home square clears its rights, so 7 (h1) gives
		/// ~WhiteKingside.
		/// </summary>
		static int CastlingKept(int square)
		{
			switch (square)
			{
				case 0:
					return ~WhiteQueenside;
				case 4:
					return ~(WhiteKingside | WhiteQueenside);
				case 7:
					return ~WhiteKingside;
				case 56:
					return ~BlackQueenside;
				case 60:
					return ~(BlackKingside | BlackQueenside);
				case 63:
					return ~BlackKingside;
				default:
					return ~0;
			}
		}

		void Apply(int move)
		{
			int side = sideToMove;
			int[] own = pieces[side];
			int[] other = pieces[1 - side];
			int from = Move.GetFrom(move);
			int to = Move.GetTo(move);
			int piece = own[from];
			int type = piece & TypeMask;
			var undo = new Undo { Move = move, Castling = castling, EnPassant = enPassant, HalfmoveClock = halfmoveClock, CaptureSquare = to };

			// On en passant the taken pawn stands one rank behind the target: White e5xd6 lands on
			// 43 and removes the pawn on 35.
			if (type == Pawn && to == enPassant)
				undo.CaptureSquare = to - 8 * (side == White ? 1 : -1);
			undo.Captured = other[undo.CaptureSquare];
			if (undo.Captured != None)
			{
				other[undo.CaptureSquare] = None;
				capturedPieces.Add(undo.Captured);
			}

			own[from] = None;
			int promotion = Move.GetPromotion(move);
			// A promotion puts the chosen type in the mover's colour on the target.
			own[to] = promotion != None ? promotion | side : piece;
			if (type == King && Math.Abs(to - from) == 2)
			{
				// The rook crosses the king: from + 3 to from + 1 kingside, from - 4 to from - 1
				// queenside.
				int rookFrom = to > from ? from + 3 : from - 4;
				int rookTo = to > from ? from + 1 : from - 1;
				own[rookTo] = own[rookFrom];
				own[rookFrom] = None;
			}

			castling &= CastlingKept(from) & CastlingKept(to);
			// Only a double push sets en passant, to the square passed over: e2 (12) to e4 (28)
			// gives 20.
			enPassant = type == Pawn && Math.Abs(to - from) == 16 ? (from + to) / 2 : -1;
			// Any pawn move or capture resets the halfmove clock.
			halfmoveClock = type == Pawn || undo.Captured != None ? 0 : halfmoveClock + 1;
			if (side == Black)
				moveNumber++;
			sideToMove = 1 - side;
			// Pushed only after every change; Unapply pops it and reverses each step.
			history.Push(undo);
		}

		void Unapply()
		{
			var undo = history.Pop();
			// The mover is the side not to move, since Apply flipped sideToMove.
			int side = 1 - sideToMove;
			int[] own = pieces[side];
			int from = Move.GetFrom(undo.Move);
			int to = Move.GetTo(undo.Move);
			int piece = own[to];

			own[to] = None;
			// A promoted piece goes back as a pawn.
			own[from] = Move.GetPromotion(undo.Move) != None ? Pawn | side : piece;
			if ((piece & TypeMask) == King && Math.Abs(to - from) == 2)
			{
				int rookFrom = to > from ? from + 3 : from - 4;
				int rookTo = to > from ? from + 1 : from - 1;
				own[rookFrom] = own[rookTo];
				own[rookTo] = None;
			}
			if (undo.Captured != None)
			{
				pieces[1 - side][undo.CaptureSquare] = undo.Captured;
				// Drops the last entry, which Apply added for this same move.
				capturedPieces.RemoveAt(capturedPieces.Count - 1);
			}

			castling = undo.Castling;
			enPassant = undo.EnPassant;
			halfmoveClock = undo.HalfmoveClock;
			if (side == Black)
				moveNumber--;
			sideToMove = side;
		}
	}
}
