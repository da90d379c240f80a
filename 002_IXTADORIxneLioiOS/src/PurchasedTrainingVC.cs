/*
 * Drives a screen that shows one training item's preview, title, duration and description, unlocks
 * the item through in-app purchase, and hosts an MPMoviePlayerController with custom overlay
 * controls. ViewDidLoad fills the outlets from TrainingItem and the shared Model. startLoading
 * then builds the player, spinners and controls and registers notification observers, whose
 * handlers react to purchase results, player load, state and fullscreen changes, and device
 * rotation. ViewWillDisappear tears down timers and observers and flags them as removed, so
 * ViewDidAppear can register them again. The _timer field is shared by the control auto-hide and
 * the download-progress poll, and viewMessage's hidden state decides whether loadResources checks
 * for a local file.
 */
using Foundation;
using MediaPlayer;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Api.Service;
using System;
using System.Linq;
using UIKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register ("PurchasedTrainingVC")]
	public partial class PurchasedTrainingVC : UIViewController
	{
		/// <summary>
		/// Item shown by this screen. ViewDidLoad reads it, so it has to be assigned before the
		/// view loads. refreshScreen skips filling the outlets when it is null, but the download
		/// and unlock handlers use it without a check.
		/// </summary>
		public TrainingItemVO TrainingItem;

		private Model _model;
		private UIActivityIndicatorView _activityIndicator;
		/// <summary>
		/// This field and the NSObject fields below it hold the tokens returned by
		/// NSNotificationCenter.AddObserver; ViewWillDisappear passes each non-null one to
		/// RemoveObserver.
		/// </summary>
		private NSObject _productsFetchedObserver;
		private NSObject _requestFailedObserver;
		private NSObject _transactionSucceededObserver;
		private NSObject _transactionFailedObserver;
		private NSObject _loadStateObserver;
		private NSObject _playbackFinishObserver;
		private NSObject _enterFullScreenObserver;
		private NSObject _exitFullScreenObserver;
		private NSObject _stateChangeObserver;
		private NSObject _orientationChangeObserver;

		private MPMoviePlayerController _moviePlayer;
		private UISlider _scrubber;
		private UIView _tapView;
		private UIView _controlView;
		private UIButton _bigPlayButton;
		private UIButton _playButton;
		private UIButton _fullscreenButton;
		/// <summary>
		/// One-shot timer used for two jobs: ResetControlTimer schedules HideControls on it and
		/// loadResources schedules ProgressTimer on it, so starting one replaces the reference to
		/// the other.
		/// </summary>
		private NSTimer _timer;
		/// <summary>
		/// Repeating 2-second timer, started by MovieLoaded, that runs PlaybackTimer to swap the
		/// two spinners.
		/// </summary>
		private NSTimer _playbackTimer;
		private bool _controlsVisible = false;
		private bool _isFullscreen = false;
		/// <summary>
		/// Hidden state of _tapView, captured on entering fullscreen and restored on leaving it.
		/// </summary>
		private bool _showTapView = true;
		private SpinnerView _spinnerView;
		private UIImageView _spinnerBackground;
		private String _filename;
		private bool _isVisible;
		/// <summary>
		/// Set by ViewWillDisappear. ViewDidAppear re-registers the observers only while this is
		/// true, so the first appearance after startLoading does not register them twice.
		/// </summary>
		private bool _observersRemoved;
		/// <summary>
		/// Last seen device orientation; OrientationChanged tears the screen down only when a
		/// notification reports a different value.
		/// </summary>
		UIDeviceOrientation _currentOrientation;

		[Outlet]
		UIButton btnDownload { get; set; }

		[Outlet]
		UIButton btnUnlock { get; set; }

		[Outlet]
		UIButton imgDownload { get; set; }

		[Outlet]
		UIImageView imgIcon { get; set; }

		[Outlet]
		UIImageView imgPreview { get; set; }

		[Outlet]
		UILabel lblDescription { get; set; }

		[Outlet]
		UILabel lblDownloadText { get; set; }

		[Outlet]
		UILabel lblDownloadTitle { get; set; }

		[Outlet]
		UILabel lblMessageText { get; set; }

		[Outlet]
		UILabel lblMessageTitle { get; set; }

		[Outlet]
		UILabel lblPrice { get; set; }

		[Outlet]
		UILabel lblTime { get; set; }

		[Outlet]
		UILabel lblTitle { get; set; }

		[Outlet]
		UILabel lblUnlockText { get; set; }

		[Outlet]
		UILabel lblUnlockTitle { get; set; }

		[Outlet]
		UIActivityIndicatorView priceSpinner { get; set; }

		[Outlet]
		UIView viewDownload { get; set; }

		[Outlet]
		UIView viewMessage { get; set; }

		[Outlet]
		UIView viewUnlock { get; set; }

		public PurchasedTrainingVC (IntPtr handle) : base (handle)
		{
		}

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			// Application.CurrentController is what the delayed alert timers use to get back onto
			// the main thread.
			Application.CurrentController = this;
			_model = Model.instance;

			// refreshScreen touches only outlets, the model and the Api, so it can run before the
			// player exists.
			refreshScreen ();

			// startLoading is queued on the main thread. ViewDidAppear later uses _scrubber, which
			// exists only once startLoading has run.
			this.InvokeOnMainThread (startLoading);
		}

		/// <summary>
		/// Fills the outlets from TrainingItem and from the matching exercise in the model. Before
		/// setting any image or text, it starts the license and download flow through
		/// onClickDownload.
		/// </summary>
		private void refreshScreen()
		{
			if (TrainingItem == null) {
				return;
			}

			onClickDownload (null);

			// With no cached thumbnail path, asks Api.getMediaThumb for one and reloads the item
			// through update to pick up the new path. If the path is still empty, the bundled
			// ic_mask.png is shown instead.
			if (TrainingItem.thumbpath == "")
			{
				Api.getMediaThumb (TrainingItem.id, TrainingItem.title, false);
				TrainingItem.update ();

				if (TrainingItem.thumbpath != "") {
					imgPreview.Image = UIImage.FromFile (TrainingItem.thumbpath);
				} else {
					imgPreview.Image = UIImage.FromFile ("ic_mask.png");
				}
			}
			else
			{
				imgPreview.Image = UIImage.FromFile (TrainingItem.thumbpath);
			}

			lblTitle.Text = TrainingItem.title.ToUpper();

			// duration is in seconds. Under an hour only seconds are shown, e.g. 90 gives "90s".
			// From an hour on, whole minutes and the remaining seconds are shown, e.g. 4000 gives
			// TotalMinutes 66.67, cast to 66, and Seconds 40, so "66m40s".
			var time = TimeSpan.FromMilliseconds(TrainingItem.duration * 1000.0);

			if (TrainingItem.duration < 3600) {
				lblTime.Text = String.Format ("{0:D2}s", (int)time.TotalSeconds);
			} else {
				lblTime.Text = String.Format ("{0:D2}m{1:D2}s", (int)time.TotalMinutes, time.Seconds);
			}

			// Linear search for the exercise with the same id; the first match wins and ends the
			// loop. With no match, the icon and description keep whatever the storyboard set.
			for (int i = 0; i < _model.exercises.Count; i++)
			{
				var exercise = _model.exercises [i];

				if (exercise.id == TrainingItem.id) {
					imgIcon.Image = exercise.icon;
					lblDescription.Text = exercise.description;
					break;
				}
			}
		}

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			Application.CurrentController = this;
			this._isVisible = true;

			// While the model reports encryption the scrubber stays hidden; ProgressTimeout clears
			// that flag once the scrubber has moved.
			if (_model.getEncrypt()) {
				_scrubber.Hidden = true;
			}

			// Re-registers the same ten observers that startLoading registered, but only after
			// ViewWillDisappear has removed them, so returning to the screen restores notification
			// handling without duplicate handlers.
			if (this._observersRemoved) {
				this._observersRemoved = false;
				this._productsFetchedObserver = NSNotificationCenter.DefaultCenter.AddObserver (AppSettings.IapProductsFetchedNotification, this.ProductsFetched);
				this._requestFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver (AppSettings.IapRequestFailedNotification, this.RequestFailed);
				this._transactionSucceededObserver = NSNotificationCenter.DefaultCenter.AddObserver (AppSettings.IapTransactionSucceededNotification, this.TransactionSucceeded);
				this._transactionFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver (AppSettings.IapTransactionFailedNotification, this.TransactionFailed);
				this._loadStateObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.LoadStateDidChangeNotification, this.MovieLoaded);
				this._playbackFinishObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.PlaybackDidFinishNotification, this.MovieFinished);
				this._enterFullScreenObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.WillEnterFullscreenNotification, this.GoingFullscreen);
				this._exitFullScreenObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.WillExitFullscreenNotification, this.LeavingFullscreen);
				this._stateChangeObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.PlaybackStateDidChangeNotification, this.StateChanged);
				this._orientationChangeObserver = NSNotificationCenter.DefaultCenter.AddObserver (UIDevice.OrientationDidChangeNotification, this.OrientationChanged);
			}
		}

		public override void ViewWillDisappear (bool animated) {
			base.ViewWillDisappear (animated);

			this._isVisible = false;

			// Both timers are invalidated and dropped so that neither HideControls, ProgressTimer
			// nor PlaybackTimer fires on a screen that is no longer visible.
			if (_timer != null && _timer.IsValid)
			{
				_timer.Invalidate();
				_timer = null;
			}

			if (_playbackTimer != null && _playbackTimer.IsValid)
			{
				_playbackTimer.Invalidate();
				_playbackTimer = null;
			}

			// Each view is checked for null because OrientationChanged clears the spinner
			// references before it calls this method.
			if (_moviePlayer != null)
				this._moviePlayer.Stop ();
			if (_spinnerView != null)
				this._spinnerView.Stop ();
			if (_spinnerView != null)
				this._spinnerView.RemoveFromSuperview ();
			if (_spinnerBackground != null)
				this._spinnerBackground.RemoveFromSuperview ();

			// The flag tells ViewDidAppear to register the observers again. A null token, as
			// before startLoading has run, is skipped.
			this._observersRemoved = true;

			if (_productsFetchedObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_productsFetchedObserver);

			if (_requestFailedObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_requestFailedObserver);

			if (_transactionSucceededObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_transactionSucceededObserver);

			if (_transactionFailedObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_transactionFailedObserver);

			if (_loadStateObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_loadStateObserver);

			if (_playbackFinishObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_playbackFinishObserver);

			if (_enterFullScreenObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_enterFullScreenObserver);

			if (_exitFullScreenObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_exitFullScreenObserver);

			if (_stateChangeObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_stateChangeObserver);

			if (_orientationChangeObserver != null)
				NSNotificationCenter.DefaultCenter.RemoveObserver (_orientationChangeObserver);
		}

		/// <summary>
		/// Schedules PlaybackTimer every 2 seconds, repeating until ViewWillDisappear invalidates
		/// it; each call stores a new timer in _playbackTimer.
		/// </summary>
		private void startTimer()
		{
			_playbackTimer = NSTimer.CreateScheduledTimer(
				2,
				this,
				new ObjCRuntime.Selector("PlaybackTimer"),
				null,
				true);
		}

		[Export("startLoading")]
		private void startLoading()
		{
			// The spinner view is added first so that setupVideoPlayer can bring it in front of
			// the movie view.
			this.setupSpinnerView ();

			Application.CurrentController = this;
			this._moviePlayer = new MPMoviePlayerController ();
			// The player spans the full width, and its height is 9/16 of the view's height, e.g. a
			// 640-point-tall view gives a 360-point player.
			this._moviePlayer.View.Frame = new CoreGraphics.CGRect (0, 0, this.View.Bounds.Size.Width, (this.View.Frame.Height / 16 * 9));
			this._moviePlayer.View.Hidden = false;

			// Observers are registered here for the first appearance; later appearances go through
			// ViewDidAppear.
			this._productsFetchedObserver = NSNotificationCenter.DefaultCenter.AddObserver (AppSettings.IapProductsFetchedNotification, this.ProductsFetched);
			this._requestFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver (AppSettings.IapRequestFailedNotification, this.RequestFailed);
			this._transactionSucceededObserver = NSNotificationCenter.DefaultCenter.AddObserver (AppSettings.IapTransactionSucceededNotification, this.TransactionSucceeded);
			this._transactionFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver (AppSettings.IapTransactionFailedNotification, this.TransactionFailed);
			this._loadStateObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.LoadStateDidChangeNotification, this.MovieLoaded);
			this._playbackFinishObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.PlaybackDidFinishNotification, this.MovieFinished);
			this._enterFullScreenObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.WillEnterFullscreenNotification, this.GoingFullscreen);
			this._exitFullScreenObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.WillExitFullscreenNotification, this.LeavingFullscreen);
			this._stateChangeObserver = NSNotificationCenter.DefaultCenter.AddObserver (MPMoviePlayerController.PlaybackStateDidChangeNotification, this.StateChanged);
			this._orientationChangeObserver = NSNotificationCenter.DefaultCenter.AddObserver (UIDevice.OrientationDidChangeNotification, this.OrientationChanged);

			this._moviePlayer.ScalingMode = MPMovieScalingMode.Fill;
			this._moviePlayer.ControlStyle = MPMovieControlStyle.Default;
			this._moviePlayer.View.BackgroundColor = UIColor.Black;

			// Recorded so that an orientation notification reporting the same orientation does not
			// tear the screen down.
			this._currentOrientation = UIDevice.CurrentDevice.Orientation;

			// setupVideoPlayer adds _moviePlayer.View, so the player has to be created above. The
			// indeterminate spinner is added last and so sits above the controls.
			this.setupVideoPlayer ();
			this.setupIndeterminateSpinner ();
		}

		/// <summary>
		/// Creates and starts the spinner and pins it to the left, right and bottom edges, with a
		/// height equal to the view's width. This gives a square band at the bottom of the view.
		/// </summary>
		private void setupSpinnerView()
		{
			this._spinnerView = new SpinnerView (UIImage.FromFile("spinner.png"));

			this._spinnerView.Start ();
			this.View.AddSubview (this._spinnerView);

			this._spinnerView.TranslatesAutoresizingMaskIntoConstraints = false;
			this._spinnerView.LeftAnchor.ConstraintEqualTo (this.View.LeftAnchor, 0).Active = true;
			this._spinnerView.RightAnchor.ConstraintEqualTo (this.View.RightAnchor, 0).Active = true;
			this._spinnerView.BottomAnchor.ConstraintEqualTo (this.View.BottomAnchor, 0).Active = true;
			this._spinnerView.HeightAnchor.ConstraintEqualTo (this.View.WidthAnchor, 0).Active = true;
		}

		/// <summary>
		/// Adds a hidden 90 by 90 image view centred in the view; PlaybackTimer shows it in place
		/// of _spinnerView while the player is not playing.
		/// </summary>
		private void setupIndeterminateSpinner()
		{
			var spinnerBackgroundImage = UIImage.FromFile ("spinner-width-background.png");
			this._spinnerBackground = new UIImageView (spinnerBackgroundImage);

			this._spinnerBackground.Hidden = true;
			this.View.AddSubview (this._spinnerBackground);

			this._spinnerBackground.TranslatesAutoresizingMaskIntoConstraints = false;
			this._spinnerBackground.CenterXAnchor.ConstraintEqualTo (this.View.CenterXAnchor, 0).Active = true;
			this._spinnerBackground.CenterYAnchor.ConstraintEqualTo (this.View.CenterYAnchor, 0).Active = true;
			this._spinnerBackground.WidthAnchor.ConstraintEqualTo (90).Active = true;
			this._spinnerBackground.HeightAnchor.ConstraintEqualTo (90).Active = true;
		}

		private void setupVideoPlayer()
		{
			var playImage = UIImage.FromFile ("player_play.png");
			var selectedPlayImage = UIImage.FromFile ("player_play_h.png");
			var pauseImage = UIImage.FromFile ("player_pause.png");
			var selectedPauseImage = UIImage.FromFile ("player_pause_h.png");
			var overlayPlayImage = UIImage.FromFile ("player_big_play.png");
			var fullscreenImage = UIImage.FromFile ("fullscreen_button.png");
			var nullImage = UIImage.FromFile ("null.png");
			// The track image follows the model's dark setting and is stretchable with a 10-point
			// left cap, so it can widen with the scrubber.
			var scrubberTrackImage = (_model.getDark()) ? UIImage.FromFile ("slider_track_dark.png").StretchableImage (10, 0) : UIImage.FromFile ("slider_track_light.png").StretchableImage (10, 0);

			this._tapView = new UIView ();
			this._tapView.BackgroundColor = UIColor.Clear;
			this._tapView.BackgroundColor = new UIColor (0.0f, 0.0f, 0.0f, 0.0f);
			this._tapView.Hidden = false;
			this._tapView.UserInteractionEnabled = true;

			this._controlView = new UIView ();
			this._controlView.BackgroundColor = UIColor.Clear;
			this._controlView.Hidden = false;
			this._controlView.UserInteractionEnabled = true;

			this._scrubber = new UISlider ();
			this._scrubber.MinimumTrackTintColor = UIColor.FromRGB (233, 69, 65);
			this._scrubber.MaximumTrackTintColor = UIColor.Clear;
			// Both thumb states use null.png, so the slider shows its track with the thumb image
			// replaced.
			this._scrubber.SetThumbImage (nullImage, UIControlState.Normal);
			this._scrubber.SetThumbImage (nullImage, UIControlState.Highlighted);
			this._scrubber.SetMinTrackImage (scrubberTrackImage, UIControlState.Normal);
			this._scrubber.Value = 0.0f;

			this._tapView.Hidden = false;

			this._bigPlayButton = new UIButton (UIButtonType.Custom);
			this._bigPlayButton.SetImage (overlayPlayImage, UIControlState.Normal);

			this._playButton = new UIButton (UIButtonType.Custom);
			this._playButton.SetImage (playImage, UIControlState.Normal);
			this._playButton.SetImage (selectedPlayImage, UIControlState.Highlighted);
			this._playButton.SetImage (selectedPlayImage, UIControlState.Selected);
			// UIControlState.Normal is zero, so Normal | Selected is just Selected, and this call
			// replaces the selectedPlayImage set two lines up. A selected button therefore shows
			// the pause image, and a highlighted selected one shows the highlighted pause image.
			this._playButton.SetImage (pauseImage, UIControlState.Normal | UIControlState.Selected);
			this._playButton.SetImage (selectedPauseImage, UIControlState.Highlighted | UIControlState.Selected);

			this._fullscreenButton = new UIButton (UIButtonType.Custom);
			this._fullscreenButton.SetBackgroundImage (fullscreenImage, UIControlState.Normal);

			// Subviews stack in the order added. The movie view is at the bottom, the spinner is
			// raised above it, and the controls added next lie above both, with the buttons above
			// the tap view.
			this.View.AddSubview (this._moviePlayer.View);
			this.View.BringSubviewToFront (this._spinnerView);
			this.View.BackgroundColor = UIColor.Clear;

			this.View.Add (this._scrubber);
			this.View.Add (_tapView);
			this.View.Add (_controlView);
			this.View.Add (_bigPlayButton);
			this.View.Add (_playButton);
			this.View.Add (_fullscreenButton);

			// Button and slider handlers are wired here; the tap recognizer on _tapView toggles
			// the controls through OnTap.
			this._fullscreenButton.TouchUpInside += new EventHandler (this.fullscreenClick);
			this._playButton.TouchUpInside += new EventHandler (playPauseClick);
			this._bigPlayButton.TouchUpInside += new EventHandler (playPauseClick);
			this._scrubber.TouchUpInside += new EventHandler (scrubberFinished);
			this._scrubber.TouchUpOutside += new EventHandler (scrubberFinished);
			this._tapView.AddGestureRecognizer (new UITapGestureRecognizer (this.OnTap));
		}

		/// <summary>
		/// Restarts the 2-second one-shot auto-hide. Any pending _timer is invalidated first, so
		/// only the newest schedule fires HideControls, the selector exported by Timeout.
		/// </summary>
		private void ResetControlTimer ()
		{
			if (this._timer != null) {
				this._timer.Invalidate ();
			}

			this._timer = NSTimer.CreateScheduledTimer (2, this, new ObjCRuntime.Selector ("HideControls"), null, false);
		}

		[Export("PlaybackTimer")]
		private void PlaybackTimer() {
			// Acts only while at least one spinner is visible and neither reference is null. Once
			// both are hidden, or OrientationChanged has cleared them, each tick does nothing.
			if ((this._spinnerBackground != null) && (this._spinnerView != null) && ((this._spinnerBackground.Hidden == false) || (this._spinnerView.Hidden == false))) {
				// While playing, the bottom _spinnerView is shown and the centred background is
				// hidden; in any other state it is the other way round.
				if (this._moviePlayer.PlaybackState == MPMoviePlaybackState.Playing) {
					this._spinnerBackground.Hidden = true;
					this._spinnerView.Hidden = false;
				} else {
					this._spinnerBackground.Hidden = false;
					this._spinnerView.Hidden = true;
				}
			}
		}

		/// <summary>
		/// Every load-state change starts another repeating playback timer.
		/// </summary>
		private void MovieLoaded(NSNotification notification)
		{
			this.startTimer ();
		}

		/// <summary>
		/// Hides the big play button and the tap view together; exported under the selector
		/// TapViewAnimationFinished.
		/// </summary>
		[Export("TapViewAnimationFinished")]
		private void AnimationFinished()
		{
			this._bigPlayButton.Hidden = true;
			this._tapView.Hidden = true;
		}

		/// <summary>
		/// Keeps the play button's Selected flag in step with the player. It is selected, showing
		/// the pause image, only while playing, and the big play overlay is hidden then too. Every
		/// other listed state returns the button to the play image.
		/// </summary>
		private void StateChanged(NSNotification notification)
		{
			switch (this._moviePlayer.PlaybackState)
			{
				case MPMoviePlaybackState.Playing:
					this._bigPlayButton.Hidden = true;
					this._playButton.Selected = true;
					break;

				case MPMoviePlaybackState.Interrupted:
				case MPMoviePlaybackState.Paused:
				case MPMoviePlaybackState.SeekingBackward:
				case MPMoviePlaybackState.SeekingForward:
				case MPMoviePlaybackState.Stopped:
					this._playButton.Selected = false;
					break;
			}
		}

		/// <summary>
		/// At the end of playback the controls are shown, the button shows play again and the big
		/// play overlay returns.
		/// </summary>
		private void MovieFinished(NSNotification notification)
		{
			this.ShowControls ();

			this._playButton.Selected = false;
			this._bigPlayButton.Hidden = false;
		}

		/// <summary>
		/// Remembers whether the tap view was hidden so that LeavingFullscreen can restore exactly
		/// that state.
		/// </summary>
		private void GoingFullscreen(NSNotification notification)
		{
			this._isFullscreen = true;
			this._showTapView = this._tapView.Hidden;
		}

		private void LeavingFullscreen(NSNotification notification)
		{
			this._isFullscreen = false;
			this._tapView.Hidden = this._showTapView;
		}

		/// <summary>
		/// Exported as HandleTap:. A tap hides the controls when they are showing and shows them
		/// otherwise.
		/// </summary>
		[Export("HandleTap:")]
		public void OnTap(UIGestureRecognizer sender)
		{
			if (this._controlsVisible)
			{
				this.Timeout ();
			}
			else
			{
				this.ShowControls ();
			}
		}

		/// <summary>
		/// Shows the overlay controls with a 0.3-second animation and then restarts the auto-hide
		/// timer, so the controls hide 2 seconds after the last show.
		/// </summary>
		private void ShowControls()
		{
			this._controlsVisible = true;
			this._controlView.Hidden = false;

			// Alpha is set to zero before BeginAnimations, so the later assignments to 1 animate
			// as a fade-in.
			this._scrubber.Alpha = 0.0f;
			this._playButton.Alpha = 0.0f;
			this._fullscreenButton.Alpha = 0.0f;

			UIView.BeginAnimations ("ShowControlsAnimation");
			UIView.SetAnimationDuration (0.3f);

			// The scrubber moves to y 0, and the two buttons are placed 56 points above the bottom
			// of _controlView; x, width and height are kept.
			this._scrubber.Frame = new CoreGraphics.CGRect (_scrubber.Frame.X, 0, _scrubber.Frame.Width, _scrubber.Frame.Height);
			this._playButton.Frame = new CoreGraphics.CGRect (_playButton.Frame.X, this._controlView.Frame.Height - 56, _playButton.Frame.Width, _playButton.Frame.Height);
			this._fullscreenButton.Frame = new CoreGraphics.CGRect (_fullscreenButton.Frame.X, this._controlView.Frame.Height - 56, _fullscreenButton.Frame.Width, _fullscreenButton.Frame.Height);

			this._scrubber.Alpha = 1.0f;
			this._playButton.Alpha = 1.0f;
			this._fullscreenButton.Alpha = 1.0f;

			UIView.SetAnimationDidStopSelector (new ObjCRuntime.Selector ("ShowControlsAnimationFinished"));
			UIView.SetAnimationDelegate (this);
			UIView.CommitAnimations ();

			// Called after CommitAnimations, so the 2-second countdown starts as the fade begins.
			this.ResetControlTimer ();
		}

		/// <summary>
		/// Stop selector for the show animation; leaves the control view and scrubber unhidden.
		/// </summary>
		[Export("ShowControlsAnimationFinished")]
		private void ShowControlsAnimationFinished()
		{
			this._controlView.Hidden = false;
			this._scrubber.Hidden = false;
		}

		/// <summary>
		/// Hides the controls; exported as HideControls so the auto-hide timer can call it.
		/// </summary>
		[Export("HideControls")]
		private void Timeout()
		{
			this._controlsVisible = false;

			// Outside fullscreen the control view fades over 0.1 seconds and is hidden when the
			// animation stops. In fullscreen it is hidden at once, without animation.
			var fadeOut = !this._moviePlayer.Fullscreen;

			if (fadeOut)
			{
				UIView.BeginAnimations ("AlphaHideControlsAnimation");
				UIView.SetAnimationDuration (0.1f);

				this._controlView.Alpha = 0.0f;

				UIView.SetAnimationDidStopSelector (new ObjCRuntime.Selector ("HideControlsAnimationFinished"));
				UIView.SetAnimationDelegate (this);
				UIView.CommitAnimations ();
			}
			else
			{
				this._controlView.Hidden = true;
			}
		}

		[Export("HideControlsAnimationFinished")]
		private void HideControlsAnimationFinished()
		{
			this._controlView.Hidden = true;
			// Alpha is put back to 1 after hiding, so the next ShowControls starts from a fully
			// opaque control view.
			this._controlView.Alpha = 1.0f;
		}

		/// <summary>
		/// Product information arrived through a notification. unlockProduct runs here with its
		/// result code ignored, unlike in the callback in onClickUnlock.
		/// </summary>
		private void ProductsFetched(NSNotification notification)
		{
			unlockProduct();
		}

		/// <summary>
		/// The purchase request failed: closes the HUD and clears btnUnlock.Selected, which lets
		/// the guard in onClickUnlock accept a new tap.
		/// </summary>
		private void RequestFailed(NSNotification notification)
		{
			Hud.HideHud();
			btnUnlock.Selected = false;
			priceSpinner.Hidden = true;
		}

		/// <summary>
		/// Shows a waiting message with an activity indicator inside viewMessage, calls
		/// Api.pegarLicenca for the item, then runs loadResources. It is the storyboard action and
		/// is also called with null from refreshScreen and TransactionSucceeded; sender is not
		/// read.
		/// </summary>
		[Action("onClickDownload:")]
		private void onClickDownload(NSObject sender)
		{
			lblMessageTitle.Text = "MENSAGEM";
			lblMessageText.Text = "AGUARDE UM MOMENTO...";

			// An indicator left from an earlier call is removed first, so repeated calls leave
			// only one.
			if (_activityIndicator != null)
			{
				_activityIndicator.RemoveFromSuperview();
				_activityIndicator = null;
			}

			// Initial frame origin: x is half of the screen width minus 160, and y is 25 above the
			// middle of viewMessage. For example, a 375-point screen gives x 107.5. The centre
			// constraints added below then position the indicator.
			var mWidth = (UIScreen.MainScreen.Bounds.Width - 160) / 2;
			var bInit = new CoreGraphics.CGPoint(mWidth, (viewMessage.Frame.Height / 2) - 25);

			Api.pegarLicenca(TrainingItem.id, TrainingItem.title, false);

			_activityIndicator = new UIActivityIndicatorView(UIActivityIndicatorViewStyle.Gray);
			_activityIndicator.Frame = new CoreGraphics.CGRect(bInit.X, bInit.Y, 50, 50);
			_activityIndicator.Layer.BackgroundColor = UIColor.Black.CGColor;
			_activityIndicator.Layer.CornerRadius = 4;
			viewMessage.AddSubview(_activityIndicator);

			_activityIndicator.TranslatesAutoresizingMaskIntoConstraints = false;
			_activityIndicator.CenterXAnchor.ConstraintEqualTo(viewMessage.CenterXAnchor, 0).Active = true;
			_activityIndicator.CenterYAnchor.ConstraintEqualTo(viewMessage.CenterYAnchor, 0).Active = true;

			viewMessage.Hidden = false;
			_activityIndicator.Hidden = false;
			_activityIndicator.StartAnimating();

			// viewMessage was made visible above, so this call skips the local-file check in
			// loadResources and only resizes the scrubber.
			loadResources();
		}

		[Action("onClickUnlock:")]
		private async void onClickUnlock(NSObject sender)
		{
			// An item that is already unlocked needs no purchase; hiding viewMessage lets
			// loadResources look for the local file.
			if (!TrainingItem.lock_)
			{
				viewMessage.Hidden = true;
				viewDownload.Hidden = true;
				loadResources();
				return;
			}

			// Reachability of the purchase-check URL is tested before any store call. When it is
			// unreachable, an alert is shown and nothing else changes.
			if (!Reachability.IsHostReachable(AppSettings.iapCheckUrl))
			{
				var alert = UIAlertController.Create("Aviso", "Verifique se está conectado a Internet e tente novamente mais tarde", UIAlertControllerStyle.Alert);
				var cancelAction = UIAlertAction.Create("OK", UIAlertActionStyle.Destructive, (obj) => { });

				alert.AddAction(cancelAction);
				PresentViewController(alert, true, null);
				return;
			}

			var id = TrainingItem.id;
			var product = TrainingItem.product_id;
			var price = TrainingItem.price;
			var currency = TrainingItem.currency;

			// A price of "0" skips the store fetch and calls unlockProduct directly. For priced
			// items the currency symbol becomes a prefix, e.g. currency "R$" and price "9" give
			// "BR9".
			if (price != "0")
			{
				if (currency == "R$")
				{
					price = "BR" + price;
				}
				else if (currency == "$")
				{
					price = "US" + price;
				}

				// btnUnlock.Selected acts as an in-progress flag: a second tap during a fetch does
				// nothing. RequestFailed, TransactionFailed or a zero result code clear it.
				if (!btnUnlock.Selected)
				{
					Hud.ShowHud();
					btnUnlock.Selected = true;
					priceSpinner.Hidden = false;
					priceSpinner.StartAnimating();
					lblPrice.BackgroundColor = UIColor.White;
					// The work done in the fetch callback is marshalled onto the main thread with
					// InvokeOnMainThread before any view is touched.
					var t = Model.instance.GetIapHelper(TrainingItem.id).FetchProductInformation((result) => {
						InvokeOnMainThread(()=>{
							// The result code picks the outcome. Zero resets the button and
							// spinner. The four handled non-zero codes fill viewMessage and raise
							// an alert. Any other non-zero code just shows viewMessage with its
							// current text.
							int StateResult = this.unlockProduct();

							if (StateResult != 0) {
								viewMessage.Hidden = false;

								switch (StateResult) {
									case -3	: //Not Connected
										{
											lblMessageTitle.Text = "FALHA AO CONECTAR!";
											lblMessageText.Text = "Não localizamos sua conexão com a Internet, favor checar sua rede sem fio e/ou ligação de dados e tentar novamente";

											// System.Threading.Timer fires once after 750 ms on a
											// thread-pool thread, so the alert is shown on the
											// main thread through Application.CurrentController;
											// Timeout.Infinite disables repeats.
											new System.Threading.Timer((Object state) =>
												{
													AlertMessage alert = new AlertMessage()
													{ 	Caption = "FALHA DE COMPRA!",
														Message = "Não localizamos sua conexão com a Internet, favor checar sua rede sem fio e/ou ligação de dados e tentar novamente" };

													Application.CurrentController.InvokeOnMainThread(() => alert.Show());
												}, null, 750, System.Threading.Timeout.Infinite);

											break;
										}
									case -2	: //Not Fetch
										{
											lblMessageTitle.Text = "FALHA DE COMPRA!";
											lblMessageText.Text = "Não foi possível obter o background de compra, favor aguardar alguns segundos e tentar novamente";

											new System.Threading.Timer((Object state) =>
												{
													AlertMessage alert = new AlertMessage()
													{ 	Caption = "FALHA DE COMPRA!",
														Message = "Não foi possível obter o background de compra, favor aguardar alguns segundos e tentar novamente" };

													Application.CurrentController.InvokeOnMainThread(() => alert.Show());
												}, null, 750, System.Threading.Timeout.Infinite);

											break;
										}
									case -1	: //Can not Make Payments
										{
											lblMessageTitle.Text = "FALHA DE COMPRA!";
											lblMessageText.Text = "O processo de compra não está montaddo, favor aguardar alguns segundos e tentar novamente";

											new System.Threading.Timer((Object state) =>
												{
													AlertMessage alert = new AlertMessage()
													{ 	Caption = "FALHA DE COMPRA!",
														Message = "O processo de compra não está montaddo, favor aguardar alguns segundos e tentar novamente" };

													Application.CurrentController.InvokeOnMainThread(() => alert.Show());
												}, null, 750, System.Threading.Timeout.Infinite);

											break;
										}
									case 1	: //New
										{
											lblMessageTitle.Text = "NOVIDADE NO IXNELIO";
											lblMessageText.Text = String.Format("O treino {0} é uma novidade do IxneLio e está tendo até 25% de desconto, só nos primeiros 7 dias após sua publicação", TrainingItem.title);

											new System.Threading.Timer((Object state) =>
												{
													AlertMessage alert = new AlertMessage()
													{ 	Caption = "NOVIDADE NO IXNELIO",
														Message = String.Format("O treino {0} é uma novidade do IxneLio e está tendo até 25% de desconto, só nos primeiros 7 dias após sua publicação", TrainingItem.title) };

													Application.CurrentController.InvokeOnMainThread(() => alert.Show());
												}, null, 750, System.Threading.Timeout.Infinite);

											break;
										}
								}
							}
							else {
								btnUnlock.Selected = false;
								priceSpinner.Hidden = true;
							};
						});
					});
				}
			}
			else
			{
				unlockProduct ();
			}
		}

		private void TransactionSucceeded(NSNotification notification)
		{
			// The item's message is cleared, it is marked unlocked and saved with update before
			// the UI changes, so a later onClickUnlock takes the unlocked path.
			TrainingItem.message = "";
			TrainingItem.lock_ = false;
			TrainingItem.update();
			Application.TrainingPurchased = true;

			viewMessage.Hidden = false;
			viewUnlock.Hidden = true;

			Hud.HideHud();

			lblMessageTitle.Text = "COMPRA EFETUADA";
			lblMessageText.Text = "PARABÉNS! O treino foi comprado e liberado";

			// Same delayed-alert pattern as in onClickUnlock: the message view is updated at once
			// and the alert follows 750 ms later.
			new System.Threading.Timer((Object state) =>
			{
				AlertMessage alert = new AlertMessage()
				{ 	Caption = "COMPRA EFETUADA",
					Message = "PARABÉNS! O treino foi comprado e liberado" };

				Application.CurrentController.InvokeOnMainThread(() => alert.Show());
			}, null, 750, System.Threading.Timeout.Infinite);

			// Restarts the license and download flow now that the item is unlocked.
			onClickDownload (null);
		}

		/// <summary>
		/// Same reset as RequestFailed, so a failed transaction leaves the unlock button usable.
		/// </summary>
		private void TransactionFailed(NSNotification notification)
		{
			Hud.HideHud();
			btnUnlock.Selected = false;
			priceSpinner.Hidden = true;
		}

		/// <summary>
		/// Run by the 1-second one-shot timer from loadResources. Calling loadResources again
		/// schedules the next tick while the download continues, so polling ends once
		/// isDownloadingWithID is false or viewMessage is shown.
		/// </summary>
		[Export("ProgressTimer")]
		private void ProgressTimeout() {
			this.loadResources ();

			// Once the scrubber has moved past 0, the model's encrypt flag is cleared;
			// ViewDidAppear hides the scrubber only while that flag is set.
			if (this._scrubber.Value > 0.0f && this._model.getEncrypt()) {
				this._model.setEncrypt (false);
			}
		}

		private void loadResources()
		{
			if (this._moviePlayer != null && this._scrubber != null) {
				// The scrubber width is the player width, minus a margin of 16 in fullscreen or 8
				// otherwise, minus 56. For example, a 320-point player outside fullscreen gives
				// 256. The frame changes only when x plus that width stays above 0.
				var scrubberWidth = (this._moviePlayer.View.Frame.Width - (this._isFullscreen ? 16 : 8)) - 56;
				if (this._scrubber.Frame.X + scrubberWidth > 0)
					this._scrubber.Frame = new CoreGraphics.CGRect (this._scrubber.Frame.X, this._scrubber.Frame.Y, 0 + scrubberWidth, this._scrubber.Frame.Height);
			}

			// The local-file check and the download polling run only while viewMessage is hidden.
			// onClickDownload shows it before calling here, so this path is reached from
			// onClickUnlock's unlocked branch and from ProgressTimer ticks.
			if (viewMessage.Hidden) {

				// The file name is the id, the screen width and the extension, e.g. id 12, width
				// 768 and extension mp4 give "12-768.mp4".
				var selectFile = String.Format ("{0}-{1}.{2}", TrainingItem.id, Tablet.WidthScreen, TrainingItem.extension);
				if (File.ExistImage(selectFile)) {

					viewMessage.Hidden = false;
					viewDownload.Hidden = true;

					// Same thumbnail fallback as in refreshScreen, but TrainingItem.update is not
					// called after Api.getMediaThumb, so thumbpath is re-read from the object as
					// it stands.
					if (TrainingItem.thumbpath == "")
					{
						Api.getMediaThumb(TrainingItem.id, TrainingItem.title, false);
						if (TrainingItem.thumbpath != "")
						{
							imgDownload.SetImage(UIImage.FromFile(TrainingItem.thumbpath), UIControlState.Normal);
							imgPreview.Image = UIImage.FromFile(TrainingItem.thumbpath);
							imgIcon.Image = UIImage.FromFile(TrainingItem.thumbpath);
						}
						else
						{
							imgDownload.SetImage(UIImage.FromFile("ic_mask.png"), UIControlState.Normal);
							imgPreview.Image = UIImage.FromFile("ic_mask.png");
							imgIcon.Image = UIImage.FromFile("ic_mask.png");
						}
					}
					else
					{
						imgDownload.SetImage(UIImage.FromFile(TrainingItem.thumbpath), UIControlState.Normal);
						imgPreview.Image = UIImage.FromFile(TrainingItem.thumbpath);
						imgIcon.Image = UIImage.FromFile(TrainingItem.thumbpath);
					}
				}

				// While the model reports this item as downloading, ProgressTimer runs again in 1
				// second; the timer is one-shot, and ProgressTimeout re-arms it.
				if (_model.isDownloadingWithID(TrainingItem.id)) {
					_timer = NSTimer.CreateScheduledTimer(1, this, new ObjCRuntime.Selector("ProgressTimer"), null, false);
				}
			}
		}

		#region -  Metodos Posicionamento de View

		/// <summary>
		/// Reacts to a real orientation change by stopping playback, removing every subview and
		/// running ViewWillDisappear, then disposing this controller and calling
		/// DisposeCustomerView. Notifications that repeat the current orientation are ignored.
		/// </summary>
		void OrientationChanged(NSNotification notification)
		{
			UIDevice device = (UIDevice)notification.Object;
			UIDeviceOrientation orientation = device.Orientation;

			if (this._currentOrientation != orientation)
			{
				this._currentOrientation = device.Orientation;

				// The spinner references are cleared before ViewWillDisappear runs, so its null
				// checks skip them and PlaybackTimer stops acting.
				this._spinnerView = null;
				this._spinnerBackground = null;
				if (this._moviePlayer != null)
					this._moviePlayer.Stop();

				// The subview list is copied before the loop, so each removal works on a fixed
				// snapshot.
				this.View.Subviews.ToList().ForEach(item => item.RemoveFromSuperview());

				// Invalidates the timers, removes all observers and sets _observersRemoved.
				this.ViewWillDisappear(false);
				this.Dispose();
				this.DisposeCustomerView();
			}
		}

		#endregion

		/// <summary>
		/// Disposes each designer outlet that is still set and nulls its property, so a second call
		/// finds nothing left to release.
		/// </summary>
		void ReleaseDesignerOutlets ()
		{
			if (btnDownload != null) {
				btnDownload.Dispose ();
				btnDownload = null;
			}

			if (btnUnlock != null) {
				btnUnlock.Dispose ();
				btnUnlock = null;
			}

			if (imgDownload != null) {
				imgDownload.Dispose ();
				imgDownload = null;
			}

			if (imgIcon != null) {
				imgIcon.Dispose ();
				imgIcon = null;
			}

			if (imgPreview != null) {
				imgPreview.Dispose ();
				imgPreview = null;
			}

			if (lblDescription != null) {
				lblDescription.Dispose ();
				lblDescription = null;
			}

			if (lblDownloadText != null) {
				lblDownloadText.Dispose ();
				lblDownloadText = null;
			}

			if (lblDownloadTitle != null) {
				lblDownloadTitle.Dispose ();
				lblDownloadTitle = null;
			}

			if (lblMessageText != null) {
				lblMessageText.Dispose ();
				lblMessageText = null;
			}

			if (lblMessageTitle != null) {
				lblMessageTitle.Dispose ();
				lblMessageTitle = null;
			}

			if (lblPrice != null) {
				lblPrice.Dispose ();
				lblPrice = null;
			}

			if (lblTime != null) {
				lblTime.Dispose ();
				lblTime = null;
			}

			if (lblTitle != null) {
				lblTitle.Dispose ();
				lblTitle = null;
			}

			if (lblUnlockText != null) {
				lblUnlockText.Dispose ();
				lblUnlockText = null;
			}

			if (lblUnlockTitle != null) {
				lblUnlockTitle.Dispose ();
				lblUnlockTitle = null;
			}

			if (priceSpinner != null) {
				priceSpinner.Dispose ();
				priceSpinner = null;
			}

			if (viewDownload != null) {
				viewDownload.Dispose ();
				viewDownload = null;
			}

			if (viewMessage != null) {
				viewMessage.Dispose ();
				viewMessage = null;
			}

			if (viewUnlock != null) {
				viewUnlock.Dispose ();
				viewUnlock = null;
			}
		}
	}

}
