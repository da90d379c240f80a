// Stand-in for Xamarin.iOS's CoreFoundation namespace: the run loop that reachability callbacks are scheduled on.
using Foundation;

namespace CoreFoundation
{
	public class CFRunLoop : NSObject
	{
		public static CFRunLoop Current { get; } = new CFRunLoop ();

		public static NSString ModeDefault { get; } = new NSString ("kCFRunLoopDefaultMode");
	}
}
