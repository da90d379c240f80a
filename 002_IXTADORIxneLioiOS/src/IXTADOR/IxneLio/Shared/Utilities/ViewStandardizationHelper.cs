using UIKit;

namespace IXTADOR.IxneLio.Shared.Utilities
{
	public static class ViewStandardizationHelper
	{
		/// <summary>
		/// The app's spinner: large and white, hidden while it stands still.
		/// </summary>
		public static UIActivityIndicatorView CreateActivityIndicatorView ()
		{
			return new UIActivityIndicatorView (UIActivityIndicatorViewStyle.WhiteLarge) { HidesWhenStopped = true };
		}
	}
}
