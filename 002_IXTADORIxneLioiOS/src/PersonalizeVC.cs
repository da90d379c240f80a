/*
 * Declares a storyboard-backed controller with five outlets (two buttons, an image view and two
 * labels) and the routine that disposes them; its appearance override only calls the base class.
 */
using System;
using CoreGraphics;
using Foundation;
using IXTADOR.IxneLio.Shared;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("PersonalizeVC")]
    public class PersonalizeVC : UIViewController
    {
        public PersonalizeVC(IntPtr handle) : base(handle)
        {
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);
        }

        #region Outlets
        [Outlet]
        UIKit.UIButton btnAlbum { get; set; }

        [Outlet]
        UIKit.UIButton btnCamera { get; set; }

        [Outlet]
        UIKit.UIImageView imageView { get; set; }

        [Outlet]
        UIKit.UILabel lblPath { get; set; }

        [Outlet]
        UIKit.UILabel lblSuccess { get; set; }

        /// <summary>
        /// Disposes each outlet that is set and clears it, so a second call does nothing.
        /// </summary>
        void ReleaseDesignerOutlets()
        {
            if (btnAlbum != null)
            {
                btnAlbum.Dispose();
                btnAlbum = null;
            }
            if (btnCamera != null)
            {
                btnCamera.Dispose();
                btnCamera = null;
            }
            if (imageView != null)
            {
                imageView.Dispose();
                imageView = null;
            }
            if (lblPath != null)
            {
                lblPath.Dispose();
                lblPath = null;
            }
            if (lblSuccess != null)
            {
                lblSuccess.Dispose();
                lblSuccess = null;
            }
        }
        #endregion

    }
}
