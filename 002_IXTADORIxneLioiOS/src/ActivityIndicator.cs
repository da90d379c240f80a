/*
 * Declares an activity indicator view that adds nothing to UIKit's own.
 */
using Foundation;
using UIKit;
using CoreGraphics;
namespace IXTADOR.IxneLio.iOS
{
    public class ActivityIndicator : UIActivityIndicatorView
    {
        void Initialize()
        {

        }
    }
}
