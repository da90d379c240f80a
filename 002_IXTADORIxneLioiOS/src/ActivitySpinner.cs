/*
 * A navigation-bar button item whose only content is a white activity indicator, created and set
 * spinning when the item is constructed.
 */
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
    public class ActivitySpinner : UIBarButtonItem
    {
        public ActivitySpinner() : base()
        {
            // The activity indicator is the spinning circle graphic which
            // informs the user that there is work being done in the background 
            // which they must wait until completed.
            ActivityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.White);

            ActivityIndicator.Frame = new CGRect(-20, -20, 24, 24);

            base.CustomView = ActivityIndicator;
            // Spinning starts here at construction. Callers stop it through the ActivityIndicator
            // property.
            ActivityIndicator.StartAnimating();

        }

        // The activity indicator, kept so that it can be stopped later.
        public UIActivityIndicatorView ActivityIndicator { get; set; }
    }
}
