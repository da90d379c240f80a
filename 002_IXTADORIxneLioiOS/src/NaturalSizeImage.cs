using System;
using System.Drawing;
using System.Threading.Tasks;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Services;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class NaturalSizeImage
	{
		/// <summary>The image at the address, by way of the product-image cache.</summary>
		public static Task<UIImage> LoadImageAsync(string url)
		{
			var loaded = new TaskCompletionSource<UIImage>();
			ShopProduct.LoadImageAsync(url, AppConstants.CACHE_PRODUCT_IMAGES.AppendExtension(url.ExtractFilename()), loaded.SetResult);
			return loaded.Task;
		}
	}

	public static class ImageRenderController
	{
		/// <summary>The largest rectangle of the image's shape that fits the bounds, centred in them.</summary>
		public static RectangleF TargetBounds(CGSize imageSize, CGRect bounds)
		{
			var scale = (float)Math.Min(bounds.Width / imageSize.Width, bounds.Height / imageSize.Height);
			float width = (float)imageSize.Width * scale, height = (float)imageSize.Height * scale;
			return new RectangleF((float)bounds.X + ((float)bounds.Width - width) / 2, (float)bounds.Y + ((float)bounds.Height - height) / 2, width, height);
		}
	}
}
