using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// A button with a count in a badge at its top right; no count, or 0, hides the badge.
	/// </summary>
	public class BadgeUIButton : UIButton
	{
		public class Badge : UILabel
		{
			public nfloat Height { get; set; }
		}

		readonly Badge badge = new Badge { Hidden = true, TextColor = UIColor.White, TextAlignment = UITextAlignment.Center };

		public BadgeUIButton ()
		{
			AddSubview (badge);
		}

		public Badge BadgeView => badge;

		public string BadgeString {
			get { return badge.Text; }
			set {
				badge.Text = value;
				badge.Hidden = string.IsNullOrEmpty (value) || value == "0";
			}
		}

		public override void LayoutSubviews ()
		{
			base.LayoutSubviews ();
			badge.Frame = new CGRect (Bounds.Width - 10, -4, 16, 16 * badge.Height);
		}
	}
}
