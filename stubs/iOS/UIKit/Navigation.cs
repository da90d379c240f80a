// Stand-in for UIKit's navigation bar: it keeps what the app gives it.
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public partial class UINavigationBar : UIView
	{
		public UIImage BackIndicatorImage { get; set; }

		public UIImage BackIndicatorTransitionMaskImage { get; set; }
	}

	public struct UIEdgeInsets
	{
		public nfloat Top, Left, Bottom, Right;

		public UIEdgeInsets (nfloat top, nfloat left, nfloat bottom, nfloat right)
		{
			Top = top;
			Left = left;
			Bottom = bottom;
			Right = right;
		}

		public CGRect InsetRect (CGRect rect) => new CGRect (rect.X + Left, rect.Y + Top, rect.Width - Left - Right, rect.Height - Top - Bottom);
	}
}
