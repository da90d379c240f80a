// Stand-in for UIKit's layout anchors and layout guides: constraints are kept, not solved (frames stay as set).
using System;
using Foundation;

namespace UIKit
{
	public class NSLayoutAnchor : NSObject
	{
		public NSLayoutConstraint ConstraintEqualTo (NSLayoutAnchor anchor) => new NSLayoutConstraint ();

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
		NSLayoutAnchor topAnchor, bottomAnchor, leftAnchor, rightAnchor, widthAnchor, heightAnchor, centerXAnchor, centerYAnchor;

		public bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

		public NSLayoutAnchor TopAnchor => topAnchor ?? (topAnchor = new NSLayoutAnchor ());

		public NSLayoutAnchor BottomAnchor => bottomAnchor ?? (bottomAnchor = new NSLayoutAnchor ());

		public NSLayoutAnchor LeftAnchor => leftAnchor ?? (leftAnchor = new NSLayoutAnchor ());

		public NSLayoutAnchor RightAnchor => rightAnchor ?? (rightAnchor = new NSLayoutAnchor ());

		public NSLayoutAnchor WidthAnchor => widthAnchor ?? (widthAnchor = new NSLayoutAnchor ());

		public NSLayoutAnchor HeightAnchor => heightAnchor ?? (heightAnchor = new NSLayoutAnchor ());

		public NSLayoutAnchor CenterXAnchor => centerXAnchor ?? (centerXAnchor = new NSLayoutAnchor ());

		public NSLayoutAnchor CenterYAnchor => centerYAnchor ?? (centerYAnchor = new NSLayoutAnchor ());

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
}
