using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class UIApplicationExtensions
	{
		/// <summary>
		/// The build number of the app (CFBundleVersion).
		/// </summary>
		public static string AppVersion (this UIApplication application)
		{
			return NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleVersion").ToString ();
		}

		/// <summary>
		/// The controller shown on top: the last one presented, or the top of its navigation stack.
		/// </summary>
		public static UIViewController TopViewController (this UIApplication application)
		{
			var top = application.KeyWindow.RootViewController;
			while (top.PresentedViewController != null && !(top.PresentedViewController is UIAlertController))
				top = top.PresentedViewController;
			return top is UINavigationController navigation ? navigation.TopViewController : top;
		}
	}
}
