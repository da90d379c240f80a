using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ScreenUtility
	{
		public static bool IsLandscapeMode => UIScreen.MainScreen.Bounds.Width > UIScreen.MainScreen.Bounds.Height;
	}
}
