// Stand-in for AVFoundation's audio player: it opens a sound file of the app and plays it silently.
using System.IO;
using Foundation;

namespace AVFoundation
{
	public class AVAudioPlayer : NSObject
	{
		AVAudioPlayer (string path)
		{
			Path = path;
		}

		internal string Path { get; }

		public float Volume { get; set; } = 1;

		public bool Playing { get; private set; }

		/// <summary>
		/// No player for a file that is not there, as on a phone.
		/// </summary>
		public static AVAudioPlayer FromUrl (NSUrl url) => File.Exists (url.Path) ? new AVAudioPlayer (url.Path) : null;

		public bool Play () => Playing = true;
	}
}
