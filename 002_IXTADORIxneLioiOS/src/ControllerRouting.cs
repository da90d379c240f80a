using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ControllerRouting
	{
		/// <summary>
		/// The menu's screens start from the front page's menu, the first tab.
		/// </summary>
		public static void RouteToStandardMenuItemControllers (StandardMenuItem item, UINavigationController navigationController, UIViewController controller)
		{
			AppDelegate.MainTabBarController.SelectedIndex = 0;
		}
	}
}
