// Stand-in for UIKit's layout: transforms, auto layout anchors, layout guides and constraints, the navigation bar's background; they keep what the app sets (constraints are not solved).
using System;
using CoreGraphics;
using Foundation;

namespace UIKit
{
	public enum UIBarMetrics : long
	{
		Default,
	}

	public class NSLayoutAnchor : NSObject
	{
		/// <summary>
		/// In this stub neither anchor is recorded in the constraint; only the constant is kept.
		/// </summary>
		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor anchor) => new NSLayoutConstraint ();

		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor anchor, nfloat constant) => new NSLayoutConstraint { Constant = constant };

		public NSLayoutConstraint ConstraintEqualTo (nfloat constant) => new NSLayoutConstraint { Constant = constant };
	}

	public interface IUILayoutSupport
	{
		NSLayoutAnchor GetTopAnchor ();

		NSLayoutAnchor GetBottomAnchor ();
	}

	class LayoutGuide : IUILayoutSupport
	{
		readonly NSLayoutAnchor top = new NSLayoutAnchor (), bottom = new NSLayoutAnchor ();

		public NSLayoutAnchor GetTopAnchor () => top;

		public NSLayoutAnchor GetBottomAnchor () => bottom;
	}

	public partial class UIView
	{
		public CGAffineTransform Transform { get; set; }

		public bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		public NSLayoutAnchor TopAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor BottomAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor CenterXAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor WidthAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor HeightAnchor { get; } = new NSLayoutAnchor ();

		/// <summary>
		/// In this stub the constraints are dropped, unlike UIKit, which adds them to the view's
		/// constraints.
		/// </summary>
		public void AddConstraints (NSLayoutConstraint[] constraints)
		{
		}

		public void SetContentHuggingPriority (float priority, UILayoutConstraintAxis axis)
		{
		}
	}

	public enum UILayoutConstraintAxis : long
	{
		Horizontal,
		Vertical,
	}

	public partial class UIViewController
	{
		IUILayoutSupport topLayoutGuide, bottomLayoutGuide;

		public IUILayoutSupport TopLayoutGuide => topLayoutGuide ?? (topLayoutGuide = new LayoutGuide ());

		public IUILayoutSupport BottomLayoutGuide => bottomLayoutGuide ?? (bottomLayoutGuide = new LayoutGuide ());
	}

	public partial class NSLayoutConstraint
	{
		public static void ActivateConstraints (NSLayoutConstraint[] constraints)
		{
			foreach (var c in constraints)
				c.Active = true;
		}
	}

	public partial class UINavigationBar
	{
		public UIImage BackgroundImage { get; private set; }

		public void SetBackgroundImage (UIImage backgroundImage, UIBarMetrics barMetrics) => BackgroundImage = backgroundImage;
	}
}
