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

namespace AVFoundation
{
	/// <summary>
	/// Speaks nothing aloud; an utterance takes a moment per word of the main loop's time.
	/// </summary>
	public class AVSpeechSynthesizer : NSObject
	{
		double until;

		public bool Speaking => IOSHost.MainLoop.Now < until;

		public void SpeakUtterance (AVSpeechUtterance utterance)
		{
			until = System.Math.Max (until, IOSHost.MainLoop.Now) + utterance.SpeechString.Split (' ').Length * 0.3;
		}
	}

	public class AVSpeechUtterance : NSObject
	{
		public AVSpeechUtterance (string speechString)
		{
			SpeechString = speechString;
		}

		public string SpeechString { get; }
	}
}
