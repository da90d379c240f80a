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

		public static UIBarButtonItem ActivityIndicatorItem (out UIActivityIndicatorView activityIndicator) => ActivityIndicatorBarButtonItem (out activityIndicator);

		/// <summary>
		/// Goes to the first tab, the front page's menu, unless the screen has a menu of its own.
		/// </summary>
		public static UIBarButtonItem HamburgerMenuItem (System.EventHandler touched = null)
		{
			return new UIBarButtonItem ("Menu", UIBarButtonItemStyle.Plain, touched ?? ((s, e) => AppDelegate.MainTabBarController.SelectedIndex = 0));
		}
	}
}
