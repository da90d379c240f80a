/*
 * Lays out a banner's title label, optional separator and optional button against a controller's
 * view. The first call creates the title label and adds it to the view; later calls reuse it
 * through the ref parameter. The button's size follows its label width: short text gives a fixed
 * round size and longer text a pill sized to the text. For the NotLoggedIn type, the tap handler
 * is kept in a static field, so each call replaces the earlier handler instead of adding another
 * one.
 */
using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class AnchoredNavigationBanner
	{
		/// <summary>
		/// Shared by every call, whatever button is passed, so the handler removed is always the
		/// one from the latest NotLoggedIn call.
		/// </summary>
		static EventHandler buttonHandler;

		public static void UpdateBanner(string title, string text, UIViewController controller,
			ref UILabel titleLabel, UIView separatorView, ref BtnBannerText button,
			nfloat buttonWidth, nfloat buttonHeight, nfloat bannerY, 
			BannerType bannerType = BannerType.NotLoggedIn, System.Action buttonAction = null)
		{
			// This banner is never added to a view and keeps an empty frame, so banner.Frame reads
			// as zero below and the label's y comes out as just bannerY.
			UIView banner = new UIView();
			banner.BackgroundColor = Colors.Background.CellWithTransparency;
			banner.Layer.CornerRadius = 8.0f;
			banner.Layer.ShadowColor = UIColor.Black.CGColor;
			banner.Layer.ShadowOffset = new CoreGraphics.CGSize(0, 2);
			banner.Layer.ShadowOpacity = 0.5f;
			banner.Layer.ShadowPath = UIBezierPath.FromRect(banner.Bounds).CGPath;
			banner.Layer.ShadowRadius = 7.0f;

			// A null titleLabel creates a label, adds it to the controller's view and writes it
			// back through ref, so the caller holds it for the next call.
			UILabel infoBannerLabel = titleLabel ?? new UILabel();
			if (titleLabel == null)
				controller.View.AddSubview(titleLabel = infoBannerLabel);
			infoBannerLabel.Font = UIFont.SystemFontOfSize(19, UIFontWeight.Regular);
			infoBannerLabel.TextColor = Colors.Font.Dark;
			infoBannerLabel.SetContentHuggingPriority(249, UILayoutConstraintAxis.Vertical);

			infoBannerLabel.Text = title;
			infoBannerLabel.SizeToFit();

			// The width leaves room for the button and the margins. For example, a 375-wide view
			// with buttonWidth 100 gives 375 - 100 - 16 - 32 = 227.
			infoBannerLabel.Frame = new CoreGraphics.CGRect(16,
				banner.Frame.Y + bannerY,
				controller.View.Frame.Width - buttonWidth - 16 - 32,
				infoBannerLabel.Frame.Height);

			if (separatorView != null)
			{
				separatorView.Frame = new CoreGraphics.CGRect(x: 16,
					y: banner.Frame.Top + banner.Frame.Height - 1,
					width: controller.View.Frame.Width - 32,
					height: 1);
			}

			if (button != null)
			{
				// The radius is taken from the button's width before SetButtonSize resizes it.
				button.Layer.CornerRadius = button.Frame.Width / 2;
				button.SetTitle(text, UIControlState.Normal);
				button.Label.SizeToFit();

				// Label text under 72 points gives a fixed 94 by 94 button. Wider text gives a
				// width of the label plus 32, so a 90-point label makes the button 122 wide.
				if (button.Label.Frame.Width < 72)
				{
					buttonWidth = 104;
					button.ButtonWidth = 104;

					button.SetButtonSize(94, 94, new CoreGraphics.CGRect(5, banner.Frame.Y + 5, 94, 94));
				}
				else
				{
					buttonWidth = button.Label.Frame.Width + 32;
					button.ButtonWidth = button.Label.Frame.Width + 32;

					button.SetButtonSize((int)button.Label.Frame.Width + 32,
						(int)banner.Frame.Height - 1 - 32,
						new CoreGraphics.CGRect(4, 3, (int)button.Label.Frame.Width + 32, (int)banner.Frame.Height - 1 - 32));
				}

				if (bannerType == BannerType.NotLoggedIn)
				{
					// The handler of the last call is taken off first, so a tap runs the action once.
					if (buttonHandler != null)
						button.TouchUpInside -= buttonHandler;
					button.TouchUpInside += buttonHandler = (sender, e) => buttonAction?.Invoke();
				}
			}
		}
	}
}
