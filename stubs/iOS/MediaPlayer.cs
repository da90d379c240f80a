// Stand-in for MediaPlayer's movie player: it keeps its playback state; no picture or sound.
using Foundation;

namespace MediaPlayer
{
	public enum MPMoviePlaybackState : long
	{
		Stopped,
		Playing,
		Paused,
	}

	public class MPMoviePlayerController : NSObject
	{
		public static readonly NSString PlaybackDidFinishReasonUserInfoKey = new NSString ("MPMoviePlayerPlaybackDidFinishReasonUserInfoKey");

		public MPMoviePlaybackState PlaybackState { get; private set; }

		public void Play () => PlaybackState = MPMoviePlaybackState.Playing;

		public void Pause () => PlaybackState = MPMoviePlaybackState.Paused;
	}
}
