// Stand-in for the Firebase Cloud Messaging iOS SDK binding.
using Foundation;

namespace Firebase.CloudMessaging
{
	public class Messaging : NSObject
	{
		public static Messaging SharedInstance { get; } = new Messaging ();

		public NSData ApnsToken { get; set; }

		public void AppDidReceiveMessage (NSDictionary message)
		{
		}
	}
}

namespace Firebase.Analytics
{
	public class Analytics : NSObject
	{
	}
}
