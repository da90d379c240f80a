namespace IXTADOR.IxneLio.iOS
{
#if !PAID_RELEASE
	using CoreFoundation;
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

		public BoardView(BoardVC bvc, int computerColor, CGRect rect) : base(rect)
		{
		}

		private void LoadPieceImages()
		{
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

		public int UndoMove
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

		public override void TouchesBegan(NSSet touches, UIEvent theEvent)
		{
			base.TouchesBegan(touches, theEvent);
		}

		public override void TouchesMoved(NSSet touches, UIEvent theEvent)
		{
			base.TouchesMoved(touches, theEvent);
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

		public override void TouchesEnded(NSSet touches, UIEvent theEvent)
		{
			base.TouchesEnded(touches, theEvent);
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
			}

			public void Refresh()
			{
			}
		}
	}
#endif
}
