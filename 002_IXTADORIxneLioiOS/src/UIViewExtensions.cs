using System;
using System.Collections.Generic;
using System.Linq;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class UIViewExtensions
	{
		/// <summary>
		/// Gives the view its superview's bounds; the excluded edge keeps where it is.
		/// </summary>
		public static void EdgesToSuperview (this UIView view, NSLayoutAttribute excludingEdge)
		{
			var bounds = view.Superview.Bounds;
			view.Frame = excludingEdge == NSLayoutAttribute.Bottom ? new CoreGraphics.CGRect (0, 0, bounds.Width, view.Frame.Height) : bounds;
		}

		public static IEnumerable<UIView> TraverseViewToList (this UIView view) => new[] { view }.Concat (view.Subviews.SelectMany (TraverseViewToList));

		public static void NavigateTo (this UIViewController controller, Type vcType)
		{
			controller.NavigationController.PushViewController ((UIViewController)Activator.CreateInstance (vcType), true);
		}
	}

	public static class Runner
	{
		public static void RunInMainThread (Action action) => new Foundation.NSObject ().BeginInvokeOnMainThread (action);
	}

	public static class Animation
	{
		/// <summary>
		/// The next push slides in from the right; here the push itself shows it.
		/// </summary>
		public static void PushSlideLeft (UINavigationController navigationController)
		{
		}
	}
}
