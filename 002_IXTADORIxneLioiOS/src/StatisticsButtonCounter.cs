/*
 * A label that draws its text inside fixed padding: DrawText shrinks the drawing rect by the
 * insets copied at construction. For example, 4-point left and right insets on a 100-wide label
 * leave 92 points for text.
 */
using CoreGraphics;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class StatisticsButtonCounter : UILabel
	{
		UIEdgeInsets insets;

		public StatisticsButtonCounter(UIEdgeInsets edgeInsets)
		{
			insets = new UIEdgeInsets()
			{
				Left = edgeInsets.Left,
				Top = edgeInsets.Top,
				Bottom = edgeInsets.Bottom,
				Right = edgeInsets.Right
			};
		}

		public override void DrawText(CGRect rect)
		{
			UIEdgeInsets rectInsets = this.insets;
			CGRect coordinates = rectInsets.InsetRect(rect);
			base.DrawText(coordinates);
		}
	}
}
