// Stand-in for UIKit's drawing helpers: views draw into a context that keeps nothing, and text is measured roughly.
using System;
using CoreGraphics;

namespace UIKit
{
	public static class UIGraphics
	{
		public static CGContext GetCurrentContext () => new CGContext ();

		public static void BeginImageContext (CGSize size)
		{
		}

		public static UIImage GetImageFromCurrentImageContext () => new UIImage ("drawn");

		public static void EndImageContext ()
		{
		}
	}

	public static class UIStringDrawing
	{
		public static CGSize StringSize (this string text, UIFont font) => new CGSize (text.Length * font.PointSize / 2, font.PointSize * 1.2);

		public static CGSize DrawString (this string text, CGPoint point, UIFont font) => text.StringSize (font);

		public static CGSize DrawString (this Foundation.NSString text, CGPoint point, UIStringAttributes attributes) => text.ToString ().StringSize (attributes.Font);
	}

	public class UIStringAttributes
	{
		public UIFont Font { get; set; }

		public UIColor ForegroundColor { get; set; }
	}
}
