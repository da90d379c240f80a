/*
 * Shows the yearly unlock offer and listens for in-app store notifications while it is on screen.
 * ViewDidLoad sets the buy button height and a back button; if the subscription is already
 * unlocked, it shows an alert and unwinds. Each ViewDidAppear fills the texts and registers four
 * NotificationCenter observers, whose tokens ViewWillDisappear removes, so the handlers react only
 * while the screen is visible. A successful transaction refreshes the subscription data and
 * unwinds; a failed request or transaction stops the spinner, enables the view and shows an alert.
 */
using System;
using Foundation;
using IXTADOR.IxneLio.Shared.GameText;
using IXTADOR.IxneLio.Shared.Utilities;
using IXTADOR.IxneLio.iOS.MobileServices;
using IXTADOR.IxneLio.Shared.UI;
using UIKit;
using StoreKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register("UnlockMeterVC")]
	public partial class UnlockMeterVC : UIViewController
	{
		private Model _model;
		private UIActivityIndicatorView _activityIndicator;
		private NSObject _productsFetchedObserver;
		private NSObject _requestFailedObserver;
		private NSObject _transactionSucceededObserver;
		private NSObject _transactionFailedObserver;
		public UnlockMeterVC(IntPtr handle) : base(handle)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			_model = Model.Instance;
			_activityIndicator = Shared.Utilities.ViewStandardizationHelper.CreateActivityIndicatorView();
			var screenHeight = UIScreen.MainScreen.Bounds.Height;
			// The height is 40 on screens at most 480 points tall and 55 otherwise; a 568-point
			// screen gets 55.
			var constraintHeight = btnBuy.FrameConstraintForHeight(screenHeight <= 480 ? 40.0f : 55.0f);
			// The constraint is kept in the outlet so that the branch below can change its
			// constant.
			this.constraintButtonHeight = constraintHeight;
			this.btnBuy.AddConstraints(new NSLayoutConstraint[] { constraintHeight });
			var leftNavButton = ButtonWithTitleAndBarButtonStyle(ResourceHandler.Back, UIBarButtonItemStyle.Done);

			leftNavButton.TouchUpInside += (s1, e1) =>
			{
				this.NavigationController.PopViewController(true);
			};

			this.NavigationItem.LeftBarButtonItem = leftNavButton;

			if (Shared.IxneLioSession.SubscriptionType == SubscriptionType.SubscriptionLevel_Unlocked)
			{
				new UIAlertView(Shared.GameText.GameTexts.Instance.Text_UnlockPopup_FullUnlocked_Title, Shared.GameText.GameTexts.Instance.Text_UnlockPopup_FullUnlocked_Description, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
				PerformSegue("UnwindUnlockMeterVC", this);
			}
			else
			{
				// When the subscription is not unlocked, the constant is overwritten with -10
				// right after being set.
				this.constraintButtonHeight.Constant = -10.0f;
			}
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			this.loadResources();

			this._productsFetchedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppStore.ProductsFetched, this.ProductsFetched);

			this._requestFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppStore.InAppPurchaseRequestFailed, this.RequestFailed);

			this._transactionSucceededObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppStore.InAppPurchaseTransactionSucceeded, this.TransactionSucceeded);

			this._transactionFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppStore.InAppPurchaseTransactionFailed, this.TransactionFailed);

			// Checked again on every appearance, so the alert shows each time the screen appears
			// while the subscription is unlocked.
			if (Shared.IxneLioSession.SubscriptionType == SubscriptionType.SubscriptionLevel_Unlocked)
			{
				new UIAlertView(Shared.GameText.GameTexts.Instance.Text_UnlockPopup_FullUnlocked_Title, Shared.GameText.GameTexts.Instance.Text_UnlockPopup_FullUnlocked_Description, null, Shared.GameText.GameTexts.Instance.Text_OK, null).Show();
			}
		}

		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);

			// Each token is removed on its own; the fields are not cleared, so the next
			// ViewDidAppear simply overwrites them.
			if (this._productsFetchedObserver != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(this._productsFetchedObserver);
			}
			if (this._requestFailedObserver != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(this._requestFailedObserver);
			}
			if (this._transactionSucceededObserver != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(this._transactionSucceededObserver);
			}
			if (this._transactionFailedObserver != null)
			{
				NSNotificationCenter.DefaultCenter.RemoveObserver(this._transactionFailedObserver);
			}

		}

        [Export("startLoading")]
        private void startLoading()
		{
		}

        private void ProductsFetched(NSNotification notification)
		{
			// The price label gets the test price text only when the yearly product id equals that
			// exact string; otherwise the label is cleared.
			lblPrice.Text = InAppStore.IAP_SECOND_UNLOCK_YEAR_PRODUCT_ID == "IXTADOR.IxneLio.iAP.UnlockYear.Test"
				? Shared.GameText.GameTexts.Instance.Description_PriceTest
				: null;
			_activityIndicator.StopAnimating();
			this.View.UserInteractionEnabled = true;
		}

        private void RequestFailed(NSNotification notification)
		{
			_activityIndicator.StopAnimating();
			this.View.UserInteractionEnabled = true;
            var alertView = new UIAlertView
            {
                Title = Shared.GameText.GameTexts.Instance.Text_Purchases_1
            };
            alertView.Show();
		}

        [Action("onClickBuy:")]
        private async void onClickBuy(NSObject sender)
        {
			referenceKey_secondUnlockPromoValue();
        }

		private void TransactionSucceeded(NSNotification notification)
		{
			this.session.RefreshSubscriptionData();
            PerformSegue("UnwindUnlockMeterVC", this);

		}

		private void TransactionFailed(NSNotification notification)
		{
			_activityIndicator.StopAnimating();
			this.View.UserInteractionEnabled = true;
			var alertView = new UIAlertView
			{
				Title = Shared.GameText.GameTexts.Instance.Text_Purchases_2
			};
			alertView.Show();
		}

        void loadResources()
		{
			lblTitle.Text = Shared.GameText.GameTexts.Instance.Title_ClubPresident;
			string text = Shared.GameText.GameTexts.Instance.PlayThatWorksForYou_UnlockScreen;
			// Only the literal "<b>" and "</b>" tags are removed; a text without "<b>" is shown as
			// it is, even if it contains "</b>".
			if (text.Contains("<b>"))
			{
				lblText.Text = text.Replace("<b>", "").Replace("</b>", "");

			}
			else
			{
				lblText.Text = Shared.GameText.GameTexts.Instance.PlayThatWorksForYou_UnlockScreen;
			}
			// The button title joins the plan-terms text and the apply-now text with no space
			// between them; the same terms text is also shown in lblTextBottom.
			btnBuy.SetTitle(Shared.GameText.GameTexts.Instance.Text_UpgradeForde99AYearPlanTerms + Shared.GameText.GameTexts.Instance.Text_ApplyNowLower, UIControlState.Normal);
			lblTextBottom.Text = Shared.GameText.GameTexts.Instance.Text_UpgradeForde99AYearPlanTerms;
		}

		[Outlet]
		UIButton btnBuy { set; get; }

		[Outlet]
		NSLayoutConstraint constraintButtonHeight { set; get; }

		[Outlet]
		UILabel lblPrice { set; get; }

		[Outlet]
		UILabel lblText { set; get; }

		[Outlet]
		UILabel lblTextBottom { set; get; }

		[Outlet]
		UILabel lblTitle { set; get; }

		void ReleaseDesignerOutlets()
		{
		}
	}
}
