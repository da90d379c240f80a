using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The rules of training, opened from the registration form.
	/// </summary>
	[Register ("TrainVC")]
	public class TrainVC : UIViewController
	{
		public TrainVC (IntPtr handle) : base (handle)
		{
		}
	}
}
