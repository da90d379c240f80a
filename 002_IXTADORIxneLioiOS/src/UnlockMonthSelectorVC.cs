/*
 * Shows an unlock offer laid out like UnlockMeterVC, with the same back button, the same button
 * height rule and store observers that live from ViewDidAppear to ViewWillDisappear. It differs in
 * four ways: startLoading starts the spinner and locks the view, fetched products always show the
 * test price, failures re-enable the view without an alert, and a successful transaction unwinds
 * through this screen's own segue. An unlocked subscription is reported only in ViewDidLoad and
 * unwinds through the UnwindUnlockMeterVC segue.
 */
using Foundation;
using System;
using UIKit;
using IXTADOR.IxneLio.Shared.GameText;
using IXTADOR.IxneLio.Shared.Utilities;
using IXTADOR.IxneLio.iOS.MobileServices;
using IXTADOR.IxneLio.Shared.UI;
using StoreKit;

namespace IXTADOR.IxneLio.iOS
{
	[Register("UnlockMonthSelectorVC")]
	public partial class UnlockMonthSelectorVC : UIViewController
	{
		private Model _model;
		private UIActivityIndicatorView _activityIndicator;
		private NSObject _productsFetchedObserver;
		private NSObject _requestFailedObserver;
		private NSObject _transactionSucceededObserver;
		private NSObject _transactionFailedObserver;
		public UnlockMonthSelectorVC(IntPtr handle) : base(handle)
		{
		}

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			this._model = Model.Instance;
			this._activityIndicator = Shared.Utilities.ViewStandardizationHelper.CreateActivityIndicatorView();
			var screenHeight = UIScreen.MainScreen.Bounds.Height;
			// The height is 40 points on screens up to 480 points tall and 55 otherwise.
			var constraintHeight = btnBuy.FrameConstraintForHeight(screenHeight <= 480 ? 40.0f : 55.0f);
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
				// When the subscription is not unlocked, the height just set is overwritten with
				// -10.
				this.constraintButtonHeight.Constant = -10.0f;
			}
		}

		public override void ViewDidAppear(bool animated)
		{
			base.ViewDidAppear(animated);
			this.loadResources();

			// Observers are added on every appearance and removed in ViewWillDisappear, so store
			// events that arrive while another screen is on top are not handled here.
			this._productsFetchedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppStore.ProductsFetched, this.ProductsFetched);

			this._requestFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppStore.InAppPurchaseRequestFailed, this.RequestFailed);

			this._transactionSucceededObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppStore.InAppPurchaseTransactionSucceeded, this.TransactionSucceeded);

			this._transactionFailedObserver = NSNotificationCenter.DefaultCenter.AddObserver(InAppStore.InAppPurchaseTransactionFailed, this.TransactionFailed);
		}



		public override void ViewWillDisappear(bool animated)
		{
			base.ViewWillDisappear(animated);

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
			// Starts the loading state that ProductsFetched, RequestFailed and TransactionFailed
			// end.
			_activityIndicator.StartAnimating();
			View.UserInteractionEnabled = false;
		}

        private void ProductsFetched(NSNotification notification)
		{
			// The test price text is shown whatever products were fetched; the notification itself
			// is not read.
			lblPrice.Text = Shared.GameText.GameTexts.Instance.Description_PriceTest;
			_activityIndicator.StopAnimating();
			this.View.UserInteractionEnabled = true;
		}

        private void RequestFailed(NSNotification notification)
		{
			// A failed request only ends the loading state; no alert is shown.
			_activityIndicator.StopAnimating();
			this.View.UserInteractionEnabled = true;
		}

        [Action("onClickBuy:")]
        private async void onClickBuy(NSObject sender)
        {
			referenceKey_firstUnlockPromoValue();
        }

		private void TransactionSucceeded(NSNotification notification)
		{
			this.session.RefreshSubscriptionData();
            // Unwinds through this screen's own segue, while the unlocked check in ViewDidLoad
            // uses UnwindUnlockMeterVC.
            PerformSegue("UnwindUnlockMonthSelectorVC", this);
		}

		private void TransactionFailed(NSNotification notification)
		{
			_activityIndicator.StopAnimating();
			this.View.UserInteractionEnabled = true;
		}

		void loadResources()
		{
			lblTitle.Text = Shared.GameText.GameTexts.Instance.Title_ClubPresident;
			string text = Shared.GameText.GameTexts.Instance.PlayThatWorksForYou_UnlockScreen;
			// Only the literal "<b>" and "</b>" tags are removed; a text without "<b>" is used as
			// it is.
			if (text.Contains("<b>"))
			{
				lblText.Text = text.Replace("<b>", "").Replace("</b>", "");

			}
			else
			{
				lblText.Text = Shared.GameText.GameTexts.Instance.PlayThatWorksForYou_UnlockScreen;
			}
			// The title reads the upgrade text, the test price and the apply-now text, separated
			// by single spaces.
			btnBuy.SetTitle(Shared.GameText.GameTexts.Instance.Button_Upgrade + " " + Shared.GameText.GameTexts.Instance.Description_PriceTest + " " + Shared.GameText.GameTexts.Instance.Text_ApplyNowLower, UIControlState.Normal);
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
		UILabel lblTitle { set; get; }

		void ReleaseDesignerOutlets()
		{
		}
	}
}
