namespace IXTADOR.IxneLio.iOS
{
#if !PAID_RELEASE
	using System;
	using Chess;
	using CoreGraphics;
	using Foundation;
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using UIKit;

	public partial class BoardView : UIView
	{
		private static UIColor darkSquareColor;
		private static UIColor lightSquareColor;
		private static UIColor greenColor;
		private BoardVC controller;
		private float squareSize;
		private PieceImageView[] pieceViews;
		private bool rotated;
		private BoardOverlayView overlayView;
		private int selectedSquare;
		private int destinationSquare;
		private UIImageView selectedPieceView;
		private int immovablePieceSquare;
		private bool lockSelectedSquare;
		private IEnumerable<int> movesFromSelectedSquare;
		private int undoMove;
		private TimedGame game;
		private string boardPrefix = "b";
		private bool customColor;

		public BoardView(BoardVC bvc, int computerColor, CGRect rect) : base(rect)
		{
			controller = bvc;
			squareSize = (float)rect.Width / 8;
			pieceViews = new PieceImageView[128];
			selectedSquare = -1;
			overlayView = new BoardOverlayView(Bounds);
			overlayView.BackgroundColor = UIColor.Clear;
			AddSubview(overlayView);
			if (pieceImages == null)
				LoadPieceImages();
		}

		public BoardView(CGRect rect) : this(null, Pieces.Black, rect)
		{
		}

		/// <summary>Images by piece code, e.g. "b/wp.png" for a white pawn of piece set "b".</summary>
		private void LoadPieceImages()
		{
			pieceImages = new UIImage[14];
			for (int piece = Pieces.Pawn; piece <= (Pieces.King | Pieces.Black); piece++)
				pieceImages[piece] = UIImage.FromBundle(boardPrefix + "/" + ((piece & Pieces.ColorMask) == Pieces.White ? "w" : "b") + "..ppnnbbrrqqkk"[piece] + ".png");
		}

		// BoardVC numbers squares 0 (a1) to 63 (h8); this view uses 0x88 numbers (rank * 16 + file).
		static int ToSquare88(int square) => square + (square & 0x38);

		static int ToSquare64(int square88) => (square88 + (square88 & 7)) >> 1;

		private CGRect RectOf(int square88) => new CGRect((square88 & 7) * squareSize, (7 - (square88 >> 4)) * squareSize, squareSize, squareSize);

		private int SquareAt(CGPoint point)
		{
			int file = (int)Math.Floor(point.X / squareSize);
			int rank = 7 - (int)Math.Floor(point.Y / squareSize);
			return file < 0 || file > 7 || rank < 0 || rank > 7 ? -1 : rank * 16 + file;
		}

		/// <summary>The game shown; setting it puts its pieces on the board.</summary>
		public TimedGame Game
		{
			get { return game; }
			set
			{
				game = value;
				Clear();
				if (game == null)
					return;
				for (int square = 0; square < 64; square++)
				{
					int piece = game.ChessPosition.SquarePiece(square);
					if (piece != Pieces.None)
						PutPiece(piece, ToSquare88(square));
				}
			}
		}

		public BoardVC Board
		{
			set { controller = value; }
		}

		public bool CutstomColor
		{
			set
			{
				customColor = value;
				SetNeedsDisplay();
			}
		}

		public UIColor BlackSquareColor
		{
			set
			{
				darkSquareColor = value;
				SetNeedsDisplay();
			}
		}

		public UIColor WhiteSquareColor
		{
			set
			{
				lightSquareColor = value;
				SetNeedsDisplay();
			}
		}

		public string BoardPrefix
		{
			set
			{
				boardPrefix = value;
				LoadPieceImages();
				RefreshPieceViews();
			}
		}

		public nfloat BorderWidth
		{
			set { Layer.BorderWidth = value; }
		}

		public CGRect GetSquareRect(int square) => RectOf(ToSquare88(square));

		/// <summary>
		/// A touch on square (0 to 63) while the user is to move: a piece of the user's selects it
		/// and shows where it can go; another square then gives the move if it is legal there, or 0
		/// and drops the selection.
		/// </summary>
		public int HumanSelect(int square)
		{
			var position = game.ChessPosition;
			if (game.SideToMove != game.Color || game.Animating)
				return 0;
			int piece = position.SquarePiece(square);
			if (piece != Pieces.None && (piece & Pieces.ColorMask) == game.Color)
			{
				SelectedSquare = ToSquare88(square);
				MovesFromSelectedSquare = position.LegalMoves().Where(m => Move.GetFrom(m) == square).Select(m => ToSquare88(Move.GetTo(m))).ToList();
				overlayView.HighlightSquares(selectedSquare, movesFromSelectedSquare, null, null);
				return 0;
			}
			if (selectedSquare < 0)
				return 0;
			int move = position.IsLegal(Move.Make(ToSquare64(selectedSquare), square));
			unhighlightSquares();
			return move;
		}

		private void unhighlightSquares()
		{
			selectedSquare = -1;
			movesFromSelectedSquare = null;
			overlayView.Clear();
			overlayView.ClearArrow();
			SetNeedsDisplay();
		}

		/// <summary>Moves the pieces of move (castling rook, pawn taken en passant, promotion too) and then tells the board controller.</summary>
		public void DoMove(int move, int score)
		{
			int from = ToSquare88(Move.GetFrom(move));
			int to = ToSquare88(Move.GetTo(move));
			if (pieceViews[from] == null)
				return;
			int piece = (int)pieceViews[from].Tag;
			if ((piece & Pieces.TypeMask) == Pieces.King && Math.Abs(to - from) == 2)
				MovePiece(to > from ? from + 3 : from - 4, to > from ? from + 1 : from - 1, false);
			else if ((piece & Pieces.TypeMask) == Pieces.Pawn && (from & 7) != (to & 7) && pieceViews[to] == null)
				RemovePiece(to > from ? to - 16 : to + 16);
			unhighlightSquares();
			MovePiece(from, to);
			if (Move.GetPromotion(move) != Pieces.None)
			{
				RemovePiece(to);
				PutPiece(Move.GetPromotion(move) | (piece & Pieces.ColorMask), to);
			}
		}

		/// <summary>Shows the position of the game again after a take-back, marking the move taken back.</summary>
		public void UndoMove(int move, int capturedPiece)
		{
			UndoneMove = move;
			overlayView.UndoMoveSourceSquare = ToSquare88(Move.GetFrom(move));
			overlayView.UndoMoveDestinationSquare = ToSquare88(Move.GetTo(move));
			Game = game;
		}

		/// <summary>Points out a suggested move: its piece framed as a hint and an arrow to where it goes.</summary>
		public void ShowHint(int move)
		{
			overlayView.SetSelectedSquare(ToSquare88(Move.GetFrom(move)), true);
			overlayView.DrawArrow(ToSquare88(Move.GetFrom(move)), ToSquare88(Move.GetTo(move)));
		}

		public List<int> GreenSquares { get; set; }

		private int SelectedSquare
		{
			set 
			{ 
				this.selectedSquare = value;
				this.SetNeedsDisplay();
			}
		}

		public int ImmovablePieceSquare
		{
			set 
			{ 
				this.immovablePieceSquare = value;
				this.SetNeedsDisplay();
			}
		}

		private int DestinationSquare
		{
			set 
			{ 
				this.destinationSquare = value;
				this.SetNeedsDisplay();
			}
		}

		public IEnumerable<int> MovesFromSelectedSquare
		{
			set 
			{ 
				this.movesFromSelectedSquare = value;
				this.SetNeedsDisplay();
			}
		}

		public int UndoneMove
		{
			set 
			{ 
				this.undoMove = value;
				this.SetNeedsDisplay();
			}
		}

		public override void Draw(CGRect rect)
		{
			base.Draw(rect);
		}

		// A touch selects the piece under it (through BoardVC.SquareTouched), which then follows the finger as a copy.
		public override void TouchesBegan(NSSet touches, UIEvent theEvent)
		{
			base.TouchesBegan(touches, theEvent);
			int square = SquareAt(((UITouch)touches.AnyObject).LocationInView(this));
			if (square < 0 || controller == null)
				return;
			controller.SquareTouched(ToSquare64(square));
			if (selectedSquare == square && pieceViews[square] != null)
			{
				selectedPieceView = new UIImageView(pieceViews[square].Image);
				selectedPieceView.Frame = pieceViews[square].Frame;
				AddSubview(selectedPieceView);
			}
		}

		public override void TouchesMoved(NSSet touches, UIEvent theEvent)
		{
			base.TouchesMoved(touches, theEvent);
			if (selectedPieceView != null)
				selectedPieceView.Center = ((UITouch)touches.AnyObject).LocationInView(this);
		}

		private void CancelDraggedPiece()
		{
			if (selectedPieceView != null)
			{
				selectedPieceView.RemoveFromSuperview();
				selectedPieceView = null;
			}

			if (lockSelectedSquare && selectedSquare != 0) 
			{
				pieceViews[selectedSquare] = null;
				if (destinationSquare != 0) pieceViews[destinationSquare].RemoveFromSuperview();
			}
		}

		// Lifting on another square than the selected one asks for the move there; lifting on it keeps the selection for a second tap.
		public override void TouchesEnded(NSSet touches, UIEvent theEvent)
		{
			base.TouchesEnded(touches, theEvent);
			CancelDraggedPiece();
			int square = SquareAt(((UITouch)touches.AnyObject).LocationInView(this));
			if (square >= 0 && square != selectedSquare && controller != null)
				controller.SquareTouched(ToSquare64(square));
		}

		public override void TouchesCancelled(NSSet touches, UIEvent theEvent)
		{
			CancelDraggedPiece();
		}

		public void PutPiece(int piece, int square)
		{
			PieceImageView piv = new PieceImageView(piece);
			piv.Frame = new CGRect(((square & 7) * squareSize), (7 * squareSize) - (((square & ~7) >> 4) * squareSize), squareSize, squareSize);
			this.AddSubview(piv);
			piv.Tag = piece;
			pieceViews[square] = piv;
		}

		public void RemovePiece(int square, CGRect? destination = null)
		{
			var view = pieceViews[square];
			if (view == null)
				return;
			pieceViews[square] = null;
			if (destination.HasValue)
				UIView.Animate(0.3, () => view.Frame = destination.Value, view.RemoveFromSuperview);
			else
				view.RemoveFromSuperview();
		}

		public void Clear()
		{
			for (int i = 0; i <= 127; i++) 
			{
				if ((pieceViews[i] != null)) 
				{
					pieceViews[i].RemoveFromSuperview();
				}
				
			}

			pieceViews = new PieceImageView[128];
			unhighlightSquares();
			SetNeedsDisplay();
		}

		public void MovePiece(int from, int to, bool callbackOnCompletion = true)
		{			
			var view = pieceViews[from];
			RemovePiece(to);
			pieceViews[from] = null;
			pieceViews[to] = view;
			UIView.Animate(0.3, () => view.Frame = RectOf(to), () => {
				if (callbackOnCompletion && controller != null)
					controller.MoveAnimationCompleted();
			});
		}

		public void RefreshPieceViews()
		{
			for (int i = 0; i <= 127; i++) 
			{
				if ((pieceViews[i] != null)) pieceViews[i].Refresh();
			}
		}

		public void DrawArrow(int from, int to)
		{
			this.overlayView.DrawArrow(from, to);
		}

		public void ShowCheckingPieces(IEnumerable<int> checkSquares, int kingSquare)
		{
		}

		static UIImage[] pieceImages = null;

		private class PieceImageView : UIImageView
		{
			private readonly int piece;

			public PieceImageView(int piece)
			{
				this.piece = piece;
				Refresh();
			}

			public void Refresh()
			{
				Image = pieceImages[piece];
			}
		}
	}
#endif
}
