// Stand-in for UIKit's share sheet and image picker: the sheet keeps its items (the driver prints them); this phone has no camera and no photo library.
using System;
using Foundation;

namespace UIKit
{
	public delegate void UIActivityViewControllerCompletion (NSString activityType, bool completed, NSExtensionItem[] returnedItems, NSError error);

	public class UIActivityViewController : UIViewController
	{
		public UIActivityViewController (NSObject[] activityItems, UIActivity[] applicationActivities)
		{
			ActivityItems = activityItems;
		}

		public NSObject[] ActivityItems { get; }

		public UIActivityViewControllerCompletion CompletionWithItemsHandler { get; set; }

		/// <summary>Null on a phone, where the sheet is not a popover.</summary>
		public UIPopoverPresentationController PopoverPresentationController => null;
	}

	public class UIActivity : NSObject
	{
	}

	public class UIPopoverPresentationController : NSObject
	{
		public UIBarButtonItem BarButtonItem { get; set; }

		public UIPopoverArrowDirection PermittedArrowDirections { get; set; }
	}

	[Flags]
	public enum UIPopoverArrowDirection : ulong
	{
		Up = 1,
		Any = 15,
	}

	[Flags]
	public enum UIInterfaceOrientationMask : ulong
	{
		Portrait = 2,
		AllButUpsideDown = 26,
	}

	public enum UIImagePickerControllerSourceType : long
	{
		PhotoLibrary,
		Camera,
	}

	public enum UIImagePickerControllerCameraDevice : long
	{
		Rear,
		Front,
	}

	public enum UIImagePickerControllerCameraCaptureMode : long
	{
		Photo,
	}

	public class UIImagePickerMediaPickedEventArgs : EventArgs
	{
		public UIImage OriginalImage { get; set; }

		public NSUrl ImageUrl { get; set; }
	}

	public class UIImagePickerController : UINavigationController
	{
		public static bool IsSourceTypeAvailable (UIImagePickerControllerSourceType sourceType) => false;

		public static bool IsCameraDeviceAvailable (UIImagePickerControllerCameraDevice cameraDevice) => false;

		public UIImagePickerControllerSourceType SourceType { get; set; }

		public UIImagePickerControllerCameraDevice CameraDevice { get; set; }

		public UIImagePickerControllerCameraCaptureMode CameraCaptureMode { get; set; }

		public event EventHandler<UIImagePickerMediaPickedEventArgs> MediaPicked;

		public event EventHandler Canceled;
	}
}
