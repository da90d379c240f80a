using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class CommonEffectsHandler
	{
		/// <summary>
		/// The screens pushed next show this title on their back button.
		/// </summary>
		public static void SetNavigationBackButton (UIViewController controller, string target)
		{
			controller.NavigationItem.BackBarButtonItem = new UIBarButtonItem (target, UIBarButtonItemStyle.Plain, null);
		}

		/// <summary>
		/// A notice over the top of the view, gone after five seconds.
		/// </summary>
		public static void DisplayNotification (UIView view, string text)
		{
			var notice = new Notice { Frame = new CGRect (0, 0, view.Frame.Width, 80), Text = text, Lines = 0, BackgroundColor = UIColor.Black, TextColor = UIColor.White };
			view.AddSubview (notice);
			NSTimer.CreateScheduledTimer (5, false, t => notice.RemoveFromSuperview ());
		}

		/// <summary>
		/// The notice filling the view.
		/// </summary>
		public static void DisplayNotification3 (UIView view, string text)
		{
			DisplayNotification (view, text);
			view.Subviews[view.Subviews.Length - 1].Frame = view.Bounds;
		}

		class Notice : UILabel
		{
		}

		/// <summary>The share sheet with the text about the game.</summary>
		public static void ShareGame (UIViewController controller, UIView view, NSObject sender, ShareGameInfo shareGameInfo)
		{
			ShareAction.PopOver (controller, shareGameInfo.Result, null);
		}
	}
}
