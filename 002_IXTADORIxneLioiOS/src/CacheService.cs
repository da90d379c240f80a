using System.IO;

namespace IXTADOR.IxneLio.iOS
{
	public static class CacheService
	{
		/// <summary>Deletes the profile pictures kept in the temporary folder.</summary>
		public static void CleanPictures ()
		{
			foreach (var file in Directory.GetFiles (Utils.GetTemporaryFolder (), "profilepic*"))
				File.Delete (file);
		}
	}
}
