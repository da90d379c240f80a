using System;
using CoreGraphics;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// A short message shown at the bottom of a view for three seconds.
	/// </summary>
	public static class MWToast
	{
		public static void Show (string message, UIView superview)
		{
			var toast = new UILabel (new CGRect (16, superview.Frame.Height - 80, superview.Frame.Width - 32, 44)) { Text = message, TextAlignment = UITextAlignment.Center };
			superview.AddSubview (toast);
			NSTimer.CreateScheduledTimer (TimeSpan.FromSeconds (3), t => toast.RemoveFromSuperview ());
		}
	}
}
