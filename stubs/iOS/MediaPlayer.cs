// Stand-in for Xamarin.iOS's MediaPlayer namespace: the movie player screen keeps the address it plays; the driver prints it.
using Foundation;
using UIKit;

namespace MediaPlayer
{
	public class MPMoviePlayerController : NSObject
	{
		public MPMoviePlayerController (NSUrl url)
		{
			ContentUrl = url;
		}

		public NSUrl ContentUrl { get; set; }

		public bool Playing { get; private set; }

		public void Play () => Playing = true;

		public void Stop () => Playing = false;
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
