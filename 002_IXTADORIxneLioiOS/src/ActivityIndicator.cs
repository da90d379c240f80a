using Foundation;
using UIKit;
using CoreGraphics;
using IXTADOR.IxneLio.iOS.Shared;
namespace IXTADOR.IxneLio.iOS
{
    public class ActivityIndicator : UIActivityIndicatorView
    {
        void Initialize()
        {

        }
    }
}
