/*
 * Base view controller holding a static animation switch and a screen-size class. The size class
 * is derived from the device idiom and the screen height in points.
 */
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public class MWViewController : UIViewController
	{
		public enum ScreenType
		{
			Iphone4,
			Iphone5,
			Iphone6,
			Iphone6plus,
			Ipad
		}

		/// <summary>
		/// Static, so a single flag is shared by all controllers.
		/// </summary>
		public static bool noAnimations;

		/// <summary>The kind of screen by its height in points: 480, 568, 667, larger, or an iPad.</summary>
		public static ScreenType screenType
		{
			get
			{
				// An iPad is identified first, whatever its height.
				if (UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad)
					return ScreenType.Ipad;
				// Measured in points: 480 gives Iphone4, 568 gives Iphone5, 667 gives Iphone6, and
				// 736 gives Iphone6plus.
				var height = UIScreen.MainScreen.Bounds.Height;
				if (height <= 480)
					return ScreenType.Iphone4;
				if (height <= 568)
					return ScreenType.Iphone5;
				if (height <= 667)
					return ScreenType.Iphone6;
				return ScreenType.Iphone6plus;
			}
		}
	}
}
