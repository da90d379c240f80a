/*
 * Font and image helpers: a "Lato-Regular" font of a given size, a bold system font at another
 * font's point size, and an image resized by a factor.
 */
using System;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class Font
	{
		public static UIFont Of(nfloat size) => UIFont.FromName("Lato-Regular", size);

		public static UIFont Bold(this UIFont font) => UIFont.BoldSystemFontOfSize(font.PointSize);

		public static UIImage Scale(this UIImage image, float scale) => image.Scale(new CoreGraphics.CGSize(image.Size.Width * scale, image.Size.Height * scale));
	}
}
