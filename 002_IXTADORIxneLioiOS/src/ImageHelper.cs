/*
 * Creates profile pictures as UIImages, either from a file path or from raw bytes.
 */
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	public static class ImageHelper
	{
		/// <summary>
		/// UIImage.FromFile returns null when the file cannot be loaded.
		/// </summary>
		public static UIImage CreateProfileImage (string path) => UIImage.FromFile (path);

		/// <summary>
		/// None where no bytes came.
		/// </summary>
		public static UIImage CreateProfileImage (byte[] data) => data == null || data.Length == 0 ? null : UIImage.LoadFromData (NSData.FromArray (data));
	}
}
