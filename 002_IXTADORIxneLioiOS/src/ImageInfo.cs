/*
 * Holds where an image is found. One shared default points to the bundled default profile picture.
 */
namespace IXTADOR.IxneLio.iOS
{
	public class ImageInfo
	{
		/// <summary>
		/// A single shared instance whose Location can be set. Changing it changes the default for
		/// every user of DefaultProfileImageInfo.
		/// </summary>
		public static ImageInfo DefaultProfileImageInfo { get; } = new ImageInfo { Location = "default_profile.png" };

		public string Location { get; set; }
	}
}
