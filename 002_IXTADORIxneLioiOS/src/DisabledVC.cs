/*
 * Storyboard-created controller with no behaviour beyond the base UIViewController lifecycle.
 */
using Foundation;
using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public partial class DisabledVC : UIViewController
	{
		
		public DisabledVC (IntPtr handle) : base (handle)
		{
		}
				
		
		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);
			
		}
	}
}
