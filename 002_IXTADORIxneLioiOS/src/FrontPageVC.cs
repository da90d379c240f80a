/*
 * Main menu: its buttons lead by segue to play, training, about, scores, settings, shop and
 * sign-in, and the sign-in button doubles as logout. Play, scores, settings and shop open only
 * when BusinessInformation.PatchHasBeenLogged is true. Playing also needs a TrainingItem, which
 * arrives through the show and hide train-mode notifications registered in ViewWillAppear; their
 * handlers fetch it through Model, and the show handler goes on to the challenge. Login state is
 * read from LocalDataManager on each appearance, and the event button is updated by a callback
 * that LoadResources gives Model.KeepOngoingEvents.
 */
using System;

using Foundation;
using UIKit;
using GoogleAnalytics;
using Facebook.CoreKit;

using IXTADOR.IxneLio.Shared;


namespace IXTADOR.IxneLio.iOS
{
    [Register ("FrontPageVC")]
    public class FrontPageVC : UIViewController
    {
        Model model;
        /// <summary>
        /// Set by the train-mode handlers; play and NavigateToChallenge do nothing while it is
        /// null.
        /// </summary>
        public TrainingItemVO TrainingItem;

        bool iPad = false;
        NSObject showTrainModeObserver, hideTrainModeObserver;

        public FrontPageVC (IntPtr handle) : base (handle)
        {
        }

		public override void ViewDidLoad ()
		{
			base.ViewDidLoad ();

			EdgesForExtendedLayout = UIRectEdge.None;

			// Passed to Constrains.resizeFont in ViewWillAppear together with each menu button's
			// base size.
			iPad = UIDevice.CurrentDevice.UserInterfaceIdiom == UIUserInterfaceIdiom.Pad;

			SetLoginStatusToView ();

			LoadResources ();
		}

		public void SetLoginStatusToView()
		{
			// Called on load and again on every appearance so the icon and the sign-in button
			// follow a sign-in or sign-out made on another screen.
			if (LocalDataManager.isLoggedIn ()) {
				btnLoginStatus.SetBackgroundImage (UIImage.FromFile (Constants.LoggedIn), UIControlState.Normal);
				btnSignIn.SetTitle(BusinessInformation.GetTranslationByLanguage ("MENU_BUTTON_LOGOUT"), UIControlState.Normal);
			} else {
				btnLoginStatus.SetBackgroundImage (UIImage.FromFile (Constants.LoggedOut), UIControlState.Normal);
				btnSignIn.SetTitle(BusinessInformation.GetTranslationByLanguage ("MENU_BUTTON_SIGNIN"), UIControlState.Normal);
			}
		}

		public override void ViewWillAppear (bool animated)
		{
			base.ViewWillAppear (animated);

			SetLoginStatusToView();

			// Translate the navigation bar
			Title = BusinessInformation.GetTranslationByLanguage ("MENU_TITLE");

			// Observers are added only on iOS 10 or later, once for the page's lifetime, so one
			// notification reaches each handler once.
			if (UIDevice.CurrentDevice.CheckSystemVersion (10, 0) && showTrainModeObserver == null) {
				// The returned token is kept so that the null test above can tell the observers
				// already exist.
				showTrainModeObserver = NSNotificationCenter.DefaultCenter.AddObserver ((NSString)BusinessInformation.ShowTrainModeToUser, OnShowTrainModeToUser);

				hideTrainModeObserver = NSNotificationCenter.DefaultCenter.AddObserver ((NSString)BusinessInformation.HideTrainModeToUser, OnHideTrainModeToUser);
			}

			// Base font sizes per button; the iPad flag is passed with each call.
			Constrains.resizeFont (btnEvent, 20, iPad);
			Constrains.resizeFont (btnPlayMe, 20, iPad);
			Constrains.resizeFont (btnTrainWithMe, 15, iPad);
			Constrains.resizeFont (btnAboutMe, 16, iPad);
			Constrains.resizeFont (btnSettings, 17, iPad);
			Constrains.resizeFont (btnScores, 17, iPad);
			Constrains.resizeFont (btnShop, 17, iPad);
			Constrains.resizeFont (btnSignIn, 17, iPad);
		}

      	public override void ViewWillDisappear (bool animated)
        {
            base.ViewWillDisappear(animated);
			Title = BusinessInformation.GetTranslationByLanguage("MENU_TITLE");
        }

		public override void ViewDidAppear (bool animated)
		{
			base.ViewDidAppear (animated);

			// Google analytics
			var tracker = GA.SharedTracker;
			tracker.ScreenName = "Front page";
			tracker.Send(DictionaryBuilder.CreateScreenView().Build());
		}

		[Action ("onClickPlayMe:")]
		async void onClickPlayMe(NSObject sender) {
			// Nothing happens unless the patch check passes and a TrainingItem has been received.
			if (BusinessInformation.PatchHasBeenLogged ()) {
				if (TrainingItem != null)
				{
					if (LocalDataManager.isLoggedIn ()) {
						// For a logged-in player the database version check is awaited first, so
						// the challenge opens only after it completes.
						await Utility.CheckDBVersion (this);
						this.PerformSegue (Constants.ChallengeSegue, this);
					} else {
						UIAlertView logginAlert = new UIAlertView ();
						logginAlert.Title = BusinessInformation.GetTranslationByLanguage ("ERROR_NOT_LOGGED_IN_ALERT");
						logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"));
						logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
						// Button 0 is Yes and goes to sign-in; any other index plays the challenge
						// without logging in.
						logginAlert.Clicked += (object sender2, UIButtonEventArgs e) => {
							if (e.ButtonIndex == 0) {
								this.GoToSignInVC ();
							} else {
								this.PerformSegue (Constants.ChallengeSegue, this);
							}
						};
						logginAlert.Show ();
					}
				}
			}  
		}

		[Action ("onClickAboutMe:")]
		void onClickAboutMe(NSObject sender) { 
			this.PerformSegue (Constants.InformationSegue, this);
		}

		[Action ("onClickTrainWithMe:")]
		void onClickTrainWithMe(NSObject sender) { 
			this.PerformSegue (Constants.TrainingSegue, this);
		}

		[Action ("onClickScores:")]
		void onClickScores(NSObject sender) {
			// Same guard as play: scores, settings and shop open only when PatchHasBeenLogged
			// returns true.
			if (BusinessInformation.PatchHasBeenLogged ()) {
				this.PerformSegue (Constants.HighscoreSegue, this);
			}  
		}
			
		[Action ("onClickSettings:")]
		void onClickSettings(NSObject sender) {
			if (BusinessInformation.PatchHasBeenLogged ()) {
				this.PerformSegue (Constants.SettingsSegue, this);
			}  
		}

		[Action ("onClickShop:")]
		void onClickShop(NSObject sender) {
			if (BusinessInformation.PatchHasBeenLogged ()) {
				this.PerformSegue (Constants.ShopSegue, this);
			}  
		}

		[Action ("onClickSignIn:")]
		void onClickSignIn(NSObject sender) {
			if (LocalDataManager.isLoggedIn ()) {
				// Google analytics
				var tracker = GA.SharedTracker;
				// The analytics event is sent before the logout attempt, so it is recorded whether
				// or not logout succeeds.
				tracker.Send(DictionaryBuilder.CreateSocial("Login", "UserLogOut", EventLabel.Mobile).Build());

				var result = LoginService.Logout ();

				// The local logged-in flag, the icon and the button change only when logout reports success;
				// on failure nothing on screen changes.
				if (result.Success == true)
				{
					Constants.loggedIn = false;

					SetLoginStatusToView ();

					Utility.ShowMessageBox (BusinessInformation.GetTranslationByLanguage ("LOGOUT_SUCCESSTITLE"), 
						BusinessInformation.GetTranslationByLanguage ("LOGOUT_SUCCESSMESSAGE"), this);
				}
			} else {
				this.GoToSignInVC ();
			}

		}

		public void GoToSignInVC() {
			this.PerformSegue (Constants.SignInSegue, this); 
		}

		/// <summary>
		/// Makes the same decision as onClickPlayMe without the database version check. The show
		/// train-mode handler calls it once a TrainingItem exists.
		/// </summary>
		void NavigateToChallenge()
		{
			if (BusinessInformation.PatchHasBeenLogged ()) {
				if (TrainingItem != null)
				{
					if (LocalDataManager.isLoggedIn ()) {
						this.PerformSegue (Constants.ChallengeSegue, this);
					}
					else{
						UIAlertView logginAlert = new UIAlertView ();
						logginAlert.Title = BusinessInformation.GetTranslationByLanguage ("ERROR_NOT_LOGGED_IN_ALERT");
						logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_YES"));
						logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_NO"));
						logginAlert.Clicked += (object sender2, UIButtonEventArgs e) => {
							if (e.ButtonIndex == 0) {
								this.GoToSignInVC ();
							} else {
								this.PerformSegue (Constants.ChallengeSegue, this);
							}	 
						};
						logginAlert.Show ();			
					}
				}
			}
		}

		/// <summary>
		/// Applies the first stored Language row. Only when the Language column has lines and the
		/// local storage file exists does Model.SaveLanguage save its Short_Name and then refresh
		/// the in-memory database through the callback.
		/// </summary>
		static void HandleLanguage() {
			if (LocalDataManager.existLinesInColumn ("Language") > 0) {
				if (Utility.isLocalStorageFileAvailable ()) {
					var items = LocalDataManager.DBconn.Table<Language>();

					Model model = new Model();

					Action save = delegate { 
						//Create the logged in user in memory so we can use it
						Utility.RefreshMemoryDb ();
					};
					model.SaveLanguage(items.ElementAt(0).Short_Name, save);
				}
			}
		}

		private void LoadResources() {	
            // Any exception from building the model or registering the event callback is
            // swallowed, so the button titles below are still set.
            try {
				model = new Model();
				if (model.workingDocsDir + Constants.LocalStorageFilePath != null) {
					// RefreshEventDisplay is handed to the model as a callback and reads
					// this.model, so the field must be assigned before this call.
					model.KeepOngoingEvents (RefreshEventDisplay);
				}
            } catch {
            }

			// ViewWillAppear calls SetLoginStatusToView afterwards, which replaces this image with
			// the one that matches the login state.
			btnLoginStatus.SetBackgroundImage(UIImage.FromFile(Constants.LoggedOut), UIControlState.Normal);

            //Buttons
            btnPlayMe.SetTitle(BusinessInformation.GetTranslationByLanguage("MENU_BUTTON_SHALLWEPLAY"), UIControlState.Normal);
			btnSettings.SetTitle(BusinessInformation.GetTranslationByLanguage("MENU_BUTTON_SETTINGS"), UIControlState.Normal);
            btnAboutMe.SetTitle(BusinessInformation.GetTranslationByLanguage("MENU_BUTTON_ABOUTCHESS"), UIControlState.Normal);
			btnTrainWithMe.SetTitle(BusinessInformation.GetTranslationByLanguage("MENU_BUTTON_TRAINING"), UIControlState.Normal);
			btnScores.SetTitle(BusinessInformation.GetTranslationByLanguage ("MENU_BUTTON_SCORE"), UIControlState.Normal);
			btnShop.SetTitle(BusinessInformation.GetTranslationByLanguage ("MENU_BUTTON_SHOP"), UIControlState.Normal);

			if (LocalDataManager.isLoggedIn ()) {
				btnSignIn.SetTitle(BusinessInformation.GetTranslationByLanguage ("MENU_BUTTON_LOGOUT"), UIControlState.Normal);
			} else {
				btnSignIn.SetTitle(BusinessInformation.GetTranslationByLanguage ("MENU_BUTTON_SIGNIN"), UIControlState.Normal);
			}

		}

		private void RefreshEventDisplay () {
			//Check if an event is active
			bool eventActive = GlobalFunctions.isEventActive (model.getData (), UIScreen.MainScreen.Bounds.Height, UIScreen.MainScreen.Bounds.Width);

			// An active event gets the free-for-all title; otherwise the button is hidden.
			if (eventActive)
				btnEvent.SetTitle (BusinessInformation.GetTranslationByLanguage ("STRINGS_EVENT_FREE_FOR_ALL"), UIControlState.Normal);
			else
				btnEvent.Hidden = true;
		}

		[Action ("onClickEvent:")]

		void onClickEvent (NSObject sender) { 
			// A fresh Model is read here, not the field set in LoadResources.
			model = new Model ();
			LocalStorageFile localStorageFileVO = (LocalStorageFile)model.getData ();

			// When no data is in memory yet, the memory database is refreshed once and read again
			// before giving up.
			if (localStorageFileVO == null) {
				Utility.RefreshMemoryDb ();
				localStorageFileVO = (LocalStorageFile)model.getData ();
			}

			if (localStorageFileVO != null) {
				EventOptionsVC eventOptions = new EventOptionsVC ();

				Constants.MainStoryboard.InstantiateViewController (Constants.EventOptionsVC);
				eventOptions = (EventOptionsVC)Constants.MainStoryboard.InstantiateViewController (Constants.EventOptionsVC);

				// The pushed screen receives the same storage object read above.
				eventOptions.localStorageFileVO = localStorageFileVO;

				this.NavigationController.PushViewController (eventOptions, true);
			} else {
				// Without data, only a titled alert with an OK button is shown and nothing is
				// pushed.
				UIAlertView logginAlert = new UIAlertView ();
				logginAlert.Title = BusinessInformation.GetTranslationByLanguage ("ERROR_TITLE");
				logginAlert.AddButton (BusinessInformation.GetTranslationByLanguage ("BUTTON_OK"));
				logginAlert.Show ();
			}
		}

        #region -->> Designer generated code

        [Outlet]
        UIKit.UIButton btnAboutMe { get; set; }

		[Outlet]
		UIKit.UIButton btnEvent { get; set; }

		[Outlet]
		UIKit.UIButton btnLoginStatus { get; set; }

        [Outlet]
        UIKit.UIButton btnPlayMe { get; set; }

		[Outlet]
		UIKit.UIButton btnScores { get; set; }

        [Outlet]
        UIKit.UIButton btnSettings { get; set; }

		[Outlet]
		UIKit.UIButton btnShop { get; set; }

        [Outlet]
		UIKit.UIButton btnSignIn { get; set; }

        [Outlet]
        UIKit.UIButton btnTrainWithMe { get; set; }

        void ReleaseDesignerOutlets ()
		{
		}

		#endregion

		void OnShowTrainModeToUser (Foundation.NSNotification notification)
		{
			// The notification may arrive on any thread, so the work runs on the main thread.
			BeginInvokeOnMainThread (() => {
				// Runs after Model fetches a training item that was not yet available: first the
				// stored language is applied, then the challenge path is tried.
				Action save = delegate { 
					HandleLanguage();
					NavigateToChallenge();
				};

				if(this.model == null) {
					this.model = new Model ();
				}

				// The logged-in flag is derived from the in-memory user: any Id other than
				// Guid.Empty counts as logged in.
				Constants.loggedIn = LocalDataManager.UserInMemory.Id != Guid.Empty;

				// A TrainingItem already returned by the service is saved and used at once;
				// otherwise it is fetched, and save continues once it arrives.
				TrainingItem = (TrainingItemVO)model.getTrainingModeResultFromService();

				if(TrainingItem == null) {
					model.getTrainingModeResult(save);
				} else {
					model.SaveTrainingModeItem(TrainingItem);

					NavigateToChallenge();
				}
			});
		}

		void OnHideTrainModeToUser (Foundation.NSNotification notification)
		{
			BeginInvokeOnMainThread (() => {
				// Same fetch as the show handler, but the callback is empty, so nothing follows
				// once the item arrives and no screen is opened.
				Action save = delegate {
				};		

				if(this.model == null) {
					this.model = new Model ();
				}

				TrainingItem = (TrainingItemVO)model.getTrainingModeResultFromService();

				if(TrainingItem == null) {
					model.getTrainingModeResult(save);
				} else {
					model.SaveTrainingModeItem(TrainingItem);
				}
			});
		}
    }
}
