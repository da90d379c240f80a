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

		/// <summary>
		/// Runs the callback once the achievement's page has been shown: at once when now is set, else on the main loop.
		/// </summary>
		public static void AchievementViewedDeferred (Action callback, bool now)
		{
			if (now)
				callback ();
			else
				new NSObject ().BeginInvokeOnMainThread (callback);
		}
	}
}

namespace IXTADOR.IxneLio.iOS
{
	public static class LocalNotificationService
	{
		public static void AchievementViewedDeferred (Action callback, bool now) => LocalNotificationServices.AchievementViewedDeferred (callback, now);
	}
}
