/*
 * A view controller, created from a storyboard, whose onClickStory, onClickNews and onClickTwitter
 * actions each push another controller from the same storyboard onto the enclosing navigation
 * controller. Each target controller is looked up by its storyboard identifier. It also declares
 * the state for a custom movie player built on MediaPlayer's MPMoviePlayerController: a scrubber,
 * tap and control views, play and fullscreen buttons, two timers, notification-observer tokens and
 * flags for control visibility, orientation and fullscreen mode. Several handlers are exported to
 * Objective-C under selector names, so native callers such as timers, gesture recognizers or
 * animation callbacks can reach them.
 */
using System;

using Foundation;
using UIKit;
using IXTADOR.IxneLio.iOS.MobileServices;
using AVFoundation;
using Masonry;

namespace IXTADOR.IxneLio.iOS
{
	/// <summary>
	/// Register exposes the class to the Objective-C runtime as "AboutMeVC", so a storyboard can
	/// name it as the custom class of a scene.
	/// </summary>
	[Register ("AboutMeVC")]
	public class AboutMeVC : UIViewController
	{
		private Model _model;

		/// <summary>
		/// Outlet properties are filled in from the storyboard's connections when the view loads,
		/// so they hold null before then.
		/// </summary>
		[Outlet]
		private UIButton btnNews
		{
			set;
			get; 
		}

		[Outlet]
		private UIButton btnSponsor
		{
			set;
			get; 
		}

		[Outlet]
		private UIButton btnStory
		{
			set;
			get; 
		}

		[Outlet]
		private UIButton btnTwitter
		{
			set;
			get; 
		}

		#region Observer members

		// notification observers
		private NSObject _loadStateObserver;
		private NSObject _playbackFinishObserver;
		private NSObject _enterFullScreenObserver;
		private NSObject _exitFullScreenObserver;
		private NSObject _stateChangeObserver;
		private NSObject _orientationChangeObserver;

		#endregion

		#region fields used for the custom player

		// movie player
		private MediaPlayer.MPMoviePlayerController _moviePlayer;
		private UISlider _scrubber;

		// views
		private UIView _tapView;
		private UIView _controlView;
		private UIButton _bigPlayButton, _playButton, _fullscreenButton;

		// timers
		private NSTimer _timer;
		private NSTimer _playbackTimer;

		// is the controls visible
		private bool _controlsVisible;

		// misc gui settings
		private UIDeviceOrientation _currentOrientation;
		private bool _isFullscreen;
		private bool _showTapView;
		private bool _hasVideo;

		#endregion

		/// <summary>
		/// The runtime calls this constructor when it wraps a native instance, for example one the
		/// storyboard creates; base(handle) binds this object to that native controller.
		/// </summary>
		public AboutMeVC (IntPtr handle) : base (handle)
		{
		}

		#region UIViewController Methods

		public override void ViewDidLoad ()
		{
		}

		public override void ViewDidAppear (bool animated)
		{
		}

		public override void ViewWillDisappear (bool animated)
		{
		}

		#endregion

		#region Playback Methods

		private void ResetControlTimer ()
		{
		}

		/// <summary>
		/// The selector has no trailing colon, so a native caller such as an NSTimer invokes it
		/// with no arguments.
		/// </summary>
		[Export("PlaybackTimer")]
		private void PlaybackTimer ()
		{
		}

		private void MovieLoaded (NSNotification notification)
		{
		}

		/// <summary>
		/// The exported selector differs from the C# method name, so native callers must use
		/// "TapViewAnimationFinished", not AnimationFinished.
		/// </summary>
		[Export("TapViewAnimationFinished")]
		private void AnimationFinished ()
		{
		}

		private void StateChanged (NSNotification notification)
		{
		}

		private void MovieFinished (NSNotification notification)
		{
		}

		private void GoingFullscreen (NSNotification notification)
		{
		}

		private void LeavingFullscreen (NSNotification notification)
		{
		}

		#endregion

		#region Fade Controls Methods

		/// <summary>
		/// The colon in "HandleTap:" means the selector takes one argument, the gesture recognizer
		/// that fired.
		/// </summary>
		[Export ("HandleTap:")]
		public void OnTap (UIGestureRecognizer sender)
		{
		}

		private void ShowControls ()
		{
		}

		[Export ("ShowControlsAnimationFinished")]
		private void ShowControlsAnimationFinished ()
		{
		}

		/// <summary>
		/// Native callers reach Timeout only by the selector "HideControls"; renaming the method
		/// leaves that name unchanged, but changing the string breaks them.
		/// </summary>
		[Export("HideControls")]
		private void Timeout ()
		{
		}

		[Export ("HideControlsAnimationFinished")]
		private void HideControlsAnimationFinished ()
		{
		}

		#endregion

		[Action("onClickStory:")]
		private void onClickStory(NSObject sender)
		{
			// The storyboard must contain a scene with the identifier "VideoVC", or
			// InstantiateViewController throws. NavigationController is null unless this
			// controller sits in a navigation stack.
			NavigationController.PushViewController(Storyboard.InstantiateViewController("VideoVC"), true);
		}

		[Action("onClickNews:")]
		private void onClickNews(NSObject sender)
		{
			// Same pattern as the story action, using the "NewsVC" scene; the push is animated.
			NavigationController.PushViewController(Storyboard.InstantiateViewController("NewsVC"), true);
		}

		[Action("onClickTwitter:")]
		private void onClickTwitter(NSObject sender)
		{
			// Pushes the "TwitterVC" scene; as with the other actions, both the identifier and an
			// enclosing navigation controller are required.
			NavigationController.PushViewController(Storyboard.InstantiateViewController("TwitterVC"), true);
		}

		[Action("onClickSponsor:")]
		private void onClickSponsor(NSObject sender)
		{
		}

		#region Private Methods

		private void LoadResources()
		{
		}

		private void OrientationChanged(NSNotification notification)
		{
		}

		private void OnBigPlayButtonTouched(object sender, EventArgs e)
		{
		}

		private void OnPlayButtonTouched(object sender, EventArgs e)
		{
		}

		private void OnFullscreenButtonTouched(object sender, EventArgs e)
		{
		}

		private void OnScrubberValueChanged(object sender, EventArgs e)
		{
		}

		private void OnScrubberTouchDown(object sender, EventArgs e)
		{
		}


		private void OnScrubberTouchUpInside(object sender, EventArgs e)
		{
		}


		private void OnScrubberTouchUpOutside(object sender, EventArgs e)
		{
		}

		private void OnControlViewTouched(object sender, EventArgs e)
		{
		}



		private void ReleaseDesignerOutlets()
		{
		}

		#endregion
	}
}
