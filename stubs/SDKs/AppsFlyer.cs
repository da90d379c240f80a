// Stand-in for the AppsFlyer iOS SDK binding.
using Foundation;

namespace AppsFlyerXamarinBinding
{
	public class AppsFlyerTrackerDelegate : NSObject
	{
		public virtual void OnAppOpenAttribution (NSDictionary attributionData)
		{
		}

		public virtual void OnAppOpenAttributionFailure (NSError error)
		{
		}

		public virtual void OnConversionDataReceived (NSDictionary installData)
		{
		}

		public virtual void OnConversionDataRequestFailure (NSError error)
		{
		}
	}

	public class AppsFlyerTracker : NSObject
	{
		public static AppsFlyerTracker SharedTracker { get; } = new AppsFlyerTracker ();

		public string AppsFlyerDevKey { get; set; }

		public string AppleAppId { get; set; }

		public AppsFlyerTrackerDelegate Delegate { get; set; }

		/// <summary>
		/// TrackAppLaunch and TrackEvent do nothing in this stub, whereas the AppsFlyer SDK reports
		/// them to its servers. No delegate callback is ever raised here.
		/// </summary>
		public void TrackAppLaunch ()
		{
		}

		public void TrackEvent (string eventName, NSDictionary values)
		{
		}

		public void HandleOpenURL (NSDictionary attributionData)
		{
		}
	}

	public static class AppsFlyer
	{
		public static void TrackAppLaunch () => AppsFlyerTracker.SharedTracker.TrackAppLaunch ();

		public static void TrackEvent (string eventName, NSDictionary values) => AppsFlyerTracker.SharedTracker.TrackEvent (eventName, values);

		public static void HandleOpenURL (NSDictionary attributionData) => AppsFlyerTracker.SharedTracker.HandleOpenURL (attributionData);
	}
}
