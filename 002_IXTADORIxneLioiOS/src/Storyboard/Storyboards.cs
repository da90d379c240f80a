/*
 * Loads the Main storyboard from the app bundle on each access, and names it as a constant.
 */
using UIKit;

namespace IXTADOR.IxneLio.iOS.Storyboard
{
	public static class Storyboards
	{
		public static UIStoryboard iPhoneStoryboard => UIStoryboard.FromName ("Main", null);
	}

	public static class iPhoneStoryboard
	{
		public static class Constants
		{
			public const string TrainingControllerStoryboardName = "Main";
		}
	}
}
