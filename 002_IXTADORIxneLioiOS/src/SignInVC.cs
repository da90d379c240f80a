/*
 * Runs the sign-in screen: a username or e-mail plus password login, and Facebook, Twitter and
 * Google entry points, each reached through storyboard actions. ViewDidLoad has to run first,
 * because it creates the loginService and activityIndicator that the handlers share and wires the
 * text fields' empty-field check. The password and Facebook handlers turn
 * View.UserInteractionEnabled off while a login is running, so a second tap cannot start another
 * one. A successful password login pops to the navigation root. A successful Facebook sign-up
 * instead replaces the window's root with a TrainWithMeVC inside a navigation controller whose bar
 * is hidden.
 */
using Foundation;
using System;
using UIKit;
using IXTADOR.IxneLio.Shared;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using IXTADOR.IxneLio.Shared.ViewModels;
using IXTADOR.IxneLio.iOS.MobileServices;
using IXTADOR.IxneLio.iOS.Storyboard;
using System.Linq;

namespace IXTADOR.IxneLio.iOS
{
	[Register("SignInVC")]
	public partial class SignInVC : UIViewController
	{
		/// <summary>
		/// Created in ViewDidLoad and passed to Utility.SetLoading around the password login.
		/// </summary>
		private UIActivityIndicatorView activityIndicator;
		/// <summary>
		/// Shared by the Facebook and password paths; onClickTwitter recreates it when it is null,
		/// and onResetLoginService replaces it.
		/// </summary>
		private LoginAndRegisterService loginService;


		public SignInVC(IntPtr handle) : base(handle)
		{
		}


		public override void ViewDidLoad()
		{
			base.ViewDidLoad();

			activityIndicator = Shared.Utilities.ViewStandardizationHelper.CreateActivityIndicatorView();
			loginService = new LoginAndRegisterService();
			// Outlets are connected by the time ViewDidLoad runs, so the localized titles and
			// placeholders can be set here.
			LoadResources();

			// A tap anywhere on the background ends editing, which fires the EditingDidEnd
			// handlers below and so also runs the empty-field check.
			this.View.AddGestureRecognizer(new UITapGestureRecognizer(() =>
			{
				this.View.EndEditing(true);
			}));

			// Both fields share one handler, which picks its error marker by comparing the sender
			// with txtUsername.
			txtUsername.EditingDidEnd += OnEditingDidEnd;
			txtPassword.EditingDidEnd += OnEditingDidEnd;

		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
		}

        public override void ViewWillAppear(bool animated)
        {
		}

        [Action("onClickForgot:")]
        private void onClickForgot(NSObject sender)
        {
            // Input is blocked only while the analytics tag and the segue are issued; PerformSegue
            // returns at once, so the view is enabled again within the same call.
            this.View.UserInteractionEnabled = false;
			// The width key records the orientation at tap time, "landscape" or "portrait".
			LocalyticsSession.Shared.TagEvent(Shared.LocalyticsAndFlurryEventNames.CLICKON_HAVEFORGOTENCREDENTIALS, EventKeyUtils.KeyToDictionary(
			    width: (ScreenUtility.IsLandscapeMode) ? "landscape" : "portrait",
			    source: "login_screen"
			                                                             ));
            ShowUsernameEmailInputDialog(2, "");
            this.View.UserInteractionEnabled = true;
        }

		[Action("onClickLogin:")]
		private void onClickLogin(NSObject sender)
		{
			// An empty username leaves the view enabled and sends no request; only a non-empty one
			// locks the view and calls ClickedLogin. The password is not checked here, so an empty
			// password is still sent.
			View.UserInteractionEnabled = true;
			if (String.IsNullOrEmpty(txtUsername.Text))
			{
				txtUsername.UserInteractionEnabled = true;
			}
			else
			{
				View.UserInteractionEnabled = false;
				ClickedLogin();
			}
		}

		[Action("onClickFacebook:")]
		private async void onClickFacebook(NSObject sender)
        {
            try
            {
				this.View.UserInteractionEnabled = false;
				LocalyticsSession.Shared.TagEvent(Shared.LocalyticsAndFlurryEventNames.CLICKON_LOGINFACEBOOK, EventKeyUtils.KeyToDictionary(
				    width : (ScreenUtility.IsLandscapeMode) ? "landscape" : "portrait",
				    source: "login_screen"
				                                                            ));
                var loginResult = await loginService.LoginWithFacebook();
                // Three results count as success: an existing account, a Facebook user without an
                // account, and a newly registered anonymous Facebook user; the last two are
                // treated as a new user.
                if (loginResult.Result == LoginResult3rdParty.LOGIN_SUCCESS
                    || loginResult.Result == LoginResult3rdParty.ENTER_NONEXISTANT_USERNAME
                    || loginResult.Result == LoginResult3rdParty.FACEBOOK_ANONYMOUS_USER_REGISTERED)
                {
					var isNewUser = (loginResult.Result == LoginResult3rdParty.ENTER_NONEXISTANT_USERNAME || loginResult.Result == LoginResult3rdParty.FACEBOOK_ANONYMOUS_USER_REGISTERED) ? true : false;

	                // The view stays locked here; DisplayLoginMessageFor3rdParty unlocks it once
	                // its own branch has ended.
	                DisplayLoginMessageFor3rdParty(isNewUser, loginResult.Profile.Nickname);
                }
				else if (loginResult.Result == LoginResult3rdParty.FACEBOOK_CANCELED)
				{
					new UIAlertView(Shared.GameText.GameTexts.Instance.Text_FacebookLogin, Shared.GameText.GameTexts.Instance.Text_FacebookLoginCancelled, null, Shared.GameText.GameTexts.Instance.Text_Close, null).Show();
					await loginService.LogoutFacebook();
					this.View.UserInteractionEnabled = true;
				}
                else
                {
					new UIAlertView(Shared.GameText.GameTexts.Instance.LoginError_GenericPopupTitle, string.Empty, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
					await loginService.LogoutFacebook();
					this.View.UserInteractionEnabled = true;
                }
            }
			catch
			{
				// Any exception from the flow above logs out of Facebook and is then rethrown to
				// the caller.
				await loginService.LogoutFacebook();
				throw;
			}
		}

		/// <summary>
		/// Nickname checks ignore case because of ToLower. An exact "test" only shows a warning and
		/// does not log out or sign up. A name equal to "ixnelio", or containing "ixnelio" or
		/// "default", is logged out and refused. Any other name goes through sign-up.
		/// </summary>
		private async void DisplayLoginMessageFor3rdParty(bool isNewUser, string nickName)
		{
			// ToLower uses the current culture; a null nickname throws here, before any branch is
			// chosen.
			switch (nickName.ToLower())
			{
				case "test":
					new UIAlertView(Shared.GameText.GameTexts.Instance.SettingsWarning_ReservedNickname_Title, Shared.GameText.GameTexts.Instance.SettingsWarning_ReservedNickname_Description, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
					break;
				case "ixnelio":
					await loginService.LogoutFacebook();
					new UIAlertView(Shared.GameText.GameTexts.Instance.SettingsWarning_ReservedNickname_Title, Shared.GameText.GameTexts.Instance.SettingsWarning_ReservedName_Description, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
					break;
				default:
					if (nickName.ToLower().Contains("ixnelio") || nickName.ToLower().Contains("default"))
					{
						await loginService.LogoutFacebook();
						new UIAlertView(Shared.GameText.GameTexts.Instance.SettingsWarning_ReservedNickname_Title, Shared.GameText.GameTexts.Instance.SettingsWarning_ReservedName_Description, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
					}
					else
					{
						// The flag is raised before FacebookSignUp is awaited, and this method
						// never clears it.
						if (!Model.Instance.PendingRegisterFacebook)
						{
							Model.Instance.PendingRegisterFacebook = true;
						}
						// Keeps the nickname of the profile that was current before sign-up, so
						// the failure branches can switch back to it.
						var currentProfile = Model.Instance.CurrentProfileManager.CurrentIdentity.Nickname;
						var localModel = Model.Instance;
						await localModel.FacebookSignUp();
						// A new user gets a fresh local profile with an empty second argument and
						// the default profile image. A returning user's profile is made current
						// and the device is unregistered before the login.
						if (isNewUser)
						{
							await localModel.Local.AddProfile(
							    nickName,
							    "",
							    ProfileRole.User,
							    ProfileStatus.Valid,
							    ImageInfo.DefaultProfileImageInfo.Location,
							    2022517280
							                                 );
						}
						else
						{
							await localModel.MakeProfileCurrent(nickName);
							await localModel.UnregisterDevice();
						}
						// The login runs against whichever profile the branch above left current.
						var result = await loginService.Login();
						if (result.Result == LoginResult.LOGIN_LOGIN_SUCCESS)
						{
							LocalyticsSession.Shared.TagEvent(LocalyticsAndFlurryEventNames.LOGIN, EventKeyUtils.KeyToDictionary(
							    user: Model.Instance.CurrentProfileManager.CurrentIdentity.Nickname
							                                                                     ));
							LocalyticsSession.Shared.TagEvent(LocalyticsAndFlurryEventNames.LINKEDFACEBOOK, EventKeyUtils.KeyToDictionary(
							    width: (ScreenUtility.IsLandscapeMode) ? "landscape" : "portrait",
							    source: "login_screen"
							                                                                       ));
							Session.SuccessfullLogin();
							// On success the window's root is replaced, so this screen and its
							// navigation stack are dropped rather than popped.
							var trainingViewController = Storyboards.iPhoneStoryboard.InstantiateViewController("TrainWithMeVC") as TrainWithMeVC;
							var navigationController = new UINavigationController(trainingViewController);
							navigationController.SetNavigationBarHidden(true, false);
							Application.AppDelegate.Window.RootViewController = navigationController;

						}
						else if (result.Result == LoginResult.LOGIN_LINKED_TO_DIFFERENT_USER)
						{
							// Both failure branches restore the earlier profile, set up push,
							// register the device again and log out of Facebook; they differ only
							// in the alert shown.
							await Model.Instance.MakeProfileCurrent(currentProfile);
							await Model.Instance.EstablishPush();
							await Model.Instance.RegisterDevice();
							await loginService.LogoutFacebook();
							new UIAlertView(Shared.GameText.GameTexts.Instance.Plugin_SignUp_No_Success_Title, Shared.GameText.GameTexts.Instance.Plugin_SignUp_No_Success_Description, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
						}
						else
						{
							await Model.Instance.MakeProfileCurrent(currentProfile);
							await Model.Instance.EstablishPush();
							await Model.Instance.RegisterDevice();
							await loginService.LogoutFacebook();
							var alertView = new UIAlertView(Shared.GameText.GameTexts.Instance.LoginError_GenericPopupTitle, string.Empty, null, Shared.GameText.GameTexts.Instance.Text_OK, null);
							alertView.Show();
						}
					}
					break;
			}
			// Reached after every branch, including the reserved-name ones, and undoes the lock
			// set in onClickFacebook.
			this.View.UserInteractionEnabled = true;
		}

		[Action("onClickTwitter:")]
		private void onClickTwitter(NSObject sender)
		{
			// Button index 0 is the cancel button, titled Text_FreshProfile, and the handler
			// ignores it; index 1, Text_ExistingAccount, runs TwitterSetup with no username.
			var alertView = new UIAlertView(Shared.GameText.GameTexts.Instance.Text_TwitterLoginOptions, Shared.GameText.GameTexts.Instance.Text_HowToLoginWithTwitter, null, Shared.GameText.GameTexts.Instance.Text_FreshProfile, new string[] { Shared.GameText.GameTexts.Instance.Text_ExistingAccount });
			alertView.Clicked += async (a, d) =>
			{
				if (d.ButtonIndex == 1)
				{
					if (loginService == null)
							loginService = new LoginAndRegisterService();

						
						await IxneLio.Session.TwitterSetup(username: null);
					}
			};
			alertView.Show();
		}

		[Action("onClickGoogle:")]
		private async void onClickGoogle(NSObject sender)
		{
			// A new service is created just for this call, instead of using the shared
			// loginService.
			var result = await new LoginAndRegisterService().LoginWithGoogle();
			// Success and an unknown username are handled alike; any other result changes nothing
			// and shows no message.
			if (result.Result == LoginResult3rdParty.LOGIN_SUCCESS)
			{
				AppDelegate.RootViewController = new UITabBarController();
				AppDelegate.Window.ReloadInputViews();
			}
			else if (result.Result == LoginResult3rdParty.ENTER_NONEXISTANT_USERNAME)
			{
				AppDelegate.RootViewController = new UITabBarController();
				AppDelegate.Window.ReloadInputViews();
			}
		}

		[Action("onClickRegister:")]
		private void onClickRegister(NSObject sender)
		{
			// Unlike the other handlers, this one always sends "Portrait" as the width.
			LocalyticsSession.Shared.TagEvent(
				LocalyticsAndFlurryEventNames.CLICKON_SIGNUP, EventKeyUtils.KeyToDictionary(
					width: "Portrait",
					source: "login_screen"
				)
			);
			new UIAlertView(string.Empty, Shared.GameText.GameTexts.Instance.Description_ResetPasswordNotAvailable_iOS, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
			// UIAlertView.Show does not block, so the segue runs straight after the alert appears.
			PerformSegue("ShowSignUp", this);
		}

		[Action("onClickNoThanks:")]
		private void onClickNoThanks(NSObject sender)
		{
			this.View.UserInteractionEnabled = true;
		}

		[Action("onClickAwesome:")]
		private void onClickAwesome(NSObject sender)
		{
			this.View.UserInteractionEnabled = true;
			var nickname = Model.Instance.CurrentProfileManager.CurrentIdentity.Nickname;

			// Read from the current identity at tap time, so it stores whichever profile a login
			// made current.
			NSUserDefaults.StandardUserDefaults.SetString(nickname, "LastSelectedPlayerForWelcomeBack");
		}


		void LoadResources()
		{
			lblOrLogInWith.Text = Shared.GameText.GameTexts.Instance.Text_OrLogInWith;
			txtPassword.Placeholder = Shared.GameText.GameTexts.Instance.Text_PasswordLowerCaseTextLong;
			txtUsername.Placeholder = Shared.GameText.GameTexts.Instance.Text_EmailUsernameTextLong;

			btnRegister.SetTitle(Shared.GameText.GameTexts.Instance.Text_CreateNewAccount, UIControlState.Normal);
			btnForgot.SetTitle(Shared.GameText.GameTexts.Instance.Text_ForgotYourPassword, UIControlState.Normal);
			btnLogin.SetTitle(Shared.GameText.GameTexts.Instance.Text_LogIn, UIControlState.Normal);
		}

		[Outlet]
		UIButton btnAwesome { set; get; }

		[Outlet]
		UIButton btnForgot { set; get; }

		[Outlet]
		UIButton btnLogin { set; get; }

		[Outlet]
		UIButton btnNoThanks { set; get; }

		[Outlet]
		UIButton btnRegister { set; get; }

		[Outlet]
		UIImageView imgErrorPassword { set; get; }

		[Outlet]
		UIImageView imgErrorUsername { set; get; }

		[Outlet]
		UILabel lblOrLogInWith { set; get; }

		[Outlet]
		UITextField txtPassword { set; get; }

		[Outlet]
		UITextField txtUsername { set; get; }

		void ReleaseDesignerOutlets()
		{
		}

		/// <summary>
		/// The running app delegate, under its class's name, so AppDelegate.Window is the window shown.
		/// </summary>
		static AppDelegate AppDelegate => Application.AppDelegate;

		/// <summary>
		/// Marks a field left empty.
		/// </summary>
		void OnEditingDidEnd(object sender, EventArgs e)
		{
			var field = (UITextField)sender;
			// Any field other than txtUsername is treated as the password field.
			var marker = field == txtUsername ? imgErrorUsername : imgErrorPassword;
			if (string.IsNullOrWhiteSpace(field.Text))
				Constrains.warningColorsLogin(marker, field);
			else
				Constrains.hideErrorsLogin(marker, field);
		}

		/// <summary>
		/// Logs in with the username or e-mail and the password, and goes back to the front page; a
		/// refusal marks the field at fault and says why. The view is unlocked again either way.
		/// </summary>
		async void ClickedLogin()
		{
			Utility.SetLoading(true, this, activityIndicator);
			// Only the username is trimmed; the password is sent exactly as typed.
			var result = await loginService.LoginAsync(txtUsername.Text.Trim(), txtPassword.Text);
			// The spinner is stopped before the result is checked, so it stops on success and on
			// failure alike.
			Utility.SetLoading(false, this, activityIndicator);
			if (result.Result == LoginResultCode.Logged_in)
			{
				UserIdentity.Instance.SetLoginValues(result);
				// On success the typed password is also kept on the model, and the user state
				// becomes a regular logged-in user, before the pop.
				Model.Instance.Password = txtPassword.Text;
				UserStateManager.UpdateUserState(UserState.LoggedInAsRegularUser);
				NavigationController.PopToRootViewController(true);
				return;
			}
			// Any result other than Logged_in and Unknown_user, not only a wrong password, marks
			// the password field and shows the wrong-password text.
			var unknownUser = result.Result == LoginResultCode.Unknown_user;
			Constrains.warningColorsLogin(unknownUser ? imgErrorUsername : imgErrorPassword, unknownUser ? txtUsername : txtPassword);
			new UIAlertView(Shared.GameText.GameTexts.Instance.LoginError_GenericPopupTitle, unknownUser ? Shared.GameText.GameTexts.Instance.LoginError_UnknownUser : Shared.GameText.GameTexts.Instance.LoginError_WrongPassword, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
		}

		/// <summary>
		/// Mode 2 asks for the username or e-mail of a forgotten password, on the ForgotVC screen.
		/// </summary>
		void ShowUsernameEmailInputDialog(int mode, string prefill)
		{
			if (mode == 2)
				PerformSegue("ShowForgot", this);
		}

		private void onResetLoginService(object sender, EventArgs e)
		{
			loginService = new LoginAndRegisterService();
			AppDelegate.ScreenRect = new System.Drawing.RectangleF();
		}
	}
}
