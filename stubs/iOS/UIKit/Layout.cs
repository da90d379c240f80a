// Stand-in for UIKit's layout: transforms, auto layout anchors and constraints, the navigation bar's background; they keep what the app sets.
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
		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor anchor) => new NSLayoutConstraint ();

		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor anchor, nfloat constant) => new NSLayoutConstraint { Constant = constant };

		public NSLayoutConstraint ConstraintEqualTo (nfloat constant) => new NSLayoutConstraint { Constant = constant };
	}

	public partial class UIView
	{
		public CGAffineTransform Transform { get; set; }

		public bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		public NSLayoutAnchor CenterXAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor BottomAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor WidthAnchor { get; } = new NSLayoutAnchor ();

		public NSLayoutAnchor HeightAnchor { get; } = new NSLayoutAnchor ();

		public void AddConstraints (NSLayoutConstraint[] constraints)
		{
		}
	}

	public partial class UINavigationBar
	{
		public UIImage BackgroundImage { get; private set; }

		public void SetBackgroundImage (UIImage backgroundImage, UIBarMetrics barMetrics) => BackgroundImage = backgroundImage;
	}
}
