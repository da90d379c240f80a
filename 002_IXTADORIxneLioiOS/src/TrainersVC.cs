/*
 * An empty controller registered as TrainersVC so that a storyboard can create it.
 */
using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("TrainersVC")]
	public class TrainersVC : UIViewController
	{
		public TrainersVC (IntPtr handle) : base (handle)
		{
		}
	}
}
