/*
 * Runs the sign-up form. Country, gender and birth month are picked from action sheets and kept in
 * Model, while the other fields are read from text fields when the register button is tapped. The
 * input is checked by FastRegistrationValidator, and failures show as alert icons. Valid input
 * goes through LoginAndRegisterService, by the fast or the full route as the rule engine says, and
 * is then logged in with the returned credentials. After login the user identity and state are
 * updated, analytics and Insights traits are sent, the app version is checked and the form pops
 * back to the root screen. When the MenuHack config flag is set, appearing first offers a popup
 * that resets the config.
 */
using System;
using System.CodeDom.Compiler;
using Foundation;
using UIKit;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business;
using IXTADOR.IxneLio.Shared.ViewModels;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared;
using System.Linq;
using IXTADOR.IxneLio.Shared.Models;
using GoogleAnalytics.iOS;
using IXTADOR.IxneLio.Shared.Helper;
using IXTADOR.IxneLio.iOS.MobileServices;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using Xamarin;

namespace IXTADOR.IxneLio.iOS
{
	public partial class RegisterVC : UIViewController
	{
		/// <summary>
		/// Created anew on every register tap and centred on the view; each way through
		/// onClickRegister stops it.
		/// </summary>
		UIActivityIndicatorView activityIndicator;
		bool _gettingCountry = false;
		bool _gettingGender = false;
		bool _gettingMonth = false;

		/// <summary>
		/// Storyboard instantiation goes through this handle constructor.
		/// </summary>
		public RegisterVC (IntPtr handle) : base (handle)
		{
		}

		#region -= view lifecycle =-

		public override void ViewDidLoad ()
		{
			// Clears CheckFormTrigger and sets the three picker buttons' titles from the current
			// Model.
			loadResources ();
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);

			// Without MenuHack the screen appears normally and no popup is offered.
			if (!ConfigService.Instance.MenuHack)
			{
				return;
			}

			// The popup flow runs on a pool thread; the root controller swap below is marshalled
			// back with InvokeOnMainThread.
			Task.Run(async () =>
			{
				bool popToGetNew = await DialogService.Instance.ShowPopup(this, "Blanke menu's", "cleaning");

				if (popToGetNew)
				{
					// Accepting the popup cleans and reloads the config, sets NeedExit and
					// replaces the window's root with DisabledVC, so the form is left for good.
					ConfigService.Instance.CleanConfig();
					ConfigService.Instance.ReloadConfigFiles();
					await DialogService.Instance.ShowPopupAlert(this, "", "oke");
					ConfigService.Instance.NeedExit = true;
					InvokeOnMainThread(() => UIApplication.SharedApplication.KeyWindow.RootViewController = Storyboard.InstantiateViewController("DisabledVC"));
					return;
				}

				// Declining clears MenuHack, so later appearances skip the popup, and sets
				// ForceUpdate.
				ConfigService.Instance.MenuHack = false;
				ConfigService.Instance.ForceUpdate = true;

			});
		}
			
		#endregion

		#region -= partial view events =-
		[Action ("onClickCountry:")]
		void onClickCountry (NSObject sender)
		{
			// The sheet's buttons follow Model.Countries order, so OnCountrySelected can use the
			// tapped index directly as a Countries index.
			var controller = new UIActionSheet (
				"Land", null, "Annuleer", null,
				this.Model.Countries.Select (g => g.CountryName).ToArray ()
			);
			controller.Style = UIActionSheetStyle.BlackTranslucent;
			controller.ShowFrom (this.btnCountry, true);
			// The handler is attached per sheet; each tap builds a new sheet.
			controller.Dismissed += OnCountrySelected;
		}

		void RefreshCountry ()
		{
			// A null Country shows the placeholder title instead of a name.
			if (this.Model.Country == null) {
				this.btnCountry.SetTitle ("Kies je land", UIControlState.Normal); 
			} else {
				this.btnCountry.SetTitle (this.Model.Country.CountryName, UIControlState.Normal); 
			}

			this._gettingCountry = false;
		}

		[Action ("onClickGender:")]
		void onClickGender (NSObject sender)
		{
			// The order "Man" then "Vrouw" is what OnGenderSelected relies on: index 0 is "Man",
			// any other non-cancel index is "Vrouw".
			var controller = new UIActionSheet (
				"Geslacht", null, "Annuleer", null,"Man", "Vrouw"
			);
			controller.Style = UIActionSheetStyle.BlackTranslucent;
			controller.ShowFrom (this.btnGender, true);
			controller.Dismissed += OnGenderSelected;
		}

		void RefreshGender()
		{
			// Null or blank Gender shows the placeholder.
			if (string.IsNullOrWhiteSpace(this.Model.Gender)) {
				this.btnGender.SetTitle("Kies je geslacht", UIControlState.Normal);
			}
			else
			{
				this.btnGender.SetTitle(this.Model.Gender, UIControlState.Normal);
			}
			this._gettingGender = false;
		}

		[Action ("onClickMonth:")]
		void onClickMonth (NSObject sender)
		{
			// AbbreviatedMonthNames has 13 entries, the 13th empty in the Gregorian calendar; the
			// sheet's titles come from RemoveLast over that array, and OnMonthSelected turns
			// button index i into month i + 1.
			var controller = new UIActionSheet (
			    "Maand", null, "Annuleer", null,
			    System.Globalization.DateTimeFormatInfo.GetInstance(new System.Globalization.CultureInfo("nl-NL")).AbbreviatedMonthNames
			    .RemoveLast()
			);
			controller.Style = UIActionSheetStyle.BlackTranslucent;
			controller.ShowFrom (this.btnMonth, true);
			controller.Dismissed += OnMonthSelected;
		}

		void RefreshBirthMonth()
		{
			// BirthMonth 0 means no month chosen yet.
			if (this.Model.BirthMonth == 0) {
				this.btnMonth.SetTitle ("Kies je maand", UIControlState.Normal); 
			} else {
				// Take(n).Last() yields the n-th abbreviated name, so BirthMonth 3 shows the third
				// name in the nl-NL list.
				this.btnMonth.SetTitle (System.Globalization.DateTimeFormatInfo.GetInstance(new System.Globalization.CultureInfo("nl-NL"))
				   .AbbreviatedMonthNames.Take(this.Model.BirthMonth).Last(), UIControlState.Normal); 
			}
			this._gettingMonth = false;
		}

		[Action ("onClickRegister:")]
		async void onClickRegister (NSObject sender)
		{

			// A 70 by 70 rounded, semi-transparent black box with a large white spinner, placed at
			// the view's centre.
			activityIndicator = new UIActivityIndicatorView (new CGRect (0, 0, 70, 70));
			activityIndicator.ActivityIndicatorViewStyle = UIActivityIndicatorViewStyle.WhiteLarge;
			activityIndicator.BackgroundColor = UIColor.FromRGBA (0, 0, 0, 160);
			activityIndicator.AutosizesSubviews=true;
			activityIndicator.TintColor=UIColor.White;
			activityIndicator.Center = new CGPoint (this.View.Center.X, this.View.Center.Y);
			activityIndicator.Layer.CornerRadius=10;
			activityIndicator.Layer.MasksToBounds = true;
			this.View.AddSubview (activityIndicator);

			activityIndicator.StartAnimating ();
           


			var _fastregistrationValidator = new FastRegistrationValidator ();
			// A field still holding its placeholder word (compared case-insensitively, so
			// "Username" matches too) counts as empty; the same holds for both password fields.
			var username = this.txtUsername.Text.ToLower() == "username" ? "" : this.txtUsername.Text;
			var nickname = this.txtNickname.Text;
			var password1 = this.txtPassword1.Text.ToLower() == "wachtwoord" ? "" : this.txtPassword1.Text;
			var password2 = this.txtPassword2.Text.ToLower() == "bevestig wachtwoord" ? "" : this.txtPassword2.Text;
			var birthMonth = this.Model.BirthMonth;
			int birthyear;
			// Text that does not parse leaves birthyear at 0, which the validator then sees.
			int.TryParse (this.txtYear.Text, out birthyear);
			// The country code is the second '-'-separated segment of EasElo, so "ab-CD" gives
			// "CD"; no country gives an empty string.
			var countryCode = this.Model.Country == null ? "" : this.Model.Country.EasElo.Split (new char[]{'-'}) [1];
			// "Man" becomes "M", any other non-null gender "F", and null becomes an empty string.
			var gender = this.Model.Gender == null ? "" : this.Model.Gender == "Man" ? "M" : "F";
			// A stored UserName in the config sets isDjangoValidated, which the validator takes as
			// its last argument.
			var isDjangoValidated = !string.IsNullOrWhiteSpace(ConfigService.Instance.UserName);

            // On failed validation only the validator's flags drive the icons; no server call is
            // made.
            if (!_fastregistrationValidator.CheckInputs (username, password1, password2, nickname, gender, countryCode, birthMonth, birthyear, isDjangoValidated)) {
				SetControlsFromValidator (_fastregistrationValidator);
				activityIndicator.StopAnimating ();
				return;
			}


			// All error icons are hidden before the server call so stale markers do not remain.
			this.imgErrorUsername.Alpha = 0;
			this.imgErrorNickname.Alpha = 0;
			this.imgErrorPassword1.Alpha = 0;
			this.imgErrorPassword2.Alpha = 0;
			this.imgErrorYear.Alpha = 0;
			this.imgErrorMonth.Alpha = 0;
			this.imgErrorCountry.Alpha = 0;
			

			 var loginAndRegisterService =new LoginAndRegisterService();
			// With FastRegister on, the server creates the account and returns its credentials;
			// the typed username and passwords go out later through UpdateProfileAsync.
			if (RuleEngine.Instance.RulesInfo.FastRegister) {
				// The fast route always uses a random value; the full route below prefers a
				// non-zero Model.RegistrationCo.
				var registrationCoValue = DataHelpers.getRndRegistrationCo();

				var registrationResult = await loginAndRegisterService.FastRegisterAsync(
					nickname, gender, countryCode, birthMonth, birthyear, registrationCoValue);

				if (registrationResult.Result == ResultCode.OK) {
					// Model is replaced, dropping the chosen country, gender and month; the locals
					// captured above still carry them.
					Model = new Model ();
					Model.Username = registrationResult.Username;
					Model.Password = registrationResult.Password;
					// Login uses the credentials from the registration result, not the typed ones.
					var loginResult = await loginAndRegisterService.LoginAsync (registrationResult.Username, registrationResult.Password);
						
					if (loginResult.Result == LoginResultCode.Logged_in) {
						this.Model.ValidateLastSync = true;
						UserIdentity.Instance.SetLoginValues (loginResult);
						// The fast route sets LoggedInAsNormalUser, the full route
						// LoggedInAsRegularUser.
						UserStateManager.UpdateUserState (UserState.LoggedInAsNormalUser);

						// Only here, after logging into the created account, do the typed username
						// and passwords reach the server.
						await loginAndRegisterService.UpdateProfileAsync (username, password1, password2, countryCode, gender, birthMonth, birthyear);

						var ga = GoogleAnalytics.iOS.Tracker.DefaultTracker;

						// Event labels join country and gender as "CD - F".
						ga.Send (DictionaryBuilder.CreateEvent("Register", "Fast", string.Format("{0} - {1}", countryCode, gender), null).Build());

						ga.Send(DictionaryBuilder.CreateEvent("User", "LoggedIn", string.Format("{0} - {1}", countryCode, gender), null).Build());

						ga.Send(DictionaryBuilder.CreateEvent ("Sms", "SmsRegister", ConfigService.Instance.SmsCoCode, null).Build());

						if (!string.IsNullOrEmpty(ConfigService.Instance.AdvertiserCode)) {
							ga.Send(DictionaryBuilder.CreateEvent ("Advertentie", "vvvvRegister", ConfigService.Instance.AdvertiserCode, null).Build());
						}

						// The GetTracking rule adds Database events labelled with the work
						// session, and with the SMS code when one is set.
						if(RuleEngine.Instance.RulesInfo.GetTracking)
						{
							string trackingEventName = string.Format("{0} - {1}",ConfigService.Instance.WorkSession,countryCode) ;

							ga.Send(DictionaryBuilder.CreateEvent("Database","FastNewUser",trackingEventName,null).Build());

							if (!string.IsNullOrEmpty (ConfigService.Instance.SmsCoCode))
							{
								trackingEventName = string.Format("{0} - {1}",ConfigService.Instance.SmsCoCode,countryCode) ;

								ga.Send(DictionaryBuilder.CreateEvent("Database","FastNewUserSms",trackingEventName,null).Build());
							}
						}

						Model.ProfileValidated = true;
						Model.LoggedIn = true;
						Model.Tooltip = true;
						Insights.Identify (UserIdentity.Instance.UserDisplayName, "username", UserIdentity.Instance.DjangoValidated ? UserIdentity.Instance.GetWebUsername : UserIdentity.Instance.GetUsername);
						Insights.Identify (UserIdentity.Instance.UserDisplayName, "nickname", UserIdentity.Instance.ProfileValidated ? UserIdentity.Instance.GetNickname : "Leeg");
						Insights.Identify (UserIdentity.Instance.UserDisplayName, "countrycode", UserIdentity.Instance.GetCountryCode);
						Insights.Identify (UserIdentity.Instance.UserDisplayName, "gender", UserIdentity.Instance.GetGender);



						int currentAppVersionCode;
						// 'V' and 'v' are stripped before parsing, so "v12" gives 12; a dotted
						// version such as "1.2" does not parse and gives 0.
						int.TryParse(UIApplication.SharedApplication.AppVersion().Replace("V", "").Replace("v", ""), out currentAppVersionCode);
						var versionResult = await loginAndRegisterService.AppVerionCheck(UserIdentity.Instance.CountryCode, UserIdentity.Instance.Gender, UIDevice.CurrentDevice.SystemName, UIDevice.CurrentDevice.SystemVersion, currentAppVersionCode.ToString());

						// Pops to the root screen, then the spinner stops.
						startReview ();
						activityIndicator.StopAnimating ();
					} else {
						this.Model.ValidateLastSync = false;
						// Only Username_not_available gets an alert; every failed login stops the
						// spinner.
						if (registrationResult.Result == ResultCode.Username_not_available) {
							this.imgErrorUsername.Alpha = 1;
							var alert = UIAlertController.Create(null, "De gekozen gebruikersnaam is reeds in gebruik!", UIAlertControllerStyle.Alert);
							alert.Title = "Inlogproblemen";
							alert.AddAction(UIAlertAction.Create("Oke", UIAlertActionStyle.Default, null));
							this.PresentViewController(alert, true, null);
							activityIndicator.StopAnimating ();
						}
						activityIndicator.StopAnimating ();
					}
				} else {
					// Any non-OK fast registration result gets this single generic alert.
					var alert = UIAlertController.Create(null, "login niet gelukt server problemen", UIAlertControllerStyle.Alert);
					alert.AddAction(UIAlertAction.Create("Oke", UIAlertActionStyle.Default, null));
					this.PresentViewController(alert, true, null);
					activityIndicator.StopAnimating ();
				}
			} else {

				var registrationCoValue = DataHelpers.getRndRegistrationCo();

				// A non-zero RegistrationCo on the Model overrides the random value.
				if (this.Model.RegistrationCo != 0)
					registrationCoValue = this.Model.RegistrationCo;

				// The full route registers with the user's own username and passwords.
				var registrationResult = await loginAndRegisterService.RegisterAsync(
					username, nickname, password1, password2,
					countryCode, gender, birthMonth, birthyear, 
					registrationCoValue);
			
				if (registrationResult.Result == ResultCode.OK) {
					Model = new Model ();
					Model.Username = registrationResult.Username;
					Model.Password = registrationResult.Password;
					var loginResult = await loginAndRegisterService.LoginAsync(registrationResult.Username, registrationResult.Password);

					if (loginResult.Result == LoginResultCode.Logged_in) {
						this.Model.ValidateLastSync = true;
						UserIdentity.Instance.SetLoginValues(loginResult);
						UserStateManager.UpdateUserState(UserState.LoggedInAsRegularUser);

						var ga = GoogleAnalytics.iOS.Tracker.DefaultTracker;

						ga.Send(DictionaryBuilder.CreateEvent("Register", "Register", string.Format("{0} - {1}", countryCode, gender), null).Build());

						// Unlike the fast route, the LoggedIn event here is labelled with the
						// username rather than country and gender.
						ga.Send(DictionaryBuilder.CreateEvent("User", "LoggedIn", username, null).Build());

						ga.Send(DictionaryBuilder.CreateEvent("Sms", "SmsRegister", ConfigService.Instance.SmsCoCode, null).Build());

						if (!string.IsNullOrEmpty(ConfigService.Instance.AdvertiserCode))
						{
							ga.Send(DictionaryBuilder.CreateEvent("Advertentie", "vvvvRegister", ConfigService.Instance.AdvertiserCode, null).Build());
						}

						if (RuleEngine.Instance.RulesInfo.GetTracking)
						{
							string trackingEventName = string.Format("{0} - {1}", ConfigService.Instance.WorkSession, countryCode);

							ga.Send(DictionaryBuilder.CreateEvent("Database", "NewUser", trackingEventName, null).Build());

							if (!string.IsNullOrEmpty(ConfigService.Instance.SmsCoCode))
							{
								trackingEventName = string.Format("{0} - {1}", ConfigService.Instance.SmsCoCode, countryCode);

								ga.Send(DictionaryBuilder.CreateEvent("Database", "NewUserSms", trackingEventName, null).Build());
							}
						}

						Model.LoggedIn = true;
						Insights.Identify(UserIdentity.Instance.UserDisplayName, "username", UserIdentity.Instance.DjangoValidated ? UserIdentity.Instance.GetWebUsername : UserIdentity.Instance.GetUsername);
						Insights.Identify(UserIdentity.Instance.UserDisplayName, "nickname", UserIdentity.Instance.ProfileValidated ? UserIdentity.Instance.GetNickname : "Leeg");
						Insights.Identify(UserIdentity.Instance.UserDisplayName, "countrycode", UserIdentity.Instance.GetCountryCode);
						Insights.Identify(UserIdentity.Instance.UserDisplayName, "gender", UserIdentity.Instance.GetGender);

						int currentAppVersionCode;
						int.TryParse(UIApplication.SharedApplication.AppVersion().Replace("V", "").Replace("v", ""), out currentAppVersionCode);
						var versionResult = await loginAndRegisterService.AppVerionCheck(UserIdentity.Instance.CountryCode, UserIdentity.Instance.Gender, UIDevice.CurrentDevice.SystemName, UIDevice.CurrentDevice.SystemVersion, currentAppVersionCode.ToString());
						
						var returnValue = Services.GetService<IWebService>().TranslateEmailCheckAsync(string.Empty, string.Empty, false);
						startReview();
						activityIndicator.StopAnimating ();
					} else {
						this.Model.ValidateLastSync = false;
						// A failed login after registration clears the stored login values.
						UserIdentity.Instance.SetLoginValues (null, null, string.Empty);

					}
				}

				else
				{
					this.Model.ValidateLastSync = false;
				}
				// Runs after every outcome of the full route, turning the server result into icon
				// flags through a fresh validator.
				SetControlsFromValidator(result: registrationResult);

				activityIndicator.StopAnimating ();
			}
		}

	
		/// <summary>
		/// TrainVC is pushed only when CheckForMessages, given the parent controller, returns
		/// false.
		/// </summary>
		[Action ("onClickRules:")]
		async void onClickRules (NSObject sender)
		{

			//eerst de register berichten bekijken
			bool gotoTrainRegel = await OpenAppViewService.Instance.CheckForMessages(this.ParentViewController);

			if (!gotoTrainRegel)
			{
				TrainVC _trainView = (TrainVC)this.Storyboard.InstantiateViewController("TrainVC");
				this.NavigationController.PushViewController(_trainView, false);
			}
		}
			

		#endregion

		#region -= helpers =-

		void loadResources() {
			// Clearing CheckFormTrigger happens before the buttons are refreshed.
			ConfigService.Instance.CheckFormTrigger = string.Empty;

			RefreshControls ();
		}

		/// <summary>
		/// Starts as an empty Model and is replaced after a successful registration.
		/// </summary>
		Model Model { get; set; } = new Model ();

		void RefreshControls ()
		{
			RefreshCountry ();
			RefreshGender ();
			RefreshBirthMonth ();
		}

		/// <summary>
		/// Each icon is shown when its validator flag is true and hidden otherwise.
		/// </summary>
		void SetControlsFromValidator (FastRegistrationValidator validator)
		{
			ShowError (imgErrorUsername, validator.UsernameError);
			ShowError (imgErrorNickname, validator.NicknameError);
			ShowError (imgErrorPassword1, validator.Password1Error);
			ShowError (imgErrorPassword2, validator.Password2Error);
			ShowError (imgErrorYear, validator.YearError);
			ShowError (imgErrorMonth, validator.MonthError);
			ShowError (imgErrorCountry, validator.CountryError);
		}

		/// <summary>
		/// Server results are mapped to the same flags by CheckResult, so both validation sources
		/// share one display path.
		/// </summary>
		void SetControlsFromValidator (RegistrationResult result)
		{
			var validator = new FastRegistrationValidator ();
			validator.CheckResult (result);
			SetControlsFromValidator (validator);
		}

		/// <summary>
		/// The yellow alert image is assigned on every call, whatever the flag, and only alpha
		/// tells shown from hidden.
		/// </summary>
		static void ShowError (UIImageView marker, bool error)
		{
			marker.Image = UIImage.FromFile (Constants.YellowAlert);
			marker.Alpha = error ? 1 : 0;
		}

		/// <summary>
		/// Leaves the form for the front page, where the new player is logged in.
		/// </summary>
		void startReview ()
		{
			NavigationController.PopToRootViewController (true);
		}

		#endregion

		void OnCountrySelected (object sender, EventArgs e)
		{
			var dialog = sender as UIActionSheet;
			// Cancel keeps the previous country; any other index selects that entry of Countries.
			this.Model.Country = dialog.ButtonIndex != dialog.CancelButtonIndex ? this.Model.Countries [(int)dialog.ButtonIndex] : this.Model.Country;
			this.RefreshCountry ();
		}

		void OnMonthSelected (object sender, EventArgs e)
		{
			var dialog = sender as UIActionSheet;
			// Button index 3 sets BirthMonth to 4; cancel keeps the earlier month.
			this.Model.BirthMonth = dialog.ButtonIndex != dialog.CancelButtonIndex ? (int)dialog.ButtonIndex +1 : this.Model.BirthMonth;
			this.RefreshBirthMonth();
		}



		void OnGenderSelected (object sender, EventArgs e)
		{
			var dialog = sender as UIActionSheet;
			// Cancel keeps the previous gender.
			this.Model.Gender = dialog.ButtonIndex != dialog.CancelButtonIndex ? (dialog.ButtonIndex == 0 ? "Man" : "Vrouw") : this.Model.Gender;
			this.RefreshGender();
		}
	}
}
