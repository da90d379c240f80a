/*
 * Centres a mask image in an image view, shrinks it to tooSmall, and then bounces it twice. The
 * keyframe block runs animationStart, which grows the mask to tooBig in 0.15 s and settles it back
 * to frame in 0.1 s. When the keyframe animation finishes, animationEnd plays the same
 * grow-and-settle pair again.
 */
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public static class BounceAnimation
    {
        public static void DoubleBounce(UIImageView imageView, UIImageView maskImageView, CGRect frame, CGRect tooSmall, CGRect tooBig)
        {
            System.Action animationEnd = () => UIView.AnimateNotify(duration: 0.15, delay: 0, options: 0,
                animation: () => maskImageView.Frame = tooBig, completion: (finished) => 
                       UIView.Animate(duration: 0.1, delay: 0, options: 0, animation: () => maskImageView.Frame = frame, completion: null));

            System.Action animationStart = () =>
            {
                UIView.Animate(duration: 0.15, delay: 0, options: 0,
                    animation: () => maskImageView.Frame = tooBig,
                    completion: () => UIView.Animate(duration: 0.1, delay: 0, options: 0,
                        animation: () => maskImageView.Frame = frame, completion: null));
            };

            // With clipping off, the mask can grow past the image view's bounds when it reaches
            // tooBig.
            imageView.Layer.MasksToBounds = false;
            imageView.AlignCenterWithChild(maskImageView, multiplier: 0.70f);

            // Setting the start frame before animating makes the first bounce begin from tooSmall.
            maskImageView.Frame = tooSmall;

            UIView.AnimateKeyframes(0.5, 0, 0, () => animationStart(), finished => animationEnd());
        }
    }
}
