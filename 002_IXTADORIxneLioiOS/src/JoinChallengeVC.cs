/*
 * Drives a join-challenge screen where the single button's current title decides the next step.
 * loadResources fills the labels from translations, titles the button "Join" and routes its
 * touches to onClickJoin, which segues, loads a video or processes a purchase code for each title
 * it knows. ViewDidAppear may speak an intro text once, gated by flags kept on the shared Model. A
 * one-second repeating timer calls HideControls, and a set of movie-player notification handlers
 * toggle the controls and fullscreen flags and request a relayout. MovieFinished tears down the
 * observers and both timers together.
 */
using System;
using CoreGraphics;
using Foundation;
using UIKit;
using MediaPlayer;
using static IXTADOR.IxneLio.Shared.HelperMethods;
using Google.Analytics;
using IXTADOR.IxneLio.Shared.Business.CustomApi;
using IXTADOR.IxneLio.Shared.Chess.GameLogic;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared;
using static IXTADOR.IxneLio.Shared.Constants;
using AVFoundation;

namespace IXTADOR.IxneLio.iOS
{
    [Register("JoinChallengeVC")]
    public partial class JoinChallengeVC : UIViewController
    {
        /// <summary>
        /// The shared Model.Instance, assigned in loadResources; flags such as join_popup_shown and
        /// challenge_id live there, so they outlast this controller.
        /// </summary>
        Model _model;
        NSObject _loadStateObserver;
        NSObject _playbackFinishObserver;
        NSObject _enterFullScreenObserver;
        NSObject _exitFullScreenObserver;
        NSObject _stateChangeObserver;
        NSObject _orientationChangeObserver;
        MPMoviePlayerController _moviePlayer;
        UISlider _scrubber;
        UIView _tapView, _controlView;
        UIButton _bigPlayButton, _playButton, _fullscreenButton;
        NSTimer _timer, _playbackTimer;
        UIDeviceOrientation _currentOrientation;
        /// <summary>
        /// Becomes true only when the show animation completes and false when the hide animation
        /// runs; OnTap and Timeout both branch on it.
        /// </summary>
        bool _controlsVisible;
        bool _isFullscreen;
        bool _showTapView;
        bool _hasVideo;
        float titleTextHeight;
        nfloat videoPositionY;
        nfloat videoHeight;
        nfloat videoWidth;

        /// <summary>
        /// Used when the storyboard instantiates the class registered as JoinChallengeVC from its
        /// native handle.
        /// </summary>
        public JoinChallengeVC(IntPtr handle) : base(handle) { }

        public override void ViewDidLoad()
        {
            base.ViewDidLoad();
            // Sets _model, which ViewDidAppear and onClickJoin read later, and wires the Join
            // button before the hide timer starts.
            loadResources();

            // Repeats every second and calls the exported HideControls selector by name, so
            // renaming that Export string silently breaks the timer.
            _timer = NSTimer.CreateScheduledTimer(1, this, new ObjCRuntime.Selector("HideControls"), null, true);
        }

        /// <summary>
        /// Pushes the repeating timer's next fire one second into the future, so a tap or playback
        /// change gives the controls a full second before HideControls runs; it does nothing once
        /// MovieFinished has nulled the timer.
        /// </summary>
        void ResetControlTimer()
        {
            if (_timer != null)
                _timer.FireDate = NSDate.FromTimeIntervalSinceNow(1);
        }

        /// <summary>
        /// Pauses the movie.
        /// </summary>
        [Export("PlaybackTimer")]
        void PlaybackTimer()
        {
            if (_moviePlayer != null)
                _moviePlayer.Pause();
        }

        /// <summary>
        /// Handles the first load notification only: the observer is disposed and the field
        /// cleared, so later load-state changes are not handled here.
        /// </summary>
        void MovieLoaded(NSNotification notification)
        {
            _loadStateObserver.Dispose();
            _loadStateObserver = null;
        }

        [Export("TapViewAnimationFinished")]
        void AnimationFinished()
        {
            // Hidden is set before Alpha returns to 1, so the faded value does not carry over to
            // the next time the view is shown.
            _tapView.Hidden = true;
            _tapView.Alpha = 1.0f;
        }

        void StateChanged(NSNotification notification)
        {
            // show manual play button UI when the movie is paused or stopped
            var showBigPlayButton = _moviePlayer.PlaybackState == MPMoviePlaybackState.Paused ||
                _moviePlayer.PlaybackState == MPMoviePlaybackState.Stopped;

            // Any playback state change delays the next hide tick and queues a relayout.
            ResetControlTimer();
            View.SetNeedsLayout();
        }

        void MovieFinished(NSNotification notification)
        {
            var reason = (NSNumber)notification.UserInfo.ObjectForKey(MPMoviePlayerController.PlaybackDidFinishReasonUserInfoKey);

            // Each of the five fields is dereferenced without a null check, so all must be set
            // when the finish notification arrives; each is disposed and then nulled.
            _stateChangeObserver.Dispose();
            _stateChangeObserver = null;

            _orientationChangeObserver.Dispose();
            _orientationChangeObserver = null;

            _playbackFinishObserver.Dispose();
            _playbackFinishObserver = null;

            // Invalidating stops the HideControls ticks, and the null field turns later
            // ResetControlTimer calls into no-ops.
            _timer.Invalidate();
            _timer.Dispose();
            _timer = null;

            _playbackTimer.Invalidate();
            _playbackTimer.Dispose();
            _playbackTimer = null;

            // The finish reason is read again here, and an alert is shown only for a playback error.
            var error = (NSNumber)notification.UserInfo.ObjectForKey(MPMoviePlayerController.PlaybackDidFinishReasonUserInfoKey);
            if (error != null && error.Int32Value == (int)MPMovieFinishReason.PlaybackError)
            {
                // NSNumber.Description renders the finish reason as its number text, which becomes
                // the alert message.
                new UIAlertView("Error", error.Description, null, "OK", null).Show();
            }
        }

        void GoingFullscreen(NSNotification notification)
        {
            _isFullscreen = true;
            View.SetNeedsLayout();
        }

        void LeavingFullscreen(NSNotification notification)
        {
            _isFullscreen = false;
            View.SetNeedsLayout();
        }

        public override void ViewDidAppear(bool animated)
        {
            base.ViewDidAppear(animated);

            // A true cancelJoinLockLoad on the Model skips all intro handling for this appearance.
            if (_model.cancelJoinLockLoad)
                return;

            int today = (int)DateTime.Now.ToUniversalTime().Subtract(Constants.epoch).TotalDays;
            _model.LogSomething("If Robin can see this, it's working");

            // In this regular string \\\" yields a backslash followed by a quote, and \\n yields a
            // backslash and the letter n, so those characters reach SetIntroText literally.
            string text = "Complete the lesson videos for this event set. Your \\\"dose\\\" can be made up by completing lessons from ANY of the sets in this event. ";
            text += "Whenever you reach a day where you don't have enough lessons to reach your dose, you can make up the shortfall by studying lesson videos from a previous event set, one that you have not yet completed.\\n\\n";
            text += "The events you join earlier select come before the events you join later.\\n\\n";
            text += "When you feel ready, try to reach an event end date in rating equal or higher to that required in your first in person game events at a chess club or tournament.\\n\\n";
            text += "At the finish off a set you will be given a tournament style test comprising a list of moves, some correct, some incorrect. ";
            text += "Just like in an online tournament if you make a mistake you will be given a new position. ";
            text += "Once you complete that test your next event set will become available.";

            AudioPlayback audioPlayback = new AudioPlayback();
            bool isPlaying = audioPlayback.IsPlaying();
            string lastPageName = _model.GetLastPageName();
            // The intro is skipped while audio is playing when the last page was LiveEvents or
            // TutorialScreen.
            if (lastPageName == "LiveEvents" && isPlaying)
            {
                return;
            }

            if ((lastPageName == "TutorialScreen") && isPlaying)
            {
                return;
            }

            if (!_model.join_popup_shown)
            {
                // The flag is set before the device check, so on any device other than debugDevice
                // the single chance is used up without audio.
                _model.join_popup_shown = true;

                if (_model.GetDevice() == AppxConstants.debugDevice)
                {
                    audioPlayback.SetIntroText(text);
                    audioPlayback.PlayAudio();
                }
            }
        }

        /// <summary>
        /// Exported as HandleTap: for gesture recognizers. A tap while controls are hidden fades
        /// them in, a tap while they are visible calls Play, and both restart the hide countdown.
        /// </summary>
        [Export("HandleTap:")]
        public void OnTap(UIGestureRecognizer sender)
        {
            if (!_controlsVisible)
                ShowControls();
            else
                _moviePlayer.Play();

            ResetControlTimer();
            View.SetNeedsLayout();
        }

        /// <summary>
        /// Starts from an unhidden, fully transparent tap view and fades it in over half a second;
        /// _controlsVisible only turns true in the completion, so taps during the fade call
        /// ShowControls again.
        /// </summary>
        void ShowControls()
        {
            _tapView.Alpha = 0;
            _tapView.Hidden = false;

            UIView.Animate(0.5, 0, UIViewAnimationOptions.AllowUserInteraction, () => _tapView.Alpha = 1.0f, ShowControlsAnimationFinished);
        }

        [Export("ShowControlsAnimationFinished")]
        void ShowControlsAnimationFinished()
        {
            _controlsVisible = true;
        }

        /// <summary>
        /// Called each second by _timer through the exported HideControls name; it returns while
        /// controls are hidden or _controlView is null.
        /// </summary>
        [Export("HideControls")]
        void Timeout()
        {
            if (!_controlsVisible || _controlView == null)
                return;

            _showTapView = true;

            // HideControlsAnimationFinished is passed as the animation block itself, with no
            // completion, so _controlsVisible turns false when the animation starts.
            UIView.Animate(0.5, 0, UIViewAnimationOptions.AllowUserInteraction, HideControlsAnimationFinished, null);
        }

        [Export("HideControlsAnimationFinished")]
        void HideControlsAnimationFinished()
        {
            _controlsVisible = false;
        }

        /// <summary>
        /// The button is titled "Join" here, which onClickJoin matches, so this screen starts in
        /// the segPurchase branch; ReleaseDesignerOutlets removes the handler added here.
        /// </summary>
        void loadResources()
        {
            _model = Model.Instance;
            lblTitle.Text = BusinessInformation.GetTranslationByLanguage("JOIN_CHALLENGE_TITLE");
            lblText.Text = BusinessInformation.GetTranslationByLanguage("JOIN_CHALLENGE_TEXT");
            btnJoin.SetTitle("Join", UIControlState.Normal);
            btnJoin.TouchUpInside += onJoinTouched;
        }

        void onClickButton1(object sender)
        {
            onClickJoin(sender as NSObject);
        }

        [Action("UnwindToMain:")]
        void UnwindToMain(NSObject sender)
        {
            NavigationController.PopToRootViewController(true);
        }

        [Action("onClickJoin:")]
        void onClickJoin(NSObject sender)
        {
            // Titles are matched as exact literal strings; a title matching none of the cases does
            // nothing.
            switch (btnJoin.CurrentTitle)
            {
                case "Start":
                    // A fresh empty match list and the challenge id from preferences are set
                    // before either segue; title_event "0" leads to the test segue, any other
                    // value to the game segue.
                    _model.ChallengeMatchList = new System.Collections.Generic.List<ChallengeMatch>();
                    _model.challenge_id = _model.GetChallengeIdFromPreferences();

                    CommonEffectsHandler.SetNavigationBackButton(this, Constants.navig8ToMain);
                    if (_model.title_event == "0")
                        PerformSegue(Constants.segTest, this);
                    else
                        PerformSegue(Constants.segGame, this);
                    break;
                case "Controls":
                    _model.LoadSingleVideo($"{_model.BaseUrl()}/GetContent.aspx", this);
                    break;
                case "Join":
                    PerformSegue(Constants.segPurchase, this);
                    break;
                case "View purchase code":
                    CommonEffectsHandler.SetNavigationBackButton(this, Constants.navig8ToMain);
                    PerformSegue(Constants.segPurchaseCode, this);
                    break;
                case "Rate and Start":
                    // An empty submitCode only shows a notification; otherwise the _Phone variant
                    // runs when GetDevice equals debugDevice and the _Pad variant runs in every
                    // other case.
                    if (_model.submitCode.Equals(""))
                        CommonEffectsHandler.DisplayNotification(this.View, "Please enter your code");
                    else
                    {
                        if (_model.GetDevice() == AppxConstants.debugDevice)
                            _model.ProcessPurchaseCode_Phone(this);
                        else
                            _model.ProcessPurchaseCode_Pad(this);
                    }
                    break;
                case "Wait for start date":
                    PerformSegue(Constants.segLiveEvents, this);
                    break;
            }
        }

        /// <summary>
        /// Face-up and face-down readings leave the stored orientation unchanged; other changes
        /// read the status bar orientation, with upside-down and unknown treated as portrait.
        /// </summary>
        void OrientationChanged(NSNotification notification)
        {
            var device = (UIDevice)notification.Object;
            if (device.Orientation == UIDeviceOrientation.FaceUp ||
                device.Orientation == UIDeviceOrientation.FaceDown)
                return;

            var currentStatusBarOrientation = UIApplication.SharedApplication.StatusBarOrientation;
            if (currentStatusBarOrientation == UIInterfaceOrientation.PortraitUpsideDown)
                currentStatusBarOrientation = UIInterfaceOrientation.Portrait;
            else if (currentStatusBarOrientation == UIInterfaceOrientation.Unknown)
                currentStatusBarOrientation = UIInterfaceOrientation.Portrait;

            // The cast keeps the raw value, so interface LandscapeLeft (4) becomes device
            // LandscapeRight (4), which is the same physical pose.
            _currentOrientation = (UIDeviceOrientation)currentStatusBarOrientation;
            View.SetNeedsLayout();
        }

        public override void ViewWillDisappear(bool animated)
        {
            base.ViewWillDisappear(animated);

            // The null-conditional call covers the case where MovieFinished already disposed and
            // cleared this observer.
            _orientationChangeObserver?.Dispose();
            _orientationChangeObserver = null;
        }

        [Outlet]
        UIKit.UIButton btnJoin { get; set; }

        [Outlet]
        UIKit.NSLayoutConstraint constraintButtonHeight { get; set; }

        [Outlet]
        UIKit.NSLayoutConstraint constraintTitleHeight { get; set; }

        [Outlet]
        UIKit.UILabel lblText { get; set; }

        [Outlet]
        UIKit.UILabel lblTitle { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (btnJoin != null)
            {
                // The handler added in loadResources is removed before the outlet is dropped, so
                // the button stops calling into this controller.
                btnJoin.TouchUpInside -= onJoinTouched;
                btnJoin = null;
            }

            if (constraintButtonHeight != null)
            {
                constraintButtonHeight = null;
            }

            if (constraintTitleHeight != null)
            {
                constraintTitleHeight = null;
            }

            if (lblText != null)
            {
                lblText = null;
            }

            if (lblTitle != null)
            {
                lblTitle = null;
            }
        }

        /// <summary>
        /// EventHandler-shaped adapters that each reach onClickJoin through onClickButton1, casting
        /// the sender to NSObject with as.
        /// </summary>
        void onButton1Touched(object sender, EventArgs e)
        {
            onClickButton1(sender);
        }

        void onButton1Pressed(object sender, EventArgs e)
        {
            onClickButton1(sender);
        }

        void onButton1Tapped(object sender, EventArgs e)
        {
            onClickButton1(sender);
        }

        void onButton1Activated(object sender, EventArgs e)
        {
            onClickButton1(sender);
        }

        /// <summary>
        /// The handler subscribed to btnJoin in loadResources.
        /// </summary>
        void onJoinTouched(object sender, EventArgs e)
        {
            onClickJoin(sender as NSObject);
        }

        void onJoinPressed(object sender, EventArgs e)
        {
            onClickJoin(sender as NSObject);
        }

        void onJoinTapped(object sender, EventArgs e)
        {
            onClickJoin(sender as NSObject);
        }

        void onUnwindTouched(object sender, EventArgs e)
        {
            UnwindToMain(sender as NSObject);
        }

    }
}
