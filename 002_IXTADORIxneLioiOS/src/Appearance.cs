/*
 * A static class whose only method, AppStart, makes no change when called.
 */
using UIKit;
using CoreGraphics;

namespace IXTADOR.IxneLio.iOS
{
    public static class Appearance
    {
		public static void AppStart()
		{
		}
    }
}
