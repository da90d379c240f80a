// Stand-in for UIKit's image picker: this phone has no camera, and a photo library of one blank picture, which `tap photo` picks.
using System;
using Foundation;

namespace UIKit
{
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
		public static bool IsSourceTypeAvailable (UIImagePickerControllerSourceType sourceType) => sourceType == UIImagePickerControllerSourceType.PhotoLibrary;

		public static bool IsCameraDeviceAvailable (UIImagePickerControllerCameraDevice cameraDevice) => false;

		public UIImagePickerControllerSourceType SourceType { get; set; }

		public UIImagePickerControllerCameraDevice CameraDevice { get; set; }

		public UIImagePickerControllerCameraCaptureMode CameraCaptureMode { get; set; }

		public event EventHandler<UIImagePickerMediaPickedEventArgs> MediaPicked;

		/// <summary>
		/// Nothing in this stub raises Canceled, unlike UIKit, where cancelling the picker does.
		/// </summary>
		public event EventHandler Canceled;

		[Export ("photo")]
		void Pick () => MediaPicked?.Invoke (this, new UIImagePickerMediaPickedEventArgs { OriginalImage = new UIImage ("blank.png") });
	}
}
