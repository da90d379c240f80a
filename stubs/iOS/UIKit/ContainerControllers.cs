// Stand-in for UIKit's split and page view controllers: they hold their child controllers.
using System;

namespace UIKit
{
	public class UISplitViewController : UIViewController
	{
		public UIViewController[] ViewControllers { get; set; } = new UIViewController[0];
	}

	public class UIPageViewController : UIViewController
	{
		public UIViewController[] ViewControllers { get; set; } = new UIViewController[0];
	}
}
