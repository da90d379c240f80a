// Stand-in for UIKit's image picker: this phone has no camera and no photo library.
using System;
using Foundation;

namespace UIKit
{
	public enum UIImagePickerControllerSourceType : long
	{
		PhotoLibrary,
		Camera,
		SavedPhotosAlbum,
	}

	public enum UIImagePickerControllerCameraDevice : long
	{
		Rear,
		Front,
	}

	public enum UIImagePickerControllerCameraCaptureMode : long
	{
		Photo,
		Video,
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

		internal void Pick (UIImagePickerMediaPickedEventArgs e) => MediaPicked?.Invoke (this, e);

		internal void Cancel () => Canceled?.Invoke (this, EventArgs.Empty);
	}
}
