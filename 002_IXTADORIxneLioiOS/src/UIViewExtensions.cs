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
			controller.NavigateTo (vcType, true, null);
		}

		/// <summary>
		/// Pushes a new controller of the type made with the arguments, its later parameters at their defaults; prepare sees it first.
		/// </summary>
		public static void NavigateTo (this UIViewController controller, Type vcType, bool animated, Action<UIViewController> prepare, params object[] arguments)
		{
			var constructor = vcType.GetConstructors ().OrderBy (c => c.GetParameters ().Length).First (c => c.GetParameters ().Length >= arguments.Length && c.GetParameters ().Skip (arguments.Length).All (p => p.HasDefaultValue || p.ParameterType.IsValueType));
			var values = constructor.GetParameters ().Select ((p, i) => i < arguments.Length ? arguments[i] : p.HasDefaultValue ? p.DefaultValue : Activator.CreateInstance (p.ParameterType)).ToArray ();
			var next = (UIViewController)constructor.Invoke (values);
			prepare?.Invoke (next);
			((controller as UINavigationController) ?? controller.NavigationController).PushViewController (next, animated);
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
