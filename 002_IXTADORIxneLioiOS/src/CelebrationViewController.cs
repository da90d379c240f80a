/*
 * Shows a price label in a view and raises FireworksOver when the hosting controller appears.
 */
using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>Fireworks over the price just paid.</summary>
	public class CelebrationView : UIView
	{
		public CelebrationView(CGRect frame, string priceText) : base(frame)
		{
			// The label spans the full width and is 40 points tall, with its top at mid-height; a
			// 320 by 480 frame puts it at y = 240.
			AddSubview(new UILabel(new CGRect(0, frame.Height / 2, frame.Width, 40)) { Text = priceText });
		}
	}

	public class CelebrationViewController : UIViewController
	{
		public CelebrationViewController(CelebrationView celebrationView)
		{
			View.AddSubview(celebrationView);
		}

		public event EventHandler FireworksOver;

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			// Raised each time the view appears, right after the base call.
			FireworksOver?.Invoke(this, EventArgs.Empty);
		}
	}
}
