using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// A banner with a title, a text and the button under them.
	/// </summary>
	public class BannerAnnouncementView : UIView
	{
		public BannerAnnouncementView(CGRect frame, string title, string text, BtnBannerText button) : base(frame)
		{
			BackgroundColor = Colors.Background.LightGray;
			AddSubview(new UILabel(new CGRect(10, 0, frame.Width - 20, frame.Height / 3)) { Text = title, TextAlignment = UITextAlignment.Center });
			AddSubview(new UILabel(new CGRect(10, frame.Height / 3, frame.Width - 20, frame.Height / 3)) { Text = text, TextAlignment = UITextAlignment.Center });
			button.Frame = new CGRect(10, frame.Height * 2 / 3, frame.Width - 20, frame.Height / 3);
			button.SetTitleColor(Colors.IXNELIO_PURPLE, UIControlState.Normal);
			AddSubview(button);
		}

		/// <summary>
		/// After the delay, animates to what animation sets, then runs completion.
		/// </summary>
		public void DoTransitionAnimationWithDelay(double delay, double duration, double repeat, UIViewAnimationOptions options, bool animate, Action completion, Action animation)
		{
			if (animate)
				Animate(duration, delay, options, animation, completion);
			else
			{
				animation();
				completion();
			}
		}
	}
}
