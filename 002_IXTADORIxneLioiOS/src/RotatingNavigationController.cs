/*
 * Navigation controller registered with Objective-C under this name, built from a nib of that name
 * or from a native handle, with no behavior of its own.
 */
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    [Register("RotatingNavigationController")]
    public class RotatingNavigationController : UINavigationController
    {
        public RotatingNavigationController()
            : base("RotatingNavigationController", null)
        {
        }

        public RotatingNavigationController(System.IntPtr handle)
            : base(handle)
        {
        }
    }
}
