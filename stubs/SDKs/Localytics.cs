// Stand-in for the Localytics analytics SDK binding (LocalyticsSession): events are tagged and go nowhere.
using Foundation;

public class LocalyticsSession : NSObject
{
	public static LocalyticsSession Shared { get; } = new LocalyticsSession ();

	public void TagEvent (string eventName, NSDictionary attributes)
	{
	}

	public void TagScreen (string screenName)
	{
	}
}
