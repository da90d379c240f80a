/*
 * Draws a 4-by-4 corner of a 64-square board as image subviews, to preview a piece set. PutPiece
 * writes a code into the board array and rebuilds every piece view from it; the rebuild reads
 * images by piece code from the table that LoadImages fills, and the PieceSetPrefix setter refills
 * that table.
 */
namespace IXTADOR.IxneLio.iOS
{
	using CoreGraphics;
	using UIKit;

	public class BoardPreviewView : UIView
	{
		private UIImage[] pieceImages;
		private string darkSquareColor;
		private string lightSquareColor;
		private string pieceSetPrefix;
		private readonly bool evenRanks;        // whether the ranks are labeled in ascending or descending order
		private readonly float squareSize;
		private int[] board;

		public BoardPreviewView(CGRect rect, bool evenRanks) : base(rect)
		{
			this.evenRanks = evenRanks;
			// Four squares across the view's width, so a 160-point-wide view gets 40-point
			// squares.
			squareSize = (float)rect.Width / 4;
			board = new int[64];
			// Runs before PieceSetPrefix is assigned, so the table is filled again when the prefix
			// arrives.
			LoadImages();
		}

		public string DarkSquareColor
		{ 
			set 
			{ 
				this.darkSquareColor = value;
				this.SetNeedsDisplay();
			}
		}

		public string LightSquareColor
		{
			set
			{ 
				this.lightSquareColor = value;
				this.SetNeedsDisplay();
			}
		}

		public string PieceSetPrefix
		{
			set 
			{ 
				this.pieceSetPrefix = value;
				// Piece views already on screen keep their old images until the next PutPiece
				// rebuilds them.
				LoadImages();
				this.SetNeedsDisplay();
			}
		}

		public override void Draw(CGRect rect)
		{
			base.Draw(rect);
		}

		public void PutPiece(int piece, int square)
		{
			// Values outside 0 to 63 throw; every call redraws all pieces.
			board[square] = piece;
			RefreshPieces();
		}

		private void RemovePieces()
		{
			// remove existing piece images
			foreach (UIView subView in this.Subviews)
			{
				subView.RemoveFromSuperview();
			}
		}

		private void RefreshPieces()
		{
			RemovePieces();

			// add piece images
			for (int rank = 0; rank <= 3; rank++)
			{
				for (int file = 0; file <= 3; file++)
				{
					// With evenRanks true, rank 0 file 0 reads index 3 (ranks 0 to 3, files
					// reversed); with it false the same spot reads 8 * 4 = 32 (ranks 4 to 7, files
					// in order).
					int piece = board[8 * (evenRanks ? 0 : 4) + 8 * rank + (evenRanks ? 3 - file : file)];
					// Code p reads slot p + 5, so white pawn 1 reads slot 6; a missing image skips
					// the square.
					if (piece != 0 && pieceImages[piece + 5] != null)
					{
						UIImageView pieceImage = new UIImageView(pieceImages[piece + 5]);
						pieceImage.Layer.AnchorPoint = new CGPoint(0, 0);
						pieceImage.Frame = new CGRect(file * squareSize, rank * squareSize, squareSize, squareSize);
						this.AddSubview(pieceImage);
					}
				}
			}
		}

		private void LoadImages()
		{
			pieceImages = new UIImage[13];
			pieceImages[6]  = UIImage.FromBundle(this.pieceSetPrefix + "/wp.png");
			pieceImages[7]  = UIImage.FromBundle(this.pieceSetPrefix + "/wn.png");
			pieceImages[8]  = UIImage.FromBundle(this.pieceSetPrefix + "/wb.png");
			pieceImages[9]  = UIImage.FromBundle(this.pieceSetPrefix + "/wr.png");
			pieceImages[10] = UIImage.FromBundle(this.pieceSetPrefix + "/wq.png");
			pieceImages[11] = UIImage.FromBundle(this.pieceSetPrefix + "/wk.png");
			pieceImages[4]  = UIImage.FromBundle(this.pieceSetPrefix + "/bp.png");
			pieceImages[3]  = UIImage.FromBundle(this.pieceSetPrefix + "/bn.png");
			pieceImages[2]  = UIImage.FromBundle(this.pieceSetPrefix + "/bb.png");
			pieceImages[1]  = UIImage.FromBundle(this.pieceSetPrefix + "/br.png");
			pieceImages[0]  = UIImage.FromBundle(this.pieceSetPrefix + "/bq.png");
			pieceImages[5]  = UIImage.FromBundle(this.pieceSetPrefix + "/bk.png");
		}
	}
}
