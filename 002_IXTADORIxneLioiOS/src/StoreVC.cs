using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The brain power store; Startup when it is opened straight from a game.</summary>
	[Register("StoreVC")]
	public class StoreVC : UIViewController
	{
		public StoreVC(IntPtr handle) : base(handle)
		{
		}

		public bool Startup { get; set; }
	}
}
