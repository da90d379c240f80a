/*
 * Shows the public currentEvent with a downloaded image and texts, plus a product picker and join
 * button when the event has products. Each appearance rescales the layout constraints, reloads the
 * image and rebuilds the product rows. Joining checks login, country and product choice in that
 * order, then calls the join and profile APIs. Alert handlers post Switch or Switch2, and the
 * observers added in ViewDidLoad push sign-in or registration.
 */
using Foundation;
using System;
using System.Collections.Generic;
using UIKit;
using System.Threading.Tasks;
using IXTADOR.IxneLio.Shared.Business;
using System.Net.Http;
using IXTADOR.IxneLio.Shared;
using CoreGraphics;

namespace IXTADOR.IxneLio.iOS
{
	public partial class EventVC : UIViewController
	{
		UIActivityIndicatorView activityIndicator;
		public bool optedIn;
		public Event currentEvent;
		public bool upcoming;
		/// <summary>
		/// Set by ProductChosen from a productPicked notification; null until a product is picked.
		/// </summary>
		string chosenProduct;
		/// <summary>
		/// Button title saved when the picker opens; used as the alert title when joining without a
		/// choice.
		/// </summary>
		string chooseProductTitle;
		SimpleTableVC tableVC;
		TableSectionVO tableSectionVO;
		/// <summary>
		/// When true, joining requires chosenProduct.
		/// </summary>
		bool hasProducts;

		public EventVC (IntPtr handle) : base (handle)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad ();

			// These observers use no sender filter, so a productPicked, Switch or Switch2
			// notification from anywhere reaches this controller.
			NSNotificationCenter.DefaultCenter.AddObserver (new NSString ("productPicked"), ProductChosen);
			NSNotificationCenter.DefaultCenter.AddObserver (new NSString ("Switch"), n => NavigationController?.PushViewController (Constants.MainStoryboard.InstantiateViewController ("SignInVC"), true));
			NSNotificationCenter.DefaultCenter.AddObserver (new NSString ("Switch2"), n => NavigationController?.PushViewController (Constants.MainStoryboard.InstantiateViewController ("RegisterVC"), true));
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear (animated);

			LoadResources ();
		}

		/// <summary>
		/// Runs on every appearance. For views wider than 270 points it scales the constraints as
		/// if the image were 600 wide. With a 270 × 150 frame, newHeight = 150 × 600 / 270 = 333,
		/// giving title ≈ 422, image 600 / 1.8 ≈ 333, top text 90 / 300 × 333 ≈ 100, bottom text ≈
		/// 200 and button ≈ 67.
		/// </summary>
		async void LoadResources()
		{
			OrientationHandler.ChangeOrientations = false;

			var model = Model.Instance;
			var language = model.CurrentLanguage;

			NavigationItem.Title = language.Phrase["events"];

			var neededHeight = 300;
			var neededWidth = 270;
			var originalWidth =(int) image.Frame.Size.Width;
			var originalHeight =(int) image.Frame.Size.Height;
			var ratio = (float)originalWidth / originalHeight;

			var width = (int)View.Frame.Size.Width;

			if (width > 270) {
				var newWidth = 600;
				var newHeight = (int)((float)originalHeight * ((float)newWidth / (float)originalWidth));
				
				constraintTitleHeight.Constant = (float)(190.0 / neededWidth * newWidth);
				constraintImageHeight.Constant = newWidth / ratio;
				constraintTopTextHeight.Constant = (float)(90.0 / neededHeight * newHeight);
				constraintBottomTextHeight.Constant = (float)(180.0 / neededHeight * newHeight);
				constraintButtonHeight.Constant = (float)(60.0 / neededHeight * newHeight);

			}

			// The scaling above has already run when a missing event pops the controller.
			if (currentEvent == null) {
				NavigationController.PopViewController (false);
				return;
			}

				activityIndicator = new UIActivityIndicatorView (UIActivityIndicatorViewStyle.Gray);
				activityIndicator.Center = new CGPoint (View.Frame.Width / 2, View.Frame.Height / 2);
				activityIndicator.BackgroundColor = UIColor.White;
				activityIndicator.Layer.CornerRadius = 5f;
				activityIndicator.HidesWhenStopped = true;
				activityIndicator.AutoresizingMask = (UIViewAutoresizing.FlexibleTopMargin | UIViewAutoresizing.FlexibleBottomMargin | UIViewAutoresizing.FlexibleLeftMargin | UIViewAutoresizing.FlexibleRightMargin);
				activityIndicator.Frame = new CGRect (activityIndicator.Frame.X, activityIndicator.Frame.Y, 75, 75);
				View.Add (activityIndicator);
				// Awaiting a one-tick delay hands control back to the run loop before the download
				// starts.
				await Task.Delay(TimeSpan.FromTicks(1));


				// The adapted path must be relative, or the Uri constructor throws; it is joined
				// to HOST_URL with a slash.
				Uri uri = new Uri(currentEvent.UrlEventImage.adaptImageType(ImageType.adult), UriKind.Relative);

				var client = new HttpClient();
				var imageUrl = model.HOST_URL + "/" + uri;
				// A failed download leaves the image out.
				byte[] imageData = null;
				try {
					imageData = await client.GetByteArrayAsync(imageUrl);
				} catch (HttpRequestException) {
				}

				if (imageData != null) {
					var uiImage = new UIImage (NSData.FromArray (imageData));

					// Aspect-fit scale: the smaller of the two ratios. A 600 × 400 image, a
					// 300-point frame and a 333-point constraint give 0.5 and 0.83, so the scale
					// is 0.5 and the height 200.
					var ratioX = (float)image.Frame.Width / uiImage.Size.Width;
					var ratioY = constraintImageHeight.Constant / uiImage.Size.Height;
					var newRatio = ratioX < ratioY ? ratioX : ratioY;
					var newWidth = uiImage.Size.Width * newRatio;
					var newHeight = uiImage.Size.Height * newRatio;

					constraintImageHeight.Constant = newHeight;

					image.Image = uiImage;
				}

				lblTitle.Text = currentEvent.Name;

				lblTopText.Text = currentEvent.Messages.TranslatedEventText;

				lblBottomText.Text = currentEvent.Messages.TranslatedEventExtraText; 

				var products =  model.GetProductsByEventCode(currentEvent.Code);
				var monthlySchedule =  model.MonthlySchedule;

				// With no products, both buttons are hidden and the picker row collapses to zero
				// height.
				if (products.Count == 0)
				{
					hasProducts = false;
					btnChooseProduct.Hidden = true;
					btnJoin.Hidden = true;
					chooseProductHeight.Constant = 0;
				}
				else
				{
					hasProducts = true;
					btnChooseProduct.SetTitle(language.Phrase["choose_product"], UIControlState.Normal);
					btnJoin.SetTitle(language.Phrase["join_event"], UIControlState.Normal);
					tableSectionVO = new TableSectionVO();
					tableSectionVO.TableRowVOs = new List<TableRowVO>();

					foreach (var product in products)
					{
						// A product is dropped only when the schedule's worldwide Apple
						// subscription id is set and matches it.
						if ( (monthlySchedule == null) || 
							     string.IsNullOrEmpty(monthlySchedule.SUBSCRIPTION_APPLE_WW) ||  
							     (product.APPLE_PRODUCT_ID != monthlySchedule.SUBSCRIPTION_APPLE_WW) ) 
						{
						    tableSectionVO.TableRowVOs.Add(product);
						}
					}
				}
		}

		/// <summary>
		/// Saves the button title, then shows a cancellable popover of tableSectionVO with 44-point
		/// rows, anchored at the tapped button. tableSectionVO exists only when there are products;
		/// otherwise this button is hidden.
		/// </summary>
		[Action ("onClickChooseProduct:")]
		async void onClickChooseProduct (NSObject sender)
		{
			var model = Model.Instance;
			var language = model.CurrentLanguage;

			chooseProductTitle = btnChooseProduct.TitleLabel.Text;

			tableVC = new SimpleTableVC(
	            language.Phrase["cancel"],
				(cellIdentifier, indexPath) => null,
				(indexPath,contentSize) => {
					return 44;
				},
				tableSectionVO);

			tableVC.ShowPopover(sender as UIView, true, CoreGraphics.CGSize.Empty);
		}


		/// <summary>
		/// With no member it shows the login alert. A country code other than
		/// BTIExperiment.countryCode shows the country alert. A missing choice when products exist
		/// shows an alert and re-enables orientation changes. Both API calls run before the
		/// loggedin preference is checked, and that check only decides what is shown.
		/// </summary>
		[Action ("onClickJoin:")]
		async void onClickJoin (NSObject sender)
		{
			var model = Model.Instance;
			var language = model.CurrentLanguage;
			
			var member = model.LoggedinArray;

			String loginvalue = model.Remote.Preferences.ReadValue("loggedin");
			
			if (member == null) {
				HandleNotLoggedIn();
				return;
			}

			if (member.CountryCode != (BTIExperiment.countryCode))		{				

				HandleWrongCountry(BTIExperiment.countryCode);
				
				return;
			}

			if (hasProducts && chosenProduct == null) {
				var message = model.CurrentLanguage.Phrase["no_product_chosen"];
				var cancel = model.CurrentLanguage.Phrase["cancel"];

				InvokeOnMainThread (
					() => {
						new UIAlertView (chooseProductTitle, message, null, cancel, null).Show ();
					}
				);

				OrientationHandler.ChangeOrientations = true;

				return;
			}

			string pid = currentEvent.Code;
			var result =  await model.CustomApi.JoinEvent(pid, member.MemberId);			
			var profileResult =  await model.CustomApi.GetProfile(member.MemberId);

			if (loginvalue == "true") {
				var response = model.TranslationUtils.mapServerMsg(model.CurrentLanguage.Phrase["categoryEvents"], result.message);
				// MemberProfile is updated only for this exact mapped response and only when the
				// profile call returned something.
				if (("Event Successfully Joined") == response) {
					if (response != null) {
						if (profileResult != null) {
							model.MemberProfile = profileResult.memberProfile;
						}
					}
				}

				if (member == null) {
					HandleNotLoggedIn();
					return;
				}
				else {
					model.Remote.Track(new EventsJoinActionEvent ("EventsAndChallenges", currentEvent.Name));

					// After tracking, shows the mapped join message whatever the response was.
					model.ShowPopupAlert(model.TranslationUtils.mapServerMsg(model.CurrentLanguage.Phrase["categoryEvents"], result.message));
				}
			}
				else {
					new UIAlertView (language.Phrase ["notice"], language.Phrase ["must_login_enter"], null, language.Phrase ["ok"]).Show ();
			}
		}

		/// <summary>
		/// Button indices follow the AddButton order: 0 Register, 1 Login, 2 Cancel.
		/// </summary>
		void HandleNotLoggedIn() {
			var model = Model.Instance;
			var language = model.CurrentLanguage;

			UIAlertView alert = new UIAlertView();
			alert.Message = language.Phrase["YouAreNotLoggedIn"];
			alert.AddButton(language.Phrase["Register"]);
			alert.AddButton(language.Phrase["Login"]);
			alert.AddButton(language.Phrase["Cancel"]);
			alert.Clicked += (s, args) => {
				if (args.ButtonIndex == 0) {
					Register();
				}
				else if (args.ButtonIndex == 1) {
					Login();
				}
				else if (args.ButtonIndex == 2) {
					Cancel();
				}
			};
			alert.Show();
		}

		/// <summary>
		/// Tracks the restriction, builds the message from the country codes through mapServerMsg,
		/// and offers Profile (index 0) or Cancel (index 1).
		/// </summary>
		void HandleWrongCountry(string countryCodes)
		{
			var model = Model.Instance;
			model.Remote.Track (new EventsActionEvent ("EventsAndChallenges", "EA_CountryRestrictionError"));

			UIAlertView alert = new UIAlertView();
			alert.Message = model.TranslationUtils.mapServerMsg(model.CurrentLanguage.Phrase["categoryTranslateError"], countryCodes);
			alert.AddButton(model.CurrentLanguage.Phrase["Profile"]);
			alert.AddButton(model.CurrentLanguage.Phrase["Cancel"]);
			alert.Clicked += (s, args) => {
				if (args.ButtonIndex == 0) {
					Profile ();
				}

				else if (args.ButtonIndex == 1) {
					Cancel();
				}
			};
			alert.Show();
		}

		/// <summary>
		/// The Switch observer from ViewDidLoad pushes SignInVC.
		/// </summary>
		void Login()
		{
			NSNotificationCenter.DefaultCenter.PostNotificationName(new NSString("Switch"), new NSString(""));
		}

		private void Register()
		{
			NSNotificationCenter.DefaultCenter.PostNotificationName(new NSString("Switch2"), new NSString(""));
		}

		/// <summary>
		/// Posts Switch2 as Register does, so it also pushes RegisterVC.
		/// </summary>
		private void Profile()
		{
			NSNotificationCenter.DefaultCenter.PostNotificationName(new NSString("Switch2"), new NSString(""));
		}

		static void Cancel()
		{
		}

		/// <summary>
		/// Opens a fixed site address outside the app.
		/// </summary>
		[Action("onClickWebsiteLink:")]
		void onClickWebsiteLink(NSObject sender)
		{
			NSString url = new NSString ("http://www.website.example");
			NSUrl purl = new NSUrl (url);
			UIApplication.SharedApplication.OpenUrl (purl);
		}

		/// <summary>
		/// A notification without an object leaves chosenProduct null, so joining still counts as
		/// having no choice.
		/// </summary>
		public void ProductChosen(Foundation.NSNotification notification)
		{
			chosenProduct = notification.Object?.ToString();
		}
	}
}
