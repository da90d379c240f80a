/*
 * Returns the shared Google Analytics tracker held by GATracker.
 */
using Google.Analytics;

namespace IXTADOR.IxneLio.iOS
{
	public static class HelperClass
	{
		public static ITracker GetDefaultTracker () => GATracker.Tracker;
	}
}
