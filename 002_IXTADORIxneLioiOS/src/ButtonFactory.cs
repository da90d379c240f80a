using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ButtonFactory
	{
		public enum Style
		{
			Share,
		}

		public static UIButton Button (CGRect frame, Style style)
		{
			var button = new UIButton (frame);
			button.SetImage (UIImage.FromBundle ("ic_" + style.ToString ().ToLowerInvariant () + ".png"), UIControlState.Normal);
			return button;
		}

		/// <summary>
		/// A spinner in the middle of the button, stopped.
		/// </summary>
		public static UIActivityIndicatorView AddRefreshActivityIndicator (UIButton button)
		{
			var indicator = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.Gray) { Frame = new CGRect (0, 0, button.Frame.Width, button.Frame.Height) };
			button.AddSubview (indicator);
			return indicator;
		}

		/// <summary>
		/// An active button can be pressed again and its spinner stops; an inactive one spins.
		/// </summary>
		public static void ProcessButtonActivationSpinner (UIActivityIndicatorView indicator, bool active)
		{
			((UIButton)indicator.Superview).Enabled = active;
			if (active)
				indicator.StopAnimating ();
			else
				indicator.StartAnimating ();
		}
	}
}
