using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The items of the app's navigation bars.
	/// </summary>
	public static class NavigationBar
	{
		public static UIBarButtonItem ActivityIndicatorBarButtonItem (out UIActivityIndicatorView activityIndicator)
		{
			activityIndicator = new UIActivityIndicatorView (new CoreGraphics.CGRect (0, 0, 35, 35)) { HidesWhenStopped = true, Color = Colors.IXNELIO_PURPLE };
			return new UIBarButtonItem (activityIndicator);
		}

		/// <summary>
		/// Goes to the first tab, the front page's menu.
		/// </summary>
		public static UIBarButtonItem HamburgerMenuItem ()
		{
			return new UIBarButtonItem ("Menu", UIBarButtonItemStyle.Plain, (s, e) => AppDelegate.MainTabBarController.SelectedIndex = 0);
		}
	}
}
