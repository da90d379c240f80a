using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class UIButtonX
	{
		public static void Event (this UIButton button, EventHandler handler) => button.Event (UIControlEvent.TouchUpInside, handler);

		public static void Event (this UIButton button, UIControlEvent events, EventHandler handler) => button.AddTarget (handler, events);
	}
}
