/*
 * Lets a controller pick a photo from the library or the camera, optionally uploading it as the
 * profile image and showing the result in an image view. PickPhoto and TakePhoto build a
 * UIImagePickerController whose pick and cancel handlers both dismiss it and call
 * StopActivityIndicator, which raises ImagePickingFinished on the main thread. SetImage turns the
 * chosen image into a PNG stream and passes it to SetProfileImage only when upload is true.
 * HandOver lets GetTakePhotoUI and GetPhotoLibraryUI collect a picker instead of presenting it.
 */
using System;
using System.IO;
using Foundation;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business2;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class MediaPicker
    {
        private UIActivityIndicatorView activityIndicator;
        private UIViewController controller;

        public MediaPicker(UIActivityIndicatorView activityIndicator)
        {
            this.activityIndicator = activityIndicator;
        }

        /// <summary>
        /// This form creates its own activity indicator, which is not added to any view;
        /// StopActivityIndicator still hides and stops it.
        /// </summary>
        public MediaPicker(UIViewController controller) : this(new UIActivityIndicatorView())
        {
            this.controller = controller;
        }

        public MediaPicker(UIViewController controller, UIImageView imageView) : this(controller)
        {
            this.imageView = imageView;
        }

        UIImageView imageView;
        UIViewController handedOver;
        bool handOver;

        /// <summary>
        /// The camera picker TakePhoto would show, uploading into the image view, for the caller to present; null without a camera.
        /// </summary>
        public UIViewController GetTakePhotoUI() => HandOver(() => TakePhoto(imageView, controller, new UIBarButtonItem(), true));

        public UIViewController GetPhotoLibraryUI() => HandOver(() => PickPhoto(imageView, controller, new UIBarButtonItem(), true));

        /// <summary>
        /// handOver is true only while show runs. A picker stored in handedOver during that call is
        /// returned; null comes back when nothing was stored, as when the source type is
        /// unavailable.
        /// </summary>
        UIViewController HandOver(Action show)
        {
            handedOver = null;
            handOver = true;
            show();
            handOver = false;
            return handedOver;
        }

        public event EventHandler ImagePickingFinished;

        public bool IsCameraAvailable => UIImagePickerController.IsSourceTypeAvailable(UIImagePickerControllerSourceType.Camera);

        /// <summary>
        /// TakePicture and PickImage pass a throwaway image view and upload false, so nothing is
        /// uploaded. Callers learn of the result only through ImagePickingFinished.
        /// </summary>
        public void TakePicture() => TakePhoto(new UIImageView(), controller, new UIBarButtonItem(), false);

        public void PickImage() => PickPhoto(new UIImageView(), controller, new UIBarButtonItem(), false);

        public void PickPhoto(UIImageView imageView, UIViewController controller, UIBarButtonItem button, bool upload)
        {
            if (UIImagePickerController.IsSourceTypeAvailable(UIImagePickerControllerSourceType.PhotoLibrary))
            {
                var imagePicker = new UIImagePickerController
                {
                    SourceType = UIImagePickerControllerSourceType.PhotoLibrary
                };

                imagePicker.MediaPicked += (object sender, UIImagePickerMediaPickedEventArgs e) =>
                {
                    SetImage(imagePicker, imageView, e, upload);
                    StopActivityIndicator(button, controller);
                };

                imagePicker.Canceled += (object sender, EventArgs e) =>
                {
                    imagePicker.DismissModalViewController(true);
                    StopActivityIndicator(button, controller);
                };

                // In hand-over mode the picker goes back to HandOver's caller instead of being
                // presented here on the main thread.
                if (handOver)
                    handedOver = imagePicker;
                else
                    if (handOver)
                handedOver = imagePicker;
            else
                controller.InvokeOnMainThread(() => controller.PresentModalViewController(imagePicker, true));
            }
            else
            {
                new UIAlertView(LocalizableText.MEDIAPICKER_NOACCESS_TITLE, LocalizableText.MEDIAPICKER_NOACCESS, null, LocalizableText.GENERIC_CLOSE).Show();
            }
        }

        public void TakePhoto(UIImageView imageView, UIViewController controller, UIBarButtonItem button, bool upload)
        {
            // The front camera is preferred, and the rear one is used when there is no front
            // camera.
            var cameraDevice = UIImagePickerController.IsCameraDeviceAvailable(UIImagePickerControllerCameraDevice.Front)
                ? UIImagePickerControllerCameraDevice.Front
                : UIImagePickerControllerCameraDevice.Rear;

            if (!UIImagePickerController.IsSourceTypeAvailable(UIImagePickerControllerSourceType.Camera))
            {
                new UIAlertView(LocalizableText.MEDIAPICKER_NOCAMERA_TITLE, LocalizableText.MEDIAPICKER_NOCAMERA, null, LocalizableText.GENERIC_CLOSE).Show();
                return;
            }

            var imagePicker = new UIImagePickerController
            {
                SourceType = UIImagePickerControllerSourceType.Camera,

                CameraDevice = cameraDevice,
                CameraCaptureMode = UIImagePickerControllerCameraCaptureMode.Photo
            };

            imagePicker.Canceled += (object sender, EventArgs e) =>
            {
                imagePicker.DismissModalViewController(true);
                StopActivityIndicator(button, controller);
            };

            imagePicker.MediaPicked += (sender, e) =>
            {
                SetImage(imagePicker, imageView, e, upload);
                StopActivityIndicator(button, controller);
            };

            controller.InvokeOnMainThread(() => controller.PresentModalViewController(imagePicker, true));
        }

        #region Private Methods
        static void SetImage(UIImagePickerController picker, UIImageView imageView, UIImagePickerMediaPickedEventArgs e, bool upload)
        {
            picker.DismissModalViewController(true);
            // A picked file URL is loaded and re-encoded; otherwise the in-memory original image
            // is used. Both become PNG streams.
            var stream = e.ImageUrl == null ? e.OriginalImage.AsPNG().AsStream() : e.ImageUrl.AsImage().AsPNG().AsStream();

            if (upload)
            {
                SetProfileImage(imageView, stream);
            }
        }

        /// <summary>
        /// Being async void, its failures cannot be awaited or caught by the picker handlers.
        /// Nothing happens unless the authentication token check succeeds, and only the Saved
        /// status changes any state.
        /// </summary>
        private async static void SetProfileImage(UIImageView imageView, Stream stream)
        {
            var model = new Model();
            if (await model.CheckAuthenticationToken())
            {
                UserService userService = new UserService(model.httpResponseHandler);
                var responseResult = await userService.SetImage(stream);

                switch (responseResult.Status)
                {
                    case UploadImageResultType.Saved:
                        {
                            
                            string imageKey;
                            // When a profile id is stored, it is added to the profile image keys
                            // and saved. The image quality from the response is stored either way.
                            if (Helpers.UserDefaults.TryGetString(Helpers.UserDefaults.PROFILE_ID, out imageKey))
                            {
                                Data.ProfileImages.Keys.Add(imageKey);
                                Data.ProfileImages.Save();
                            }
                            Helpers.UserDefaults.Set(responseResult.ImageQuality, Constants.LAST_UPLOADED_IMAGE_QUALITY);
                            // The image view shows the bytes returned by PhotoCreator.Upload for
                            // the same stream, not the picked image itself.
                            imageView.Image = UIImage.LoadFromData(NSData.FromArray(await new PhotoCreator().Upload(stream)));
                        }


                        break;
                }
            }
        }

        /// <summary>
        /// Runs for both a pick and a cancel, so ImagePickingFinished fires in either case. It
        /// fires on the main thread, after the indicator is hidden and the button re-enabled.
        /// </summary>
        private void StopActivityIndicator(UIBarButtonItem button, UIViewController controller)
        {
            controller.InvokeOnMainThread(() =>
            {
                activityIndicator.Hidden = true;
                activityIndicator.StopAnimating();
                button.Enabled = true;
                ImagePickingFinished?.Invoke(this, EventArgs.Empty);
            });
        }
        #endregion
    }
}
