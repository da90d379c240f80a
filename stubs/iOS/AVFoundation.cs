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

	/// <summary>
	/// The audio session keeps the category, mode and route override the app sets.
	/// </summary>
	public class AVAudioSession : NSObject
	{
		public static readonly NSString CategoryPlayback = new NSString ("AVAudioSessionCategoryPlayback");
		public static readonly NSString CategoryAmbient = new NSString ("AVAudioSessionCategoryAmbient");
		public static readonly NSString ModeDefault = new NSString ("AVAudioSessionModeDefault");

		static readonly AVAudioSession shared = new AVAudioSession ();

		public static AVAudioSession SharedInstance () => shared;

		public string Category { get; private set; } = CategoryAmbient;

		public string Mode { get; private set; } = ModeDefault;

		public AVAudioSessionPortOverride PortOverride { get; private set; }

		public bool SetCategory (NSString category, out NSError error)
		{
			Category = category;
			error = null;
			return true;
		}

		public bool SetMode (NSString mode, out NSError error)
		{
			Mode = mode;
			error = null;
			return true;
		}

		public bool OverrideOutputAudioPort (AVAudioSessionPortOverride portOverride, out NSError error)
		{
			PortOverride = portOverride;
			error = null;
			return true;
		}
	}

	public enum AVAudioSessionPortOverride : ulong
	{
		None = 0,
		Speaker = 0x73706b72,
	}
}
