using System;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// The front page's name for the event list.
	/// </summary>
	[Register ("EventOptionsVC")]
	public class EventOptionsVC : LiveEventsVC
	{
		public LocalStorageFile localStorageFileVO;

		public EventOptionsVC () : base (IntPtr.Zero)
		{
		}

		public EventOptionsVC (IntPtr handle) : base (handle)
		{
		}
	}
}
