/*
 * Loads PT Sans fonts by PostScript name and adds tap handlers to buttons; the one-argument Event
 * uses TouchUpInside.
 */
using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class UIButtonX
	{
		/// <summary>
		/// FromName gives null when the font is not available to the app.
		/// </summary>
		public static UIFont PTSansMiddle (nfloat size) => UIFont.FromName ("PTSans-Regular", size);

		public static UIFont PTSansBold (nfloat size) => UIFont.FromName ("PTSans-Bold", size);

		public static void Event (this UIButton button, EventHandler handler) => button.Event (UIControlEvent.TouchUpInside, handler);

		public static void Event (this UIButton button, UIControlEvent events, EventHandler handler) => button.AddTarget (handler, events);
	}
}
