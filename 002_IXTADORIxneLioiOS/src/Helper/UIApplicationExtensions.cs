using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class UIApplicationExtensions
	{
		/// <summary>
		/// The build number of the app (CFBundleVersion).
		/// </summary>
		public static string AppVersion (this UIApplication application)
		{
			return NSBundle.MainBundle.ObjectForInfoDictionary ("CFBundleVersion").ToString ();
		}
	}
}
