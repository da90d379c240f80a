using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("EventOptionsVC")]
	public class EventOptionsVC : UIViewController
	{
		public LocalStorageFile localStorageFileVO;

		public EventOptionsVC ()
		{
		}

		public EventOptionsVC (IntPtr handle) : base (handle)
		{
		}
	}
}
