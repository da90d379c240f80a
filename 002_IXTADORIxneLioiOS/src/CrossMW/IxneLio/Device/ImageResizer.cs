/*
 * Redraws image bytes into a fixed-size bitmap context and returns the result as PNG bytes.
 */
using System.Threading.Tasks;
using Foundation;
using UIKit;

namespace CrossMW.IxneLio.Device
{
	public class ImageResizer
	{
		/// <summary>The picture drawn at width by height, as PNG.</summary>
		public Task<byte[]> ResizeImage (byte[] data, int width, int height)
		{
			// UIGraphics.BeginImageContext draws at scale 1, and the image fills the whole rect,
			// so the aspect ratio is not kept.
			UIGraphics.BeginImageContext (new CoreGraphics.CGSize (width, height));
			UIImage.LoadFromData (NSData.FromArray (data)).Draw (new CoreGraphics.CGRect (0, 0, width, height));
			var resized = UIGraphics.GetImageFromCurrentImageContext ();
			UIGraphics.EndImageContext ();
			// The work runs synchronously; the returned Task is already complete.
			return Task.FromResult (resized.AsPNG ().ToArray ());
		}
	}
}
