// Stand-in for UIKit's share sheet: presented like any controller, its title names what is shared.
using System;
using System.Linq;
using Foundation;

namespace UIKit
{
	public class UIActivity : NSObject
	{
	}

	public class UIActivityViewController : UIViewController
	{
		public UIActivityViewController (NSObject[] activityItems, UIActivity[] applicationActivities)
		{
			Title = "Share: " + string.Join (", ", activityItems.Select (i => i.ToString ()));
		}

		/// <summary>
		/// Only stored and never called here; iOS calls it when the sheet is dismissed.
		/// </summary>
		public UIActivityViewControllerCompletion CompletionWithItemsHandler { get; set; }

		public UIPopoverPresentationController PopoverPresentationController { get; } = new UIPopoverPresentationController ();
	}

	public delegate void UIActivityViewControllerCompletion (NSString activityType, bool completed, NSExtensionItem[] returnedItems, NSError error);

	public class UIPopoverPresentationController : NSObject
	{
		public UIBarButtonItem BarButtonItem { get; set; }

		public UIPopoverArrowDirection PermittedArrowDirections { get; set; }
	}

	[Flags]
	public enum UIPopoverArrowDirection : ulong
	{
		Up = 1 << 0,
		Down = 1 << 1,
		Left = 1 << 2,
		Right = 1 << 3,
		Any = Up | Down | Left | Right,
	}

	[Flags]
	public enum UIInterfaceOrientationMask : ulong
	{
		Portrait = 1 << 1,
		LandscapeLeft = 1 << 4,
		LandscapeRight = 1 << 3,
		PortraitUpsideDown = 1 << 2,
		AllButUpsideDown = Portrait | LandscapeLeft | LandscapeRight,
		All = Portrait | LandscapeLeft | LandscapeRight | PortraitUpsideDown,
	}

}

namespace Foundation
{
	public class NSExtensionItem : NSObject
	{
	}
}
