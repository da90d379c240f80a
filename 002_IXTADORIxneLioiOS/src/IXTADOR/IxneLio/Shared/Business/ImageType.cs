/*
 * Two image kinds, and an extension that puts the kind's name before a path's file extension.
 */
using System.IO;

namespace IXTADOR.IxneLio.Shared.Business
{
	public enum ImageType
	{
		adult,
		child
	}

	public static class ImageTypeExtensions
	{
		/// <summary>
		/// "events/open.png" becomes "events/open_adult.png".
		/// </summary>
		public static string adaptImageType (this string path, ImageType type)
		{
			// A path with no extension just gets the suffix: "open" becomes "open_child".
			return Path.ChangeExtension (path, null) + "_" + type + Path.GetExtension (path);
		}
	}
}
