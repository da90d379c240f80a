using UIKit;

namespace IXTADOR.IxneLio.Shared
{
	public static class HelperMethods
	{
		public const string weHeading = "Avenir-Heavy";

		/// <summary>
		/// A full-screen view of the image.
		/// </summary>
		public static UIView UIImageControl (string imageName) => new UIImageView (UIImage.FromBundle (imageName)) { Frame = UIScreen.MainScreen.Bounds };
	}
}
