/*
 * UIKit view helpers: find the controller now on screen, find a control by type name in a view
 * tree, and show a one-button alert.
 */
using System;
using System.Linq;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ViewExtensions
	{
		/// <summary>The controller shown on top of the window the view is in.</summary>
		public static UIViewController GetVisibleViewController(this UIView view)
		{
			var controller = view.Window?.RootViewController;
			// Climbs the chain of presented controllers to the topmost one; a view with no window
			// gives null.
			while (controller?.PresentedViewController != null)
				controller = controller.PresentedViewController;
			// If that topmost controller is a navigation controller, its visible child is returned
			// instead.
			return controller is UINavigationController navigation ? navigation.VisibleViewController : controller;
		}

		/// <summary>The first control of the named type in the view's tree.</summary>
		public static UIControl PresentationView(this UIView view, string typeName)
		{
			foreach (var subview in view.Subviews)
			{
				// Searches depth-first by short type name. A match that is not a UIControl yields
				// null, so its subviews are skipped and the search moves on to the next sibling.
				var found = subview.GetType().Name == typeName ? subview as UIControl : subview.PresentationView(typeName);
				if (found != null)
					return found;
			}
			return null;
		}

		public static int IndexOf(this UIView[] views, UIView view) => Array.IndexOf(views, view);

		public static void ShowAlertWithMessage(this UINavigationController navigation, string title, string message)
		{
			new UIAlertView(title, message, null, Helper.loc("BUTTON_OK")).Show();
		}

		public static NSLayoutConstraint FrameConstraintForHeight(this UIButton button, float height) => new NSLayoutConstraint { Constant = height };
	}
}
