/*
 * Password-reset screen: the user enters a username or e-mail, and onClickSubmit checks that it is
 * not blank, shows a spinner and awaits ResetUserPasswordService with the text and the current
 * culture name. It then reports success, with a sound, or shows the service's message in an alert.
 * ViewDidLoad fills the labels and the field, and LoadResources colours the field and the
 * background from a locally stored colour table.
 */
using System;
using Foundation;
using UIKit;
using CoreGraphics;
using IXTADOR.IxneLio.Shared.Business2;
using IXTADOR.IxneLio.Shared.Business.ReturnResults;
using System.Globalization;

namespace IXTADOR.IxneLio.iOS
{
    [Register("ForgotVC")]
    public class ForgotVC : UIViewController
    {
        private UIActivityIndicatorView _activityIndicator;

        public ForgotVC (IntPtr handle) : base (handle)
        {
        }

        public override void ViewDidLoad ()
        {
            base.ViewDidLoad ();
			EdgesForExtendedLayout = UIRectEdge.None;

			// LoadResources, called at the end of this method, sets lblInfo again, so its username
			// label is the text the user sees.
			lblInfo.Text = BusinessInformation.GetTranslationByLanguage("AUTHENTICATION_RESETYOURPASSWORD1");

			constraintSmallText.Constant = Constrains.resizeTag(new[] { constraintSmallText }, 10);

			LoadResources();
        }

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
		}
			
		[Action ("onClickSubmit:")]

		async void onClickSubmit(NSObject sender) { 
			// Blank or whitespace-only input stops here with the warning style and a message. The
			// service is not called, and any spinner left from an earlier tap is stopped.
			if (System.String.IsNullOrEmpty(this.txtEmail.Text.Trim())) {
				Constrains.warningColorsLogin(imgErrorUsername, txtEmail);
				Utility.ShowMessageBox("", BusinessInformation.GetTranslationByLanguage ("LOGIN_EMAIL") + " " + BusinessInformation.GetTranslationByLanguage ("ALERT_ERROR_IS_REQUIRED"), this);
				_activityIndicator?.StopAnimating ();
			} else {
				Constrains.hideErrorsLogin(imgErrorUsername, txtEmail);

				_activityIndicator = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.White);
				// A 30x30 frame centred on the view: on a 375-wide view x is 187.5 - 15 = 172.5.
				_activityIndicator.Frame = new CGRect ((this.View.Frame.Width / 2) - 15, (this.View.Frame.Height / 2) - 15, 30, 30);
				Utility.SetLoading(true, this, _activityIndicator);
				ResetUserPasswordService resetUserPasswordService = new ResetUserPasswordService ();

				// The untrimmed text is sent together with the culture name, for example "sv-SE".
				ResetUserPasswordResult result = await resetUserPasswordService.GetResultAsync (this.txtEmail.Text, CultureInfo.CurrentCulture.ToString());
				
				// Only a result whose ResultObject exists and reports Success true counts as
				// success; a null result takes the error branch.
				if (result != null && result.ResultObject != null && result.ResultObject.Success == true)
				{
					Utility.SetLoading (false, this, _activityIndicator);
					Console.WriteLine ("E-mail skickat: " + result.Message);

					// Sökvägen till mappen med dina resurser
					var currentPath = AppDomain.CurrentDomain.BaseDirectory;
					// Lägg till resurskatalogens namn samt aktuell bundles sökväg
					var resourcesPath = currentPath
						+ Constants.RessourcesDirectory + Constants.BundlesDirecotry;
						
					try {
						// Skapa ljudobjekt av aktuell bundle i resurser-mappen
						var player = AVFoundation.AVAudioPlayer.FromUrl(NSUrl.FromFilename(resourcesPath + Constants.SoundGood));
						// Volym
						player.Volume = Constants.SystemVolume;
						// Spela upp
						player.Play();
					} catch {
						// Om det blev exception, lyssna inget ljud.
					}

					Utility.ShowMessageBox(BusinessInformation.GetTranslationByLanguage("AUTHENTICATION_RESETYOURPASSWORD_SUCCESSTITLE"),
						BusinessInformation.GetTranslationByLanguage("AUTHENTICATION_RESETYOURPASSWORD_SUCCESSMESSAGE"), this);
				} else {
					Utility.SetLoading (false, this, _activityIndicator);
					Console.WriteLine ("E-mail skickat: " + result?.Message);
					// With a null result both parts are null, so the body of the alert is a single
					// space.
					Utility.ShowMessageBox(BusinessInformation.GetTranslationByLanguage("ERROR_TITLE"), result?.Message + " " + result?.ResultObject?.Success.ToString(), this);
				}
			}
		}

		private void LoadResources() {	
			//Labels
			imgErrorUsername.Image = UIImage.FromFile (Constants.YellowAlert);
			lblInfo.Text = BusinessInformation.GetTranslationByLanguage("AUTHENTICATION_USERNAME") + ":";
			txtEmail.Placeholder = BusinessInformation.GetTranslationByLanguage("AUTHENTICATION_USERNAME");

			var colors = new GetAllColorsFromLocalDb().getColors();
			EdgesForExtendedLayout = UIRectEdge.None;
			// The table must hold exactly 8 rows. Any other count, including empty, falls back to
			// gray, so the indexed reads below are only done on an 8-row table.
			if (colors.Table_2.Count != 8)
			{
				txtEmail.BackgroundColor = UIColor.Gray;
				this.View.BackgroundColor = UIColor.Gray;
			}
			else
			{
				// Row 5 colours the field and row 0 the background. Each row's three fields,
				// converted to int, become the red, green and blue arguments of FromRGB.
				txtEmail.BackgroundColor = UIColor.FromRGB(Convert.ToInt32(colors.Table_2[5].YellowCountry), Convert.ToInt32(colors.Table_2[5].GreenCountry), Convert.ToInt32(colors.Table_2[5].BlueCountry));
				this.View.BackgroundColor = UIColor.FromRGB(Convert.ToInt32(colors.Table_2[0].YellowCountry), Convert.ToInt32(colors.Table_2[0].GreenCountry), Convert.ToInt32(colors.Table_2[0].BlueCountry));
			}
		}			

		#region -->> Designer generated code

		[Outlet]
		UIKit.NSLayoutConstraint constraintSmallText { get; set; }

		[Outlet]
		UIKit.UIImageView imgErrorUsername { get; set; }

		[Outlet]
		UIKit.UILabel lblInfo { get; set; }

		[Outlet]
		UIKit.UITextField txtEmail { get; set; }

		void ReleaseDesignerOutlets ()
		{
		}

		#endregion

		private void OK (object sender, EventArgs e)
		{
			this.NavigationController.PopViewController (true);
		}
    }
}
