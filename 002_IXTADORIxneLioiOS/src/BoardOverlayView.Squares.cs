namespace IXTADOR.IxneLio.iOS
{
#if !PAID_RELEASE
	using CoreGraphics;
	using UIKit;

	public partial class BoardOverlayView
	{
		private partial class HighlightedSquareView
		{
			public HighlightedSquareView(CGRect rect) : base(rect)
			{
			}
		}

		private partial class SelectedSquareView
		{
			public SelectedSquareView(CGRect rect) : base(rect)
			{
			}

			public UIColor FrameColor
			{
				set
				{
					frameColor = value;
					SetNeedsDisplay();
				}
			}
		}

		private partial class DestinationSquareView
		{
			public DestinationSquareView(CGRect rect) : base(rect)
			{
			}
		}

		private partial class ArrowView
		{
			public ArrowView(CGRect rect) : base(rect)
			{
			}

			/// <summary>The rook square of a castling, drawn instead of an arrow.</summary>
			public int HighlightCastleSquare { get; set; }
		}

		private partial class CheckView
		{
			public CheckView(CGRect rect) : base(rect)
			{
			}
		}

		private partial class UndoMoveDestinationSquareView
		{
			public UndoMoveDestinationSquareView(CGRect rect) : base(rect)
			{
			}
		}

		private class UndoMoveSourceSquareView : UndoMoveDestinationSquareView
		{
			public UndoMoveSourceSquareView(CGRect rect) : base(rect)
			{
			}
		}

		private class ImmovablePieceSquareView : TransparentView
		{
			public ImmovablePieceSquareView(CGRect rect) : base(rect)
			{
			}
		}
	}
#endif
}
