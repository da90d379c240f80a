using System;
using Foundation;

namespace IXTADOR.IxneLio.iOS
{
	public static class LocalNotificationServices
	{
		/// <summary>
		/// Runs the callback now and again each time the bell's count changes.
		/// </summary>
		public static void PagerWindowViewedDefered (Action callback)
		{
			callback ();
			NSNotificationCenter.DefaultCenter.AddObserver (Constants.NOTIFICATION_BELL_COUNT_CHANGED, n => callback ());
		}
	}
}
