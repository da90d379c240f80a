/*
 * Presents the system share sheet for an image view's picture or for a piece of text. Both
 * overloads dismiss whatever the controller presents once an activity is chosen. They present
 * directly when the controller supports only portrait. Otherwise they anchor any popover to the
 * given bar item or to a new empty one: the image form lets the arrow point any way, the text form
 * only up.
 */
using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public static class ShareAction
    {
        public static void PopOver(UIViewController controller, UIImageView imageView, UIBarButtonItem shareItem)
        {
            // A missing image view or image shares an empty UIImage instead.
            var activityItems = new NSObject[]
            {
                imageView?.Image ?? new UIImage()
            };
            var activity = new UIActivityViewController(activityItems, null);

            activity.CompletionWithItemsHandler =
                (NSString activityType, bool completed, NSExtensionItem[] returnedItems, NSError error) =>
                {
                    // A null activity type skips the dismiss.
                    if (activityType != null)
                    {
                        // Handle the results, if necessary.
                        Console.WriteLine("Activity type selected: " + activityType);

                        controller?.DismissViewController(true, null);
                    }
                };

            // Only a mask of exactly Portrait takes this path; a mask that includes portrait among
            // other orientations goes on to popover setup.
            if (UIInterfaceOrientationMask.Portrait == controller?.GetSupportedInterfaceOrientations())
            {
                controller?.PresentViewController(activity, true, null);
                return;
            }

            // A popover controller exists only when the sheet will show as a popover, and it is
            // then given a bar item to anchor to.
            if (activity.PopoverPresentationController != null)
            {
                UIBarButtonItem barButtonItem = shareItem ?? new UIBarButtonItem();
                UIPopoverPresentationController popPresenter = activity.PopoverPresentationController;
                popPresenter.BarButtonItem = barButtonItem;
                popPresenter.PermittedArrowDirections = UIPopoverArrowDirection.Any;
            }

            controller?.PresentViewController(activity, true, null);
        }

		public static void PopOver(UIViewController controller, string sharedText, UIBarButtonItem shareItem)
		{
			var activityItems = new NSObject[]
			{
				new NSString(sharedText)
			};
			var activity = new UIActivityViewController(activityItems, null);

			activity.CompletionWithItemsHandler =
				(activityType, completed, returnedItems, error) =>
				{
					if (activityType != null)
                    {
                        // Handle the results, if necessary.
                        Console.WriteLine("Activity type selected: " + activityType);

                        controller?.DismissViewController(true, null);
                    }
                };

			if (UIInterfaceOrientationMask.Portrait == controller?.GetSupportedInterfaceOrientations())
			{
				controller?.PresentViewController(activity, true, null);
				return;
			}

			if (activity.PopoverPresentationController != null)
			{
				UIBarButtonItem barButtonItem = shareItem ?? new UIBarButtonItem();
				UIPopoverPresentationController popPresenter = activity.PopoverPresentationController;
				popPresenter.BarButtonItem = barButtonItem;
				// Text shares allow only an upward-pointing arrow.
				popPresenter.PermittedArrowDirections = UIPopoverArrowDirection.Up;
			}

			controller?.PresentViewController(activity, true, null);
		}
	}
}
