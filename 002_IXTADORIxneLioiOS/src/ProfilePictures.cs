using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Foundation;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>The profile pictures uploaded from this phone.</summary>
	public static partial class Data
	{
		public static ProfileImageList ProfileImages { get; } = new ProfileImageList ();
	}

	public class ProfileImageList
	{
		public List<string> Keys { get; } = new List<string> (NSUserDefaults.StandardUserDefaults.StringForKey ("ProfileImages")?.Split (',', System.StringSplitOptions.RemoveEmptyEntries) ?? new string[0]);

		public void Save () => NSUserDefaults.StandardUserDefaults.SetString (string.Join (",", Keys), "ProfileImages");
	}

	public class PhotoCreator
	{
		/// <summary>The picture as it is kept: the bytes of the stream.</summary>
		public async Task<byte[]> Upload (Stream stream)
		{
			var bytes = new MemoryStream ();
			stream.Position = 0;
			await stream.CopyToAsync (bytes);
			return bytes.ToArray ();
		}
	}
}
