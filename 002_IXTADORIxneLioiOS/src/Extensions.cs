/*
 * Small UIKit helpers: attach a handler to a control for given events, load an image from a file
 * URL's path, test a string for visible text, and centre a scaled child frame on a view.
 */
using System;
using CoreGraphics;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Extensions
	{
		public static void Event (this UIControl control, UIControlEvent events, EventHandler handler) => control.AddTarget (handler, events);

		public static UIImage AsImage (this Foundation.NSUrl url) => UIImage.FromFile (url.Path);

		public static bool HasContent (this string text) => !string.IsNullOrWhiteSpace (text);

		/// <summary>Centres the child on the view, its size the view's times the multiplier.</summary>
		public static void AlignCenterWithChild (this UIView view, UIView child, nfloat multiplier)
		{
			var size = new CGSize (view.Frame.Width * multiplier, view.Frame.Height * multiplier);
			// Positions come from view.Frame, which is in the view's superview's coordinates, so
			// the child lines up when it shares that superview. E.g. a frame (0,0,200,100) with
			// multiplier 0.5 gives the child (50,25,100,50).
			child.Frame = new CGRect (view.Frame.X + (view.Frame.Width - size.Width) / 2, view.Frame.Y + (view.Frame.Height - size.Height) / 2, size.Width, size.Height);
		}
	}
}
