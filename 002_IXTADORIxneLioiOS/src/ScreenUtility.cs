/*
 * Gives screen orientation and pixel width from the main screen's bounds.
 */
using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ScreenUtility
	{
		public static bool IsLandscapeMode => UIScreen.MainScreen.Bounds.Width > UIScreen.MainScreen.Bounds.Height;
	}

	public static class IxneLioScreen
	{
		/// <summary>
		/// A width of 375 points at scale 3 gives 1125 pixels.
		/// </summary>
		public static nfloat WidthInPixels => UIScreen.MainScreen.Bounds.Width * UIScreen.MainScreen.Scale;
	}
}
