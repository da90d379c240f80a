namespace IXTADOR.IxneLio.iOS
{
#if !PAID_RELEASE
	using CoreGraphics;
	using System.Collections.Generic;
	using UIKit;

	public partial class BoardOverlayView : UIView
	{
		private static UIColor color;
		private static UIColor redColor;
		private static UIColor transparentColor;
		private static UIColor redTransparentColor;
		private int selectedSquare;
		private bool selectedSquareIsHintSquare;
		private int immovablePieceSquare;

		private IEnumerable<int> highlightedSquares;
		private IEnumerable<int> castleSquares;
		private IEnumerable<int> badSquares;
		private IList<HighlightedSquareView> highlightedSquaresViews;
		private int destinationSquare;
		private int undoMoveSourceSquare;
		private int undoMoveDestinationSquare;

		private DestinationSquareView destinationSquareView;
		private SelectedSquareView selectedSquareView;
		private ArrowView arrowView;
		private IList<CheckView> checkViews;
		private ImmovablePieceSquareView immovablePieceSquareView;
		private UndoMoveSourceSquareView undoMoveSourceSquareView;
		private UndoMoveDestinationSquareView undoMoveDestinationSquareView;

		public BoardOverlayView(CGRect rect) : base(rect)
		{
			highlightedSquaresViews = new List<HighlightedSquareView>();
			checkViews = new List<CheckView>();
		}

		public bool SelectedSquareIsHintSquare
		{
			set 
			{ 
				this.selectedSquareIsHintSquare = value;
				this.SetNeedsDisplay(); 
			}
		}

		public void SetSelectedSquare(int square, bool isHintSquare)
		{
			SelectedSquare = square;
			SelectedSquareIsHintSquare = isHintSquare;
		}

		public int SelectedSquare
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

		public int DestinationSquare
		{
			set 
			{ 
				this.destinationSquare = value;
				this.SetNeedsDisplay();
			}
		}

		public int UndoMoveSourceSquare
		{
			set 
			{ 
				this.undoMoveSourceSquare = value;
				this.SetNeedsDisplay();
			}
		}

		public int UndoMoveDestinationSquare
		{
			set 
			{ 
				this.undoMoveDestinationSquare = value;
				this.SetNeedsDisplay();
			}
		}

		public override void Draw(CGRect rect)
		{
			base.Draw(rect);
		}

		public void Clear()
		{
			selectedSquare = immovablePieceSquare = 0;
			highlightedSquares = castleSquares = badSquares = null;
			highlightedSquaresViews.Clear();
			SetNeedsDisplay();
		}

		public void HighlightSquares(int fromSquare, IEnumerable<int> squares, IEnumerable<int> castleSqs, IEnumerable<int> badSqs)
		{
			SelectedSquare = fromSquare;
			highlightedSquares = squares;
			castleSquares = castleSqs;
			badSquares = badSqs;
			highlightedSquaresViews.Clear();
			SetNeedsDisplay();
		}

		public void DrawArrow(int fromSquare, int toSquare)
		{
			if (arrowView != null)
			{
				arrowView.RemoveFromSuperview();
				arrowView = null;
			}

			if (toSquare < 0 || toSquare >= 128 || fromSquare == toSquare)
			{
				return;
			}

			arrowView = new ArrowView(this.Bounds);

			if (fromSquare < 0)
			{
				arrowView.HighlightCastleSquare = toSquare;
			}
			else
			{
				arrowView.HighlightedSquares = new[] { fromSquare, toSquare };
			}

			arrowView.BackgroundColor = UIColor.Clear;

			this.AddSubview(arrowView);
		}

		public void ClearArrow()
		{
			if (arrowView != null)
			{
				arrowView.RemoveFromSuperview();
				arrowView = null;
			}
		}

		public void AddCheckView(int fromSquare, int toSquare)
		{
			var checkView = new CheckView(this.Bounds);
			checkView.HighlightedSquares = new[] { fromSquare, toSquare };
			this.AddSubview(checkView);
			checkViews.Add(checkView);
		}

		public void ClearCheckViews()
		{
			foreach (var cv in checkViews)
			{
				cv.RemoveFromSuperview();
			}

			checkViews.Clear();
		}

		public void ClearUndoMove()
		{
			this.undoMoveSourceSquare = this.undoMoveDestinationSquare = 0;
			this.SetNeedsDisplay();
		}
		
		static float f = 0;

		private void AddDestinationSquareView()
		{
			destinationSquareView = new DestinationSquareView(this.Bounds) 
			{ 
				HighlightedSquares =
				new[] { selectedSquare, destinationSquare },
			};

			this.BackgroundColor = UIColor.Clear;
			this.AddSubview(destinationSquareView);
		}

		private void AddSelectedSquareView()
		{
			this.selectedSquareView = new SelectedSquareView(this.Bounds) 
			{ 
				HighlightedSquares = new[] { selectedSquare } ,
				FrameColor = (selectedSquareIsHintSquare ? BoardOverlayView.redColor : BoardOverlayView.color) 
			};
			this.AddSubview(selectedSquareView);
		}

		private abstract class TransparentView : UIView
		{
			public TransparentView(CGRect rect) : base(rect)
			{
			}

			public int[] HighlightedSquares { get; set; }
		}

		private partial class HighlightedSquareView : TransparentView
		{
			private bool isCastle;
			private bool isBad;

			public override void Draw(CGRect rect)
			{
				base.Draw(rect);
			}
		}

		private partial class SelectedSquareView : TransparentView
		{
			protected UIColor frameColor;

			public override void Draw(CGRect rect)
			{
				base.Draw(rect);
			}
		}

		private partial class DestinationSquareView : TransparentView
		{
			public override void Draw(CGRect rect)
			{
				base.Draw(rect);
			}
		}

		private partial class ArrowView : TransparentView
		{
			private UIColor arrowColor;
			private bool outline;

			public override void Draw(CGRect rect)
			{
				base.Draw(rect);
			}
		}

		private partial class CheckView : TransparentView
		{
			public override void Draw(CGRect rect)
			{
				base.Draw(rect);
			}
		}

		private partial class UndoMoveDestinationSquareView : TransparentView
		{
			protected UIColor frameColor;

			public override void Draw(CGRect rect)
			{
				base.Draw(rect);
			}
		}
	}
#endif
}
