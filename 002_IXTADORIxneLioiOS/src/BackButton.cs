/*
 * A back button with a fixed image and a 46-point frame. It is wired either to pop a given
 * navigation controller or to a handler supplied by the caller.
 */
using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class BackButton : UIButton
    {
        public BackButton(UINavigationController navigationController = null)
        {
            // When no controller is passed, the button gets no tap handler at all.
            if (navigationController != null)
                this.TouchUpInside += (sender, e) => navigationController.PopViewController(true);

            Initialize();
        }

        public BackButton(EventHandler touchUpInside)
        {
            this.TouchUpInside += touchUpInside;

            Initialize();
        }

        private void Initialize()
        {
            this.SetImage(UIImage.FromBundle("header_icon_back.png"), UIControlState.Normal);

            this.Frame = new CGRect(-1, 0, 46, 46);
        }
    }
}
