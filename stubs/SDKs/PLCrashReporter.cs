// Stand-in for the PLCrashReporter binding: the crash reporter starts, and no crash report from an earlier run is ever pending.
using Foundation;

namespace PLCrashReporter
{
	public class PLCrashReporter : NSObject
	{
		public static PLCrashReporter SharedReporter { get; } = new PLCrashReporter ();

		public bool HasPendingCrashReport => false;

		public bool EnableCrashReporterAndReturnError (out NSError error)
		{
			error = null;
			return true;
		}

		public NSData LoadPendingCrashReportDataAndReturnError (out NSError error)
		{
			error = new NSError (new NSString ("PLCrashReporterErrorDomain"), 1);
			return null;
		}

		public bool PurgePendingCrashReport () => true;
	}
}
