using Foundation;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class CommonEffectsHandler
	{
		/// <summary>The share sheet with the text about the game.</summary>
		public static void ShareGame (UIViewController controller, UIView view, NSObject sender, ShareGameInfo shareGameInfo)
		{
			ShareAction.PopOver (controller, shareGameInfo.Result, null);
		}

		/// <summary>
		/// The screens pushed next show this title on their back button.
		/// </summary>
		public static void SetNavigationBackButton (UIViewController controller, string target)
		{
			controller.NavigationItem.BackBarButtonItem = new UIBarButtonItem (target, UIBarButtonItemStyle.Plain, null);
		}
	}
}
