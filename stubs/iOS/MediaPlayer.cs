// Stand-in for Xamarin.iOS's MediaPlayer namespace: a movie player that plays nothing; it keeps the address it plays (the driver prints it), its playback state and full-screen mode, and posts their notifications.
using System;
using Foundation;
using UIKit;

namespace MediaPlayer
{
	public enum MPMovieScalingMode : long
	{
		None,
		AspectFit,
		AspectFill,
		Fill,
	}

	public enum MPMovieControlStyle : long
	{
		None,
		Embedded,
		Fullscreen,
		Default = Embedded,
	}

	public enum MPMoviePlaybackState : long
	{
		Stopped,
		Playing,
		Paused,
		Interrupted,
		SeekingForward,
		SeekingBackward,
	}

	public enum MPMovieFinishReason : long
	{
		PlaybackEnded,
		PlaybackError,
		UserExited,
	}

	public class MPMoviePlayerController : NSObject
	{
		public static readonly NSString LoadStateDidChangeNotification = new NSString ("MPMoviePlayerLoadStateDidChangeNotification");
		public static readonly NSString PlaybackDidFinishNotification = new NSString ("MPMoviePlayerPlaybackDidFinishNotification");
		public static readonly NSString WillEnterFullscreenNotification = new NSString ("MPMoviePlayerWillEnterFullscreenNotification");
		public static readonly NSString WillExitFullscreenNotification = new NSString ("MPMoviePlayerWillExitFullscreenNotification");
		public static readonly NSString PlaybackStateDidChangeNotification = new NSString ("MPMoviePlayerPlaybackStateDidChangeNotification");
		public static readonly NSString PlaybackDidFinishReasonUserInfoKey = new NSString ("MPMoviePlayerPlaybackDidFinishReasonUserInfoKey");

		public MPMoviePlayerController ()
		{
		}

		public MPMoviePlayerController (NSUrl url)
		{
			ContentUrl = url;
		}

		public UIView View { get; } = new UIView ();

		public NSUrl ContentUrl { get; set; }

		public MPMovieScalingMode ScalingMode { get; set; }

		public MPMovieControlStyle ControlStyle { get; set; }

		public MPMoviePlaybackState PlaybackState { get; private set; }

		public bool Playing => PlaybackState == MPMoviePlaybackState.Playing;

		public bool Fullscreen { get; private set; }

		/// <summary>
		/// Always 0 here; on iOS it is the movie's length once it has loaded.
		/// </summary>
		public double Duration => 0;

		public double CurrentPlaybackTime { get; set; }

		/// <summary>
		/// Only the playback state changes and its notification is posted; no load-state or
		/// did-finish notification is ever sent, unlike iOS.
		/// </summary>
		public void Play () => Change (MPMoviePlaybackState.Playing);

		public void Pause () => Change (MPMoviePlaybackState.Paused);

		public void Stop () => Change (MPMoviePlaybackState.Stopped);

		public void SetFullscreen (bool fullscreen, bool animated)
		{
			NSNotificationCenter.DefaultCenter.PostNotificationName (fullscreen ? WillEnterFullscreenNotification : WillExitFullscreenNotification, this);
			Fullscreen = fullscreen;
		}

		void Change (MPMoviePlaybackState state)
		{
			PlaybackState = state;
			NSNotificationCenter.DefaultCenter.PostNotificationName (PlaybackStateDidChangeNotification, this);
		}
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
