// Stand-in for Xamarin.iOS's MediaPlayer namespace: the movie player screen keeps the address it plays and its playback state; the driver prints the address.
using Foundation;
using UIKit;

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

		public MPMoviePlayerController (NSUrl url)
		{
			ContentUrl = url;
		}

		public NSUrl ContentUrl { get; set; }

		public MPMoviePlaybackState PlaybackState { get; private set; }

		public bool Playing => PlaybackState == MPMoviePlaybackState.Playing;

		public void Play () => PlaybackState = MPMoviePlaybackState.Playing;

		public void Pause () => PlaybackState = MPMoviePlaybackState.Paused;

		public void Stop () => PlaybackState = MPMoviePlaybackState.Stopped;
	}

	public class MPMoviePlayerViewController : UIViewController
	{
		public MPMoviePlayerViewController (NSUrl url)
		{
			MoviePlayer = new MPMoviePlayerController (url);
		}

		public MPMoviePlayerController MoviePlayer { get; }
	}
}
