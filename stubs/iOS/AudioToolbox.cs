// Stand-in for Xamarin.iOS's AudioToolbox namespace: system sounds load by name and play nothing.
using Foundation;

namespace AudioToolbox
{
	public class SystemSound : NSObject
	{
		SystemSound (string path)
		{
			Path = path;
		}

		public string Path { get; }

		public static SystemSound FromFile (string filename) => new SystemSound (filename);

		public static SystemSound FromUrl (NSUrl url) => new SystemSound (url.Path);

		public void PlaySystemSound ()
		{
		}
	}
}
